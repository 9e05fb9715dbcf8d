/*
 * Calls remote JSON services by POSTing to ServiceAddress/FunctionName, and turns each reply into
 * either a string or a typed list of models. The string methods cast the deserialized JSON to
 * string; the list methods deserialize straight into List<T>. Each parameterised call sends a flat
 * JSON object of name/value strings. No method throws: ExceptionLog maps the exception message to
 * a short text with an "ErrorMsg" prefix. That text is returned as the string, or placed in the
 * *_ERROR field of a one-item list. OutputString is instance state that each call may overwrite.
 */
using System.Collections.Generic;
namespace AlraRia.Screens.WebService
{
	using System;
	using System.IO;
	using System.Net;
	using NorveTec.BusinessLayer;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

    public class WebserviceSync
	{

		/// <summary>
		/// Each list field holds only the latest result of its method and is reset to null at the
		/// start of that method.
		/// </summary>
		List<LoginModel> resultLoginDataList = null;
		List<ViewVisitModel> resultViewListDataList = null;
		List<ViewMonthlyBillModel> resultViewMonthlyBillDataList = null;
		List<PurchaseReqModel> resultPurchaseReqDataList = null;
		List<CallLogModel> resultCallLogDataList = null;
		List<ClientDetailModel> resultClientDataList = null;
        /// <summary>
        /// Reset at the start of the string methods. The list methods write it only on error, so
        /// after a successful list call it still holds the previous text.
        /// </summary>
        private string OutputString = string.Empty;

		public WebserviceSync()
		{

		}

		/// <summary>
		/// Posts an empty body and returns the JSON string reply. An empty reply or a null
		/// ServiceAddress leaves the result empty, and a failure returns "ErrorMsg" plus the mapped
		/// text.
		/// </summary>
		public string GetStringDeserialized(string ServiceAddress, string FunctionName)
		{
	        OutputString = string.Empty;
			try
			{
				if (ServiceAddress != null)
				{ 
					// The URL is the address, one slash, then the function, e.g. "Svc" and
					// "GetDate" give "Svc/GetDate".
					WebRequest request = WebRequest.Create(ServiceAddress + "/"+ FunctionName);
					request.ContentType = "application/json; charset=UTF-8";
					request.Method = "POST";

					// The request stream is written and closed before GetResponse, which sends the
					// request and waits for the reply.
					var streamWriter = new StreamWriter(request.GetRequestStream());
					streamWriter.Write("");
					streamWriter.Close();

					using (var response = request.GetResponse() as HttpWebResponse)
					{
						using (var reader = new StreamReader(response.GetResponseStream()))
						{
							var responseText = reader.ReadToEnd();
							if (responseText != "")
							{
								// The reply is parsed as JSON and cast to string, e.g. the body
								// "\"OK\"" becomes OK. A JSON object or number reply makes the
								// cast throw, and the result becomes "ErrorMsgUnknown Exception".
								OutputString = (string)JsonConvert.DeserializeObject(responseText);
							}
						}
					}
				}
			}

			catch (System.Exception ex)
			{
				 
				OutputString = "ErrorMsg" + ExceptionLog(ServiceAddress, FunctionName, ex);
			}

			return OutputString;
		}

		/// <summary>
		/// Works like GetStringDeserialized but sends the parameters as a JSON object body. The two
		/// arrays are paired by index, so ParameterValues needs at least as many entries as
		/// Parameters.
		/// </summary>
		public string GetStringDeserializedParms(string ServiceAddress, string FunctionName, string[] Parameters, object[] ParameterValues)
		{
	       string responseText = string.Empty;
	       OutputString = string.Empty;

			try
			{
				if (ServiceAddress != null)
				{ 
					WebRequest request = WebRequest.Create(ServiceAddress + "/" + FunctionName);
					request.ContentType = "application/json;charset=UTF-8";
					request.Method = "POST";

					JObject JParam = new JObject();

					for (int i = 0; i < Parameters.Length; i++)
					{
						// Values are sent as their ToString text, with null sent as an empty
						// string, e.g. names {"id","count"} with values {"7", 3} send both as the
						// strings "7" and "3". A repeated name overwrites the earlier value.
						JParam[Parameters[i]] = ParameterValues[i]?.ToString() ?? "";
					}

					var JsonObject = JParam.ToString();

					var streamWriter = new StreamWriter(request.GetRequestStream());
					streamWriter.Write(JsonObject);
					streamWriter.Close();

					using (var response = request.GetResponse() as HttpWebResponse)
					{
						using (var reader = new StreamReader(response.GetResponseStream()))
						{
							responseText = reader.ReadToEnd();
							if (responseText != "")
							{
								// As in the parameterless call, only a JSON string reply survives
								// the cast.
								OutputString = (string)JsonConvert.DeserializeObject(responseText);
							}
						}
					}

				}
			}
			catch (System.Exception ex)
			{
				 
				OutputString = "ErrorMsg" + ExceptionLog(ServiceAddress, FunctionName, ex);
			}

			return OutputString;
		}
        #region Mobile App Full Implementation
        
        /// <summary>
        /// Posts the parameters and deserializes the reply as a list of LoginModel. The other list
        /// methods below repeat these steps, changing only the model type and its error field.
        /// </summary>
        public List<LoginModel> GetClientDatasetParam(string ServiceAddress, string FunctionName, string[] Parameters, object[] ParameterValues)
		{
	       string responseText = string.Empty; 
           // Cleared first, so a call that skips the request because ServiceAddress is null
           // returns null rather than the previous list.
           resultLoginDataList=null;

			try
			{
				if (ServiceAddress != null)
				{
				 
					WebRequest request = WebRequest.Create(ServiceAddress + "/" + FunctionName);
					request.ContentType ="application/json;charset=UTF-8";
					request.Method = "POST";

					JObject JParam = new JObject();

					for (int i = 0; i < Parameters.Length; i++)
					{
						JParam[Parameters[i]] = ParameterValues[i]?.ToString() ?? "";
					}

					var JsonObject = JParam.ToString();

					var streamWriter = new StreamWriter(request.GetRequestStream());
					streamWriter.Write(JsonObject);
					streamWriter.Close();

					using (var response = request.GetResponse() as HttpWebResponse)
					{
						using (var reader = new StreamReader(response.GetResponseStream()))
						{ 
							responseText = reader.ReadToEnd();
                            // A JSON null reply deserializes to null, so callers can receive null
                            // as well as a list.
                            resultLoginDataList = (List<LoginModel>)JsonConvert.DeserializeObject(responseText, typeof(List<LoginModel>));
						}
					}

				}
			}
			catch (System.Exception ex)
			{
				 
				// A failure returns a one-item list whose LM_ERROR holds the text, e.g. a 403
				// reply gives "ErrorMsgInvalid token.Please Re-Login". Callers have to check that
				// field before treating the items as data.
				OutputString = "ErrorMsg" + ExceptionLog(ServiceAddress, FunctionName, ex);
                resultLoginDataList = new List<LoginModel>(); 
                LoginModel errorModel = new LoginModel();
                errorModel.LM_ERROR = OutputString;  
                resultLoginDataList.Add(errorModel);
            }

            return resultLoginDataList;
		}


		/// <summary>
		/// Same request and error handling as GetClientDatasetParam; yields ViewVisitModel items,
		/// with errors in VVM_ERROR.
		/// </summary>
		public List<ViewVisitModel> GetViewVisitDatasetParam(string ServiceAddress, string FunctionName, string[] Parameters, object[] ParameterValues)
		{
	       string responseText = string.Empty; 
           resultViewListDataList = null;

			try
			{
				if (ServiceAddress != null)
				{
				 
					WebRequest request = WebRequest.Create(ServiceAddress + "/" + FunctionName);
					request.ContentType = "application/json;charset=UTF-8";
					request.Method = "POST";

					JObject JParam = new JObject();

					for (int i = 0; i < Parameters.Length; i++)
					{
						JParam[Parameters[i]] = ParameterValues[i]?.ToString() ?? "";
					}

					var JsonObject = JParam.ToString();

					var streamWriter = new StreamWriter(request.GetRequestStream());
					streamWriter.Write(JsonObject);
					streamWriter.Close();

					using (var response = request.GetResponse() as HttpWebResponse)
					{
						using (var reader = new StreamReader(response.GetResponseStream()))
						{ 
							responseText = reader.ReadToEnd();
                            resultViewListDataList = (List < ViewVisitModel >) JsonConvert.DeserializeObject(responseText, typeof(List<ViewVisitModel>));
						}
					}

				}
			}
			catch (System.Exception ex)
			{				 
				OutputString = "ErrorMsg" + ExceptionLog(ServiceAddress, FunctionName, ex);
                resultViewListDataList = new List<ViewVisitModel>(); 
                ViewVisitModel errorModel = new ViewVisitModel();
                errorModel.VVM_ERROR = OutputString;  
                resultViewListDataList.Add(errorModel);
            }

            return resultViewListDataList;
		}
        /// <summary>
        /// Same pattern, yielding ViewMonthlyBillModel items, with errors in VMB_ERROR.
        /// </summary>
        public List<ViewMonthlyBillModel> GetBillDatasetParam(string ServiceAddress, string FunctionName, string[] Parameters, object[] ParameterValues)
		{
	       string responseText = string.Empty; 
           resultViewMonthlyBillDataList = null;

			try
			{
				if (ServiceAddress != null)
				{
				 
					WebRequest request = WebRequest.Create(ServiceAddress + "/" + FunctionName);
					request.ContentType = "application/json;charset=UTF-8";
					request.Method = "POST";

					JObject JParam = new JObject();

					for (int i = 0; i < Parameters.Length; i++)
					{
						JParam[Parameters[i]] = ParameterValues[i]?.ToString() ?? "";
					}

					var JsonObject = JParam.ToString();

					var streamWriter = new StreamWriter(request.GetRequestStream());
					streamWriter.Write(JsonObject);
					streamWriter.Close();

					using (var response = request.GetResponse() as HttpWebResponse)
					{
						using (var reader = new StreamReader(response.GetResponseStream()))
						{ 
							responseText = reader.ReadToEnd();
                            resultViewMonthlyBillDataList = (List<ViewMonthlyBillModel>)JsonConvert.DeserializeObject(responseText, typeof(List<ViewMonthlyBillModel>));
						}
					}

				}
			}
			catch (System.Exception ex)
			{
				 
				OutputString = "ErrorMsg" + ExceptionLog(ServiceAddress, FunctionName, ex);
                resultViewMonthlyBillDataList = new List<ViewMonthlyBillModel>(); 
                ViewMonthlyBillModel errorModel = new ViewMonthlyBillModel();
                errorModel.VMB_ERROR = OutputString;  
                resultViewMonthlyBillDataList.Add(errorModel);
            }

            return resultViewMonthlyBillDataList;
		}

        /// <summary>
        /// Same pattern, yielding PurchaseReqModel items, with errors in PRM_ERROR.
        /// </summary>
        public List<PurchaseReqModel> GetPurchaseDatasetParam(string ServiceAddress, string FunctionName, string[] Parameters, object[] ParameterValues)
		{
	       string responseText = string.Empty; 
           resultPurchaseReqDataList = null;

			try
			{
				if (ServiceAddress != null)
				{
				 
					WebRequest request = WebRequest.Create(ServiceAddress + "/" + FunctionName);
					request.ContentType = "application/json;charset=UTF-8";
					request.Method = "POST";

					JObject JParam = new JObject();

					for (int i = 0; i < Parameters.Length; i++)
					{
						JParam[Parameters[i]] = ParameterValues[i]?.ToString() ?? "";
					}

					var JsonObject = JParam.ToString();

					var streamWriter = new StreamWriter(request.GetRequestStream());
					streamWriter.Write(JsonObject);
					streamWriter.Close();

					using (var response = request.GetResponse() as HttpWebResponse)
					{
						using (var reader = new StreamReader(response.GetResponseStream()))
						{ 
							responseText = reader.ReadToEnd();
                            resultPurchaseReqDataList = (List<PurchaseReqModel>)JsonConvert.DeserializeObject(responseText, typeof(List<PurchaseReqModel>));
						}
					}

				}
			}
			catch (System.Exception ex)
			{
				 
				OutputString = "ErrorMsg" + ExceptionLog(ServiceAddress, FunctionName, ex);
                resultPurchaseReqDataList = new List<PurchaseReqModel>(); 
                PurchaseReqModel errorModel = new PurchaseReqModel();
                errorModel.PRM_ERROR = OutputString;  
                resultPurchaseReqDataList.Add(errorModel);
            }

            return resultPurchaseReqDataList;
		}        

        /// <summary>
        /// Same pattern, yielding CallLogModel items, with errors in CL_ERROR.
        /// </summary>
        public List<CallLogModel> GetCallLogDatasetParam(string ServiceAddress, string FunctionName, string[] Parameters, object[] ParameterValues)
		{
	       string responseText = string.Empty; 
           resultCallLogDataList = null;

			try
			{
				if (ServiceAddress != null)
				{
				 
					WebRequest request = WebRequest.Create(ServiceAddress + "/" + FunctionName);
					request.ContentType = "application/json;charset=UTF-8";
					request.Method = "POST";

					JObject JParam = new JObject();

					for (int i = 0; i < Parameters.Length; i++)
					{
						JParam[Parameters[i]] = ParameterValues[i]?.ToString() ?? "";
					}

					var JsonObject = JParam.ToString();

					var streamWriter = new StreamWriter(request.GetRequestStream());
					streamWriter.Write(JsonObject);
					streamWriter.Close();

					using (var response = request.GetResponse() as HttpWebResponse)
					{
						using (var reader = new StreamReader(response.GetResponseStream()))
						{ 
							responseText = reader.ReadToEnd();
                            resultCallLogDataList = (List<CallLogModel>)JsonConvert.DeserializeObject(responseText, typeof(List<CallLogModel>));
						}
					}

				}
			}
			catch (System.Exception ex)
			{
				 
				OutputString = "ErrorMsg" + ExceptionLog(ServiceAddress, FunctionName, ex);
                resultCallLogDataList = new List<CallLogModel>(); 
                CallLogModel errorModel = new CallLogModel();
                errorModel.CL_ERROR = OutputString;  
                resultCallLogDataList.Add(errorModel);
            }

            return resultCallLogDataList;
		}

         
        /// <summary>
        /// Same pattern, yielding ClientDetailModel items, with errors in CDM_ERROR.
        /// </summary>
        public List<ClientDetailModel> GetClientProfileDatasetParam(string ServiceAddress, string FunctionName, string[] Parameters, object[] ParameterValues)
		{
	       string responseText = string.Empty; 
           resultClientDataList= null;

			try
			{
				if (ServiceAddress != null)
				{
				 
					WebRequest request = WebRequest.Create(ServiceAddress + "/" + FunctionName);
					request.ContentType = "application/json;charset=UTF-8";
					request.Method = "POST";

					JObject JParam = new JObject();

					for (int i = 0; i < Parameters.Length; i++)
					{
						JParam[Parameters[i]] = ParameterValues[i]?.ToString() ?? "";
					}

					var JsonObject = JParam.ToString();

					var streamWriter = new StreamWriter(request.GetRequestStream());
					streamWriter.Write(JsonObject);
					streamWriter.Close();

					using (var response = request.GetResponse() as HttpWebResponse)
					{
						using (var reader = new StreamReader(response.GetResponseStream()))
						{ 
							responseText = reader.ReadToEnd();
                            resultClientDataList = (List<ClientDetailModel>)JsonConvert.DeserializeObject(responseText, typeof(List<ClientDetailModel>));
						}
					}

				}
			}
			catch (System.Exception ex)
			{
				 
				OutputString = "ErrorMsg" + ExceptionLog(ServiceAddress, FunctionName, ex);
                resultClientDataList = new List<ClientDetailModel>(); 
                ClientDetailModel errorModel= new ClientDetailModel();
                errorModel.CDM_ERROR = OutputString;  
                resultClientDataList.Add(errorModel);
            }

            return resultClientDataList;
		}

        /// <summary>
        /// Same pattern for BarCodeInformationModel, with errors in BCI_ERROR. The result lives in
        /// a local variable, so no field keeps the last barcode list.
        /// </summary>
        public List<BarCodeInformationModel> GetBarCodeDatasetParam(string ServiceAddress, string FunctionName, string[] Parameters, object[] ParameterValues)
		{
	       string responseText = string.Empty; 
           // Because this is a local, a null ServiceAddress returns null without touching any
           // field.
           List<BarCodeInformationModel> resultBarCodeValue = null;

			try
			{
				if (ServiceAddress != null)
				{
				 
					WebRequest request = WebRequest.Create(ServiceAddress + "/" + FunctionName);
					request.ContentType = "application/json;charset=UTF-8";
					request.Method = "POST";

					JObject JParam = new JObject();

					for (int i = 0; i < Parameters.Length; i++)
					{
						JParam[Parameters[i]] = ParameterValues[i]?.ToString() ?? "";
					}

					var JsonObject = JParam.ToString();

					var streamWriter = new StreamWriter(request.GetRequestStream());
					streamWriter.Write(JsonObject);
					streamWriter.Close();

					using (var response = request.GetResponse() as HttpWebResponse)
					{
						using (var reader = new StreamReader(response.GetResponseStream()))
						{ 
							responseText = reader.ReadToEnd();
                            resultBarCodeValue = (List<BarCodeInformationModel>)JsonConvert.DeserializeObject(responseText, typeof(List<BarCodeInformationModel>));
						}
					}

				}
			}
			catch (System.Exception ex)
			{
				 
				OutputString = "ErrorMsg" + ExceptionLog(ServiceAddress, FunctionName, ex);
                resultBarCodeValue = new List<BarCodeInformationModel>(); 
                BarCodeInformationModel errorModel = new BarCodeInformationModel();
                errorModel.BCI_ERROR = OutputString;  
                resultBarCodeValue.Add(errorModel);
            }

            return resultBarCodeValue;
		}
        
        
        #endregion 

		/// <summary>
		/// Turns an exception into a short user text by searching its message for known fragments
		/// in a fixed order. The first match wins, and anything else gives "Unknown Exception".
		/// ServiceAddress and FunctionName play no part in the mapping.
		/// </summary>
		public string ExceptionLog(string ServiceAddress, string FunctionName, System.Exception ex)
		{
			try
			{
                
				if (ex.Message.Contains("There was no endpoint listening at"))
				{
					return "Unable to Connect Remote Server";
				}
				// The 403 test must come before the generic "remote server returned an error"
				// test, which would otherwise match first. A message such as "(500) Internal
				// Server Error" falls through to that generic case and gives "Server is busy".
				if (ex.Message.Contains("The remote server returned an error: (403) Forbidden"))
				{
					return "Invalid token.Please Re-Login";
				}
				if (ex.Message.Contains("The remote server returned an error"))
				{
					return "Server is busy";
				}
				// Matching is case-sensitive and uses only the message text, never the exception's
				// type.
				if (ex.Message.Contains("CommunicationException"))
				{
					return "Token expired.Please Re-login ";
				}
				if (ex.Message.Contains("establishing a connection to SQL Server"))
				{
					return "Database Connection failed";
				}
				if (ex.Message.Contains("The time allotted to this operation may have been a portion of a longer timeout"))
				{
					return "Timed-out expired";
				}
				if (ex.Message.Contains("The timeout period elapsed prior to obtaining a connection from the pool"))
				{
					return "Database Connection failed";
				}
				if (ex.Message.Contains("The timeout period elapsed prior to completion of the operation or the server is not responding"))
				{
					return "Database Connection Timed-out expired";
				}
				// This matches the default message text that names the exception type, for a
				// WebException created without a message of its own.
				if (ex.Message.Contains("Exception of type 'System.Net.WebException'"))
				{					 
					return "Please Reload the page again";
				}
				 
                return "Unknown Exception";
			}
			catch (System.Exception)
			{
				
				// If reading the message itself throws, for example when ex is null, the same
				// fallback text is returned.
				return "Unknown Exception";
			}
			 
		}


	}
}
