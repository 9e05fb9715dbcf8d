/*
 * Edits the authorized-person part of a client profile (name, designation and beds installed)
 * inside a host that must be a ClientProfileFragmentTab. The host's client detail lists both
 * supply and receive the values. When the view is created, the three edit boxes are filled from
 * element 0 of the loaded list, and each label gets a red asterisk. The Save menu item runs
 * Validation first. Then saveListData copies the three edits into element 0 of the host's save
 * list, and the nested OnLineSAVEData task sends every profile field of that element, plus a
 * modified time and a user name, to the web service. The task reports the outcome in dialogs, and
 * cancelling its progress dialog stops the task and closes the host activity.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.IO;
using NorveTec.BusinessLayer;
using AlraRia.Screens.WebService;
using Android.Text;
using Android.Net;
using Java.Util;
using Java.Text;

namespace AlraRia
{
    /// <summary>
    /// Every host interaction goes through a cast of Activity to ClientProfileFragmentTab; under
    /// any other host those casts throw, and the surrounding catches silently skip the work.
    /// </summary>
    [Activity(Exported = false, Label = "Call Log", WindowSoftInputMode = Android.Views.SoftInput.StateHidden | Android.Views.SoftInput.AdjustPan, Theme = "@style/CustomActionBarTheme")]
    public class ClientProfile_Fragment_AuthPerson : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Handle to the "AppData" preferences, the source of the server URL and of the user name
        /// sent as CP_ModifiedBy.
        /// </summary>
        ISharedPreferences spData;
        ISharedPreferencesEditor spEditor;
        ConnectivityManager connectivityManager;
        /// <summary>
        /// Scratch values for the 12-hour time built by UpdateDisplay_Time; hour and minute are
        /// overwritten on each call.
        /// </summary>
        private int hour;
        private int minute;
        private int mYear;
        private int mMonth;
        private int mDay;
        /// <summary>
        /// Replaced by a fresh current-time calendar on every date or time helper call, so no value
        /// carries over between calls.
        /// </summary>
        private Java.Util.Calendar cal;

        /// <summary>
        /// The nested save task reads this client and serviceAddress straight from the fragment.
        /// </summary>
        WebserviceSync wcfService = new WebserviceSync();
        string serviceAddress = string.Empty;
        /// <summary>
        /// Set to "AM" or "PM" by UpdateDisplay_Time.
        /// </summary>
        private string am_Pm = string.Empty;
        /// <summary>
        /// Load-side client details; only element 0 is read, while saves go through the host's
        /// SaveClientDetailList instead.
        /// </summary>
        List<ClientDetailModel> myList;

        private EditText editTxt_cp_AP_namOfAuthPerson;
        private EditText editTxt_cp_AP_design;
        private EditText editTxt_cp_AP_noOfbedInstal;
        private TextView txt_cp_AP_namOfAuthPerson;
        private TextView txt_cp_AP_design;
        private TextView txt_cp_AP_noOfbedInstal;
        /// <summary>
        /// Last validation dialog, kept so Validation can tell whether it is still on screen.
        /// </summary>
        private AlertDialog Dialog;

        public override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            spData = Activity.GetSharedPreferences("AppData", FileCreationMode.Private);
            spEditor = spData.Edit();
            connectivityManager = (ConnectivityManager)Activity.GetSystemService(Context.ConnectivityService);
            // Empty when no server URL is stored, and that empty address is then passed to the
            // service call.
            serviceAddress = spData.GetString("ServerconfigUrl", "");

            // Read before any view exists; it may be null, and OnCreateView handles that case.
            myList = ((ClientProfileFragmentTab)Activity).getClientDetailList();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = null;
            try
            {

                // Without this, OnCreateOptionsMenu and OnOptionsItemSelected are not called for
                // this fragment.
                HasOptionsMenu = true;

                rootView = inflater.Inflate(Resource.Layout.ClientProfile_Fragment_AuthPerson, container, false);

                editTxt_cp_AP_namOfAuthPerson = rootView.FindViewById<EditText>(Resource.Id.editTxt_cp_AP_namOfAuthPerson);
                editTxt_cp_AP_design = rootView.FindViewById<EditText>(Resource.Id.editTxt_cp_AP_design);
                editTxt_cp_AP_noOfbedInstal = rootView.FindViewById<EditText>(Resource.Id.editTxt_cp_AP_noOfbedInstal);

                txt_cp_AP_namOfAuthPerson = rootView.FindViewById<TextView>(Resource.Id.txt_cp_AP_namOfAuthPerson);
                txt_cp_AP_design = rootView.FindViewById<TextView>(Resource.Id.txt_cp_AP_design);
                txt_cp_AP_noOfbedInstal = rootView.FindViewById<TextView>(Resource.Id.txt_cp_AP_noOfbedInstal);

                // Must run after the label views are found, because it reads and rewrites their
                // current text.
                setMandatoryFileds();
              
                // If the host did not provide the list in OnCreate, this asks the ClientProfileFragmentTab host
                // to load it and then reads it again. Both casts assume a specific host type, and
                // a mismatch is caught below, which leaves the fields empty.
                if (myList == null)
                {
                    ((ClientProfileFragmentTab)Activity).getLoadListdata();
                    myList = ((ClientProfileFragmentTab)Activity).getClientDetailList();
                }

              

                // Needs at least one element: on an empty list this throws, the catch swallows it,
                // and the view comes back with empty fields.
                editTxt_cp_AP_namOfAuthPerson.Text = myList[0].CP_AuthorizedName;
                editTxt_cp_AP_design.Text = myList[0].CP_Designation;
                editTxt_cp_AP_noOfbedInstal.Text = myList[0].CP_BedsInstalled;

                return rootView;
            }
            catch (System.Exception ex)
            {
            }

            // Reached only when something above threw; rootView is the inflated view, or null if
            // inflation itself failed.
            return rootView;
        }

        /// <summary>
        /// Rewrites each of the three labels as HTML, so their text is muted and followed by a red
        /// asterisk.
        /// </summary>
        private void setMandatoryFileds()
        {
            try
            {
                string nText = string.Empty;
                txt_cp_AP_namOfAuthPerson.TextFormatted = SetMandatory(txt_cp_AP_namOfAuthPerson);
                txt_cp_AP_design.TextFormatted = SetMandatory(txt_cp_AP_design);
                txt_cp_AP_noOfbedInstal.TextFormatted = SetMandatory(txt_cp_AP_noOfbedInstal);
            }
            catch (System.Exception ex)
            {    
            }
        }

        /// <summary>
        /// Wraps the label's current text through setString and parses the result with
        /// Html.FromHtml. On failure it parses whatever mText holds, which is an empty string if
        /// setString was never reached.
        /// </summary>
        private Java.Lang.ICharSequence SetMandatory(TextView textview)
        {
            string mText = string.Empty;
            try
            {
                mText = setString(textview.Text.ToString());
                return Html.FromHtml(mText);
            }
            catch (System.Exception ex)
            {

            }
            return Html.FromHtml(mText);
        }
        /// <summary>
        /// Builds the label markup, e.g. "Designation" becomes "&lt;font
        /// color=#7B7A68&gt;Designation&lt;/font&gt; &lt;font color=#FF0000&gt;*&lt;/font&gt;"; the
        /// text is inserted unescaped, so markup characters in a label are parsed as HTML.
        /// </summary>
        private string setString(string getText)
        {
            try
            {
                return "<font color=#7B7A68>" + getText + "</font>" + " " + "<font color=#FF0000>" + "*" + "</font>";
            }
            catch (System.Exception ex)
            {

            }
            return "";
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }
        /// <summary>
        /// Returns a new one-element list holding the current edit values, with null text mapped to
        /// ""; other fields keep ClientDetailModel defaults. If reading a box throws before the
        /// Add, the list comes back empty.
        /// </summary>
        public List<ClientDetailModel> init()
        {
            List<ClientDetailModel> mylistinit = new List<ClientDetailModel>();
            ClientDetailModel model = new ClientDetailModel();
            try
            {

                model.CP_AuthorizedName = editTxt_cp_AP_namOfAuthPerson.Text == null ? "" : editTxt_cp_AP_namOfAuthPerson.Text;
                model.CP_Designation = editTxt_cp_AP_design.Text == null ? "" : editTxt_cp_AP_design.Text;
                model.CP_BedsInstalled = editTxt_cp_AP_noOfbedInstal.Text == null ? "" : editTxt_cp_AP_noOfbedInstal.Text;
              

                mylistinit.Add(model);

                return mylistinit;

            }
            catch (System.Exception ex)
            {
            }
            return mylistinit;
        }
        /// <summary>
        /// The menu is cleared first, so Settings_Menu replaces the host's items rather than being
        /// merged with them.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            try
            {
                menu.Clear();
                inflater.Inflate(Resource.Menu.Settings_Menu, menu);
            }
            catch (System.Exception ex)
            {
            }
        }
        /// <summary>
        /// Every item, handled or not, ends in return true, so the selection is always reported as
        /// consumed.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The drawer item hands navigation to the host's back-press handling.
                case Resource.Id.OpenDrawer:
                    try
                    {
                        ((ClientProfileFragmentTab)Activity).BackPressEventFire();
                    }
                    catch (System.Exception ex)
                    {
                    }

                    break;
               
                case Resource.Id.Savebtn:
                    try
                    {
                        // Validation returns true when fields are missing, so the save runs only
                        // on false. saveListData must copy the edits into the host list before the
                        // task reads that list in the background.
                        if (!Validation())
                        {
                            saveListData();
                           new OnLineSAVEData(this).Execute();
                        }
                    }
                    catch (System.Exception ex)
                    {
                    }
                    break;
                
            }
            return true;
        }

        /// <summary>
        /// Returns true only when it has just shown a dialog listing blank fields. It returns false
        /// when all three boxes hold non-blank text, when the previous dialog is still showing (the
        /// checks are then skipped), or when a check throws. For example, a blank designation and a
        /// blank beds field produce a message with those two resource strings, each on its own
        /// line.
        /// </summary>
        public bool Validation()
        {
            string sResult = string.Empty;
            try
            {

                
                // Stops a second error dialog from stacking on one that is still visible.
                if (Dialog == null || !Dialog.IsShowing)
                {

                    if (editTxt_cp_AP_namOfAuthPerson.Text.Trim() == string.Empty)
                    {
                        sResult = sResult + GetString(Resource.String.ap_namOfAuthPerson) + "\n";
                    }
                    if (editTxt_cp_AP_design.Text.Trim() == string.Empty)
                    {
                        sResult = sResult + GetString(Resource.String.ap_design) + "\n";
                    }
                    if (editTxt_cp_AP_noOfbedInstal.Text.Trim() == string.Empty)
                    {
                        sResult = sResult + GetString(Resource.String.ap_noOfBedInstatled) + "\n";
                    }

                    if (!string.IsNullOrEmpty(sResult))
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                        alert.SetTitle(GetString(Resource.String.lbl_CallLog_Error));
                        alert.SetMessage("Please select/enter the following mandatory field(s):" + "\n" + sResult);
                        alert.SetPositiveButton(GetString(Resource.String.lbl_Ok), (senderAlert, args) =>
                        {
                            alert.Dispose();

                        });
                        Dialog = alert.Create();
                        Dialog.Show();
                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
            }

            return false;
        }

        /// <summary>
        /// Shows an alert with the given title. When serviceErr is true, the supplied message is
        /// replaced by "Unknown Exception", so the caller's text never reaches the user.
        /// </summary>
        private void UnknownExceptionAlertSave(string Message, string Title, bool serviceErr)
        {
            try
            {
                if (serviceErr == true)
                {
                    Message = "Unknown Exception";
                }
                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                alert.SetIconAttribute(global::Android.Resource.Attribute.AlertDialogIcon);
                alert.SetTitle(Title);
                alert.SetMessage(Message);
                alert.SetPositiveButton(GetString(Resource.String.lbl_Ok), (senderAlert, args) =>
                {
                    alert.Dispose();

                });
                alert.Create().Show();
            }
            catch (System.Exception ex)
            {

            }
        }
        /// <summary>
        /// Starts the save task directly, without Validation or saveListData, so it sends whatever
        /// element 0 of the host's save list already holds.
        /// </summary>
        public void callSaveAsyntack()
        {
            try
            {
                new OnLineSAVEData(this).Execute();
            }
            catch (System.Exception ex)
            {
               }
        }
        /// <summary>
        /// Whatever DateTimeFormat is passed, the pattern used is "MM/dd/yyyy hh:mm aa" in the US
        /// locale; returns null when parsing throws.
        /// </summary>
        private Java.Util.Date Convert24hrStringTo12hrFormatDate(ClientProfile_Fragment_AuthPerson act, string DateTimeVal, string DateTimeFormat = "")
        {
            try
            {
                DateTimeFormat = "MM/dd/yyyy hh:mm aa";
                Java.Text.DateFormat dateFormat = new SimpleDateFormat(DateTimeFormat, Java.Util.Locale.Us);
                return dateFormat.Parse(DateTimeVal);

            }
            catch (System.Exception ex)
            {

            }
            return null;
        }

        /// <summary>
        /// Formats today's date without zero padding. An empty str gives day/month/year and any
        /// other str gives month/day/year, so March 7, 2024 yields "7/3/2024" or "3/7/2024". The
        /// save task passes "Param" to get the month-first order its parser expects.
        /// </summary>
        private string UpdateDisplay_Date(string str)
        {
            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);
                if (str == "")
                {
                    return new System.Text.StringBuilder()
                              // Month is 0 based so add 1
                              .Append(cal.Get(CalendarField.DayOfMonth)).Append("/")
                              .Append(cal.Get(CalendarField.Month) + 1).Append("/")
                              .Append(cal.Get(CalendarField.Year)).ToString();

                }
                else
                {
                    return new System.Text.StringBuilder()
                              // Month is 0 based so add 1
                              .Append(cal.Get(CalendarField.Month) + 1).Append("/")
                              .Append(cal.Get(CalendarField.DayOfMonth)).Append("/")
                              .Append(cal.Get(CalendarField.Year)).ToString();
                }
            }
            catch (System.Exception ex)
            {

            }
            return "";
        }

        /// <summary>
        /// Current year as text, e.g. "2024".
        /// </summary>
        private string get_year()
        {
            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);

                return new System.Text.StringBuilder()
                           .Append(cal.Get(CalendarField.Year)).ToString();
            }
            catch (System.Exception ex)
            {

            }
            return "";
        }

        /// <summary>
        /// Current month as 1-based text, e.g. "3" for March, because the calendar's month field
        /// counts from 0.
        /// </summary>
        private string get_month()
        {
            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);

                return new System.Text.StringBuilder()
                           // Month is 0 based so add 1
                           .Append(cal.Get(CalendarField.Month) + 1).ToString();
            }
            catch (System.Exception ex)
            {

            }
            return "";
        }

        /// <summary>
        /// Builds the current time in 12-hour form with a zero-padded minute and stores hour,
        /// minute and am_Pm in fields. Traces: 14:05 gives "2:05 PM" and 12:30 gives "12:30 PM".
        /// 00:05 gives "0:05 AM", because hour 0 is kept as 0.
        /// </summary>
        private string UpdateDisplay_Time(string Controlnameforampm)
        {

            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);
                hour = cal.Get(CalendarField.HourOfDay);
                minute = cal.Get(CalendarField.Minute);


                if (hour > 12)
                {
                    hour -= 12;
                    am_Pm = "PM";
                }
                else if (hour == 0)
                {
                    hour = 0;
                    am_Pm = "AM";
                }
                else if (hour == 12)
                {
                    am_Pm = "PM";
                }
                else
                {
                    am_Pm = "AM";
                }




                return string.Format("{0}:{1} {2}", hour.ToString(), minute.ToString().PadLeft(2, '0'), am_Pm);
            }
            catch (System.Exception ex)
            {

            }
            return "";

        }

        /// <summary>
        /// Writes the three edits into element 0 of the host's save list, which the save task later
        /// reads. SaveClientDetailList is called once per field, so the writes reach the task only
        /// if each call returns the same list.
        /// </summary>
        public void saveListData()
        {
            try
            {

                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_AuthorizedName = editTxt_cp_AP_namOfAuthPerson.Text == null ? "" : editTxt_cp_AP_namOfAuthPerson.Text;
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Designation = editTxt_cp_AP_design.Text == null ? "" : editTxt_cp_AP_design.Text;
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_BedsInstalled = editTxt_cp_AP_noOfbedInstal.Text == null ? "" : editTxt_cp_AP_noOfbedInstal.Text;
                             
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs the save. OnPreExecute shows a progress dialog on the UI thread. RunInBackground
        /// calls the service and records the outcome in fields. OnPostExecute, back on the UI
        /// thread, turns those fields into a dialog.
        /// </summary>
        public class OnLineSAVEData : AsyncTask<Java.Lang.Void, Java.Lang.Void, Java.Lang.Void>
        {
            ProgressDialog _progressDialog = null;
            private ClientProfile_Fragment_AuthPerson _Activity;
            /// <summary>
            /// Outcome flags set in the background and read in OnPostExecute: commonError holds an
            /// exception message, serviceError holds the service's error text.
            /// </summary>
            private bool serviceReturnError = false;
            private string commonError = string.Empty;
            private string serviceError = string.Empty;
            string insertionString = string.Empty;
            private string ResultString = string.Empty;
            private NorveTec.BusinessLayer.CallLogModel PrModel = new NorveTec.BusinessLayer.CallLogModel();
            string callNo = string.Empty;

            public OnLineSAVEData(ClientProfile_Fragment_AuthPerson Activty)
            {
                try
                {
                    _Activity = Activty;
                }
                catch (System.Exception ex)
                {


                }
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                try
                {
                    // Uses the fragment's host activity as context; the dialog can be cancelled
                    // with back but not by touching outside it.
                    _progressDialog = new ProgressDialog(_Activity.Activity, Android.Resource.Style.ThemeDeviceDefaultLightDarkActionBar);
                    _progressDialog.SetCancelable(true);
                    _progressDialog.SetCanceledOnTouchOutside(false);
                    // Cancelling this dialog cancels the task and finishes the host activity.
                    _progressDialog.SetOnCancelListener(new ServerOnLineSAVECancelListener(this, _Activity));
                    _progressDialog.Show();
                }
                catch (System.Exception ex)
                {
                }

            }

            protected override Java.Lang.Void RunInBackground(params Java.Lang.Void[] @params)
            {
                try
                {
                    string insertionString = string.Empty;
                    // Names sent to the service, paired with args by position; both arrays must
                    // keep the same 49 entries in the same order.
                    string[] paramName = { "CP_ID",
"CP_ClientID",
"CP_CLientOldID",
"CP_OrganisationName",
"CP_CCY_ID",
"CP_Address1",
"CP_Address2",
"CP_Address3",
"CP_CTY_City",
"CP_Pincode",
"CP_State",
"CP_Country",
"CP_Email1",
"CP_Email2",
"CP_Website",
"CP_Phone1",
"CP_Phone2",
"CP_Phone3",
"CP_Fax",
"CP_WCAddress1",
"CP_WCAddress2",
"CP_WCAddress3",
"CP_CTY_WCCity",
"CP_WCPincode",
"CP_WCState",
"CP_WCCountry",
"CP_WCPhone1",
"CP_WCPhone2",
"CP_AuthorizedName",
"CP_Designation",
"CP_BedsInstalled",
"CP_AccountsInCharge",
"CP_AccountContantNo",
"CP_PurchaseInCharge",
"CP_PurchaseContantNo",
"CP_HKInCharge",
"CP_HKContantNo",
"CP_Longitude",
"CP_Latitude",
"CP_WSAccountsInCharge",
"CP_WSAccountContantNo",
"CP_WSPurchaseInCharge",
"CP_WSPurchaseContantNo",
"CP_WSHKInCharge",
"CP_WSHKContantNo",
"CP_ModifiedOn",
"CP_ModifiedBy",
"CP_City",
"CP_WCCity"
                    
                };
                    object[] args ;
                    // Produces text such as "3/7/2024 2:05 PM", matching the month-first pattern
                    // that Convert24hrStringTo12hrFormatDate parses.
                    string dateTime = _Activity.UpdateDisplay_Date("Param") + " " + _Activity.UpdateDisplay_Time("");
                    Java.Util.Date modifiedDate = _Activity.Convert24hrStringTo12hrFormatDate(_Activity, dateTime);
                    // Re-formats to "yyyy-MM-dd HH:mm" with the 24-hour field, e.g. "2024-03-07 14:05".
                    string modifiedOn = new SimpleDateFormat("yyyy-MM-dd HH:mm", Java.Util.Locale.English).Format(modifiedDate);

// Values in paramName order. Each comes from element 0 of the host's save list, except the
// formatted modified time and the user name read from preferences under "US_Name", which falls
// back to "".
args= new object[]{
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_ID ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_ClientID ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CLientOldID ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_OrganisationName ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CCY_ID ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address1 ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address2 ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address3 ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CTY_City ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Pincode ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_State ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Country,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Email1,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Email2,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Website,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Phone1,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Phone2,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Phone3,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Fax,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCAddress1,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCAddress2,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCAddress3,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CTY_WCCity,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCPincode,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCState,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCCountry,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCPhone1,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCPhone2,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_AuthorizedName,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Designation,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_BedsInstalled,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_AccountsInCharge,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_AccountContantNo,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_PurchaseInCharge,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_PurchaseContantNo,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_HKInCharge,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_HKContantNo,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Longitude,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Latitude,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSAccountsInCharge ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSAccountContantNo ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSPurchaseInCharge ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSPurchaseContantNo ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSHKInCharge ,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSHKContantNo ,
modifiedOn,
_Activity.spData.GetString("US_Name",""),
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_City,
((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCCity



            };
                    // Synchronous call made off the UI thread; OnPostExecute reads the stored
                    // reply afterwards.
                    ResultString = _Activity.wcfService.GetStringDeserializedParms(_Activity.serviceAddress, "SaveCLientProfile", paramName, args);

                    // Any reply containing the marker "ErrorMsg" counts as a service error. Every
                    // occurrence of the marker is removed, so "ErrorMsg: x" leaves ": x".
                    if (ResultString.Contains("ErrorMsg") == true)
                    {
                        serviceError = ResultString.Replace("ErrorMsg", "");
                        serviceReturnError = true;
                        return null;
                    }
                }
                catch (System.Exception e)
                {
                    // Any exception lands here, including the one Contains throws when the reply
                    // is null; a non-empty message selects the generic error path in
                    // OnPostExecute.
                    commonError = e.Message == null ? "" : e.Message;
                }
                return null;
            }

            /// <summary>
            /// An exception message wins first, then a service error, then an empty reply counts as
            /// success; a non-empty reply without the marker shows no dialog at all.
            /// </summary>
            protected override void OnPostExecute(Java.Lang.Void result)
            {
                base.OnPostExecute(result);
                try
                {

                    if (commonError == "")
                    {
                        if (serviceReturnError)
                        {
                            // Because serviceErr is true, the user sees "Unknown Exception" rather
                            // than the service's own text.
                            _Activity.UnknownExceptionAlertSave(serviceError, _Activity.GetString(Resource.String.lbl_CallLog_Error), true);
                            serviceReturnError = false;
                        }

                        else
                        {
                            if (ResultString == "")
                            {
                                AlertDialog.Builder alert = new AlertDialog.Builder(_Activity.Activity);
                                alert.SetIconAttribute(global::Android.Resource.Attribute.AlertDialogIcon);
                                alert.SetTitle(_Activity.GetString(Resource.String.lbl_CallLog_Error));
                                alert.SetMessage(" Records are saved successfully");
                                // Pressing OK leaves the screen through the host's back-press
                                // handling before the builder is disposed.
                                alert.SetPositiveButton(_Activity.GetString(Resource.String.lbl_Ok), (senderAlert, args) =>
    {
       
        ((ClientProfileFragmentTab)_Activity.Activity).BackPressEventFire();
        alert.Dispose();
    });
                                alert.Create().Show();
                            }
                        }
                    }
                    else
                    {
                        // Shown for any exception caught in the background, whatever its message.
                        new AlertMessage(_Activity.Activity, "", "UnKnown Exception", _Activity.GetString(Resource.String.lbl_CallLog_Error));
                    }
                }
                catch (System.Exception ex)
                {
                }
                // Outside the try, so the progress dialog is dismissed even when building a result
                // dialog throws.
                _progressDialog.Dismiss();
            }
        }
        /// <summary>
        /// Listener tied to the save progress dialog; it holds the running task and the fragment
        /// whose host it closes.
        /// </summary>
        public class ServerOnLineSAVECancelListener : Java.Lang.Object, IDialogInterfaceOnCancelListener
        {
            ClientProfile_Fragment_AuthPerson.OnLineSAVEData onLineLoadListData;
            ClientProfile_Fragment_AuthPerson _activity;

            public ServerOnLineSAVECancelListener(ClientProfile_Fragment_AuthPerson.OnLineSAVEData onLineLoadListData, ClientProfile_Fragment_AuthPerson _activity)
            {
                try
                {
                    this.onLineLoadListData = onLineLoadListData;
                    this._activity = _activity;
                }
                catch (System.Exception ex)
                {
                }
            }

            /// <summary>
            /// Requests cancellation with interruption, then finishes the host activity. A
            /// cancelled AsyncTask does not run OnPostExecute, so no result dialog appears.
            /// </summary>
            public void OnCancel(IDialogInterface dialog)
            {
                try
                {
                    onLineLoadListData.Cancel(true);

                    _activity.Activity.Finish();
                }
                catch (System.Exception ex)
                {
                }

            }

        }
    }
}
