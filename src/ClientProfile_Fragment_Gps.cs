/*
 * Shows a client's GPS latitude and longitude as one tab of a client-profile screen, trims what is
 * typed into them, and sends the whole client record to a web service. The host activity, which
 * must be a ClientProfileFragmentTab, owns the client list: OnCreate and OnCreateView read element
 * 0 to fill the two fields, and the TextChanged handlers cut input as it changes. On Save,
 * saveListData first writes the trimmed field text back into element 0 of the host's list. Only
 * then does OnLineSAVEData read every field of that element, add a modified time and a user name,
 * and call the service off the UI thread. The task reports the result in a dialog, and cancelling
 * its progress dialog stops the task and closes the activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using System;
using AlraRia.Screens.WebService;
using System.IO;
using System.Globalization;
using NorveTec.BusinessLayer;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Android.Views.InputMethods;
using System.Net.NetworkInformation;
using Android.Net;
using System.Collections.Generic;
using System.Linq;

namespace AlraRia
{
    /// <summary>
    /// Only usable under ClientProfileFragmentTab: OnCreate casts Activity to that type outside any
    /// try, so any other host makes creation fail with an InvalidCastException.
    /// </summary>
    [Activity(Label = "Call Log", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden, Theme = "@style/CustomActionBarTheme", Exported = false)]
    public class ClientProfile_Fragment_Gps : Android.Support.V4.App.Fragment
    {
        #region Variable Declaration.

        /// <summary>
        /// Web service client called only by OnLineSAVEData, which reaches it through its fragment
        /// reference.
        /// </summary>
        private AlraRia.Screens.WebService.WebserviceSync wcfService = new AlraRia.Screens.WebService.WebserviceSync();
        /// <summary>
        /// Server URL read once in OnCreate from the "ServerconfigUrl" preference; empty when the
        /// preference is missing, and passed unchanged to the service call.
        /// </summary>
        private string serviceAddress = string.Empty;
        /// <summary>
        /// UpdateDisplay_Time writes this as a side effect; it holds the 12-hour value, not the
        /// clock's 24-hour one.
        /// </summary>
        private int hour;
        private int minute;
        int mYear, mMonth, mDay;
        /// <summary>
        /// Set to "AM" or "PM" by UpdateDisplay_Time, together with hour and minute.
        /// </summary>
        private string am_Pm = string.Empty;

        /// <summary>
        /// The "AppData" preferences file, opened in OnCreate; the save task also reads the user
        /// name from it.
        /// </summary>
        ISharedPreferences spData;
        ISharedPreferencesEditor spEditor;

        private ConnectivityManager connectivityManager;

        /// <summary>
        /// Each date and time helper replaces this with a fresh US-locale calendar, so it holds the
        /// time of the most recent helper call.
        /// </summary>
        Java.Util.Calendar cal;
        /// <summary>
        /// The host's client list; only element 0 is read, to fill the two fields in OnCreateView.
        /// </summary>
        List<ClientDetailModel> myList;

        /// <summary>
        /// Bound in OnCreateView and null before that, so init and saveListData depend on the view
        /// having been created.
        /// </summary>
        EditText editTxt_cp_GPS_Latitude;
        EditText editTxt_cp_GPS_Longitude;
        #endregion
        #region Events

        public override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Runs before the view exists, so everything the view and the save task need from the
            // host and preferences is gathered here.
            spData = Activity.GetSharedPreferences("AppData", FileCreationMode.Private);
            spEditor = spData.Edit();
            connectivityManager = (ConnectivityManager)Activity.GetSystemService(Context.ConnectivityService);
            serviceAddress = spData.GetString("ServerconfigUrl", "");

            var tab_cp_GPS = ChildFragmentManager.FindFragmentByTag("GPS");

            // May return null; OnCreateView then asks the host to load the list and fetches it
            // again.
            myList = ((AlraRia.ClientProfileFragmentTab)Activity).getClientDetailList();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;
            try
            {
                // Without this the framework would not call OnCreateOptionsMenu, and the Back and
                // Save items would never reach OnOptionsItemSelected.
                HasOptionsMenu = true;

                view = inflater.Inflate(AlraRia.Resource.Layout.clientProfile_Gps_Content, container, false);
                editTxt_cp_GPS_Latitude = view.FindViewById<EditText>(Resource.Id.editTxt_cp_GPS_Latitude);
                editTxt_cp_GPS_Longitude = view.FindViewById<EditText>(Resource.Id.editTxt_cp_GPS_Longitude);


                // The handlers are attached before the fields are filled below, so the loaded
                // coordinates go through the same trimming as typed text; a stored longitude "181"
                // would show as "18".
                editTxt_cp_GPS_Latitude.TextChanged += editTxt_cp_GPS_Latitude_TextChanged;
                editTxt_cp_GPS_Longitude.TextChanged += editTxt_cp_GPS_Longitude_TextChanged;

                // When the host had no list at OnCreate, getLoadListdata is asked to fill it and
                // the list is read again.
                if (myList == null)
                {
                    ((ClientProfileFragmentTab)Activity).getLoadListdata();
                    myList = ((ClientProfileFragmentTab)Activity).getClientDetailList();
                }
                // A still-null or empty list throws here; the catch below swallows it, and the
                // view comes back without the loaded coordinates.
                editTxt_cp_GPS_Latitude.Text = myList[0].CP_Latitude;
                editTxt_cp_GPS_Longitude.Text = myList[0].CP_Longitude;

                return view;
            }
            catch (Exception ex)
            { }
            // Reached only after an exception; view is null if inflation itself failed, otherwise
            // it is returned partly set up.
            return view;
        }

        /// <summary>
        /// Runs after every change to the longitude field, including its own assignments below:
        /// setting Text raises TextChanged again, so a cut value is checked once more, and the
        /// repeat ends when the handler changes nothing.
        /// </summary>
        private void editTxt_cp_GPS_Longitude_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                var text = e.Text;
                var textCount = e.BeforeCount;
                // Empty text, as after deleting everything, is left alone.
                if (e.Text.ToString() != string.Empty)
                {
                    // All-digit text goes to the degree check. For example, "181" is over 180 and
                    // is cut to "18", and the re-raised event then sees "18" and keeps it. A digit
                    // string too large for Int32 makes Convert.ToInt32 throw; the catch swallows
                    // the exception and the text stays as typed.
                    if (IsNumeric(e.Text.ToString()))
                    {
                        // Both handlers get the whole field text in e.Text, not just the typed
                        // characters. All digits means no dot, so only the degree limit below
                        // applies here; a leading dot is stripped in the branch for other text, so
                        // ".5" becomes "5" while "1.5" and "12.5" stay as typed.
                        if (e.Text.ToString().IndexOf(".") > -1 && (e.Text.ToString().IndexOf(".") < 2))
                        {
                            editTxt_cp_GPS_Longitude.Text = editTxt_cp_GPS_Longitude.Text.Replace(".", "");
                            editTxt_cp_GPS_Longitude.SetSelection(editTxt_cp_GPS_Longitude.Text.Length);
                        }
                        else if (Convert.ToInt32(e.Text.ToString()) > 180)
                        {
                            // Longitude runs to 180 degrees. The cut length comes from e.Text,
                            // which holds the same text as the field at this point.
                            editTxt_cp_GPS_Longitude.Text = editTxt_cp_GPS_Longitude.Text.Substring(0, e.Text.ToString().Length - 1);
                            // Assigning Text puts the cursor at the start, so it is moved back to
                            // the end for typing to continue.
                            editTxt_cp_GPS_Longitude.SetSelection(editTxt_cp_GPS_Longitude.Text.Length);
                        }
                    }
                    else
                    {
                        // Text with a dot, a minus sign or any other non-digit lands here. Only a
                        // dot in first position is acted on, and Replace then removes every dot,
                        // so ".5.2" becomes "52" while "-12.5" is left unchanged.
                        if (e.Text.ToString().IndexOf(".") == 0)
                        {
                            editTxt_cp_GPS_Longitude.Text = editTxt_cp_GPS_Longitude.Text.Replace(".", "");
                            editTxt_cp_GPS_Longitude.SetSelection(editTxt_cp_GPS_Longitude.Text.Length);
                        }

                    }
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Applies the same rules to latitude as the longitude handler: a leading dot removes all
        /// dots, and an all-digit value over 99 loses its last digit.
        /// </summary>
        private void editTxt_cp_GPS_Latitude_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                var text = e.Text;
                var textCount = e.BeforeCount;
                if (e.Text.ToString() != string.Empty)
                {
                    // Same structure as the longitude handler, with 99 as the limit. For example,
                    // "120" is cut to "12", and an all-digit string too large for Int32 throws in
                    // Convert.ToInt32 and is left as typed.
                    if (IsNumeric(e.Text.ToString()))
                    {
                        if (e.Text.ToString().IndexOf(".") > -1 && (e.Text.ToString().IndexOf(".") < 2))
                        {
                            editTxt_cp_GPS_Latitude.Text = editTxt_cp_GPS_Latitude.Text.Replace(".", "");
                            editTxt_cp_GPS_Latitude.SetSelection(editTxt_cp_GPS_Latitude.Text.Length);

                        }
                        else if (Convert.ToInt32(e.Text.ToString()) > 99)
                        {
                            editTxt_cp_GPS_Latitude.Text = editTxt_cp_GPS_Latitude.Text.Substring(0, e.Text.ToString().Length - 1);
                            // Assigning Text puts the cursor at the start, so it is moved back to
                            // the end.
                            editTxt_cp_GPS_Latitude.SetSelection(editTxt_cp_GPS_Latitude.Text.Length);
                        }
                    }
                    else
                    {
                        // Negative or decimal values such as "-45.5" or "45.5" pass unchanged;
                        // only a leading dot triggers removal of all dots.
                        if (e.Text.ToString().IndexOf(".") == 0)
                        {
                            editTxt_cp_GPS_Latitude.Text = editTxt_cp_GPS_Latitude.Text.Replace(".", "");
                            editTxt_cp_GPS_Latitude.SetSelection(editTxt_cp_GPS_Latitude.Text.Length);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// True only for one or more ASCII digits and nothing else, so "", "-5", "5.0" and " 5" all
        /// give false. A null input makes Regex.IsMatch throw ArgumentNullException, and the
        /// general catch turns that into false.
        /// </summary>
        public bool IsNumeric(string inputString)
        {

            try
            {
                return Regex.IsMatch(inputString, @"^[0-9]+$");
            }
            catch (System.Reflection.TargetException tex)
            {

            }
            catch (Exception ex)
            {

            }
            return false;
        }


        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
        }

        /// <summary>
        /// Builds a new one-element list from the trimmed field text without touching the host's
        /// list. If the fields are not bound yet, the access throws and the empty list is returned.
        /// </summary>
        public List<ClientDetailModel> init()
        {
            List<ClientDetailModel> list = new List<ClientDetailModel>();
            ClientDetailModel model = new ClientDetailModel();
            try
            {
                model.CP_Latitude = editTxt_cp_GPS_Latitude.Text.Trim() != null ? editTxt_cp_GPS_Latitude.Text.Trim() : "";
                model.CP_Longitude = editTxt_cp_GPS_Longitude.Text.Trim() != null ? editTxt_cp_GPS_Longitude.Text.Trim() : "";
                list.Add(model);

                return list;
            }
            catch (Exception ex)
            {

            }
            return list;
        }

        /// <summary>
        /// The menu is cleared before inflating, so it holds only the items of serviceCallLogMenu2
        /// rather than adding to what was already there.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);

            try
            {
                menu.Clear();
                inflater.Inflate(AlraRia.Resource.Menu.serviceCallLogMenu2, menu);
            }
            catch (Exception Ex)
            {

            }

        }

        /// <summary>
        /// Returns true for every item, including ones it does not handle, so the tap is treated as
        /// consumed in all cases.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The back action is handed to the host activity.
                case AlraRia.Resource.Id.customerProfile_menu_back:

                    try
                    {
                        ((AlraRia.ClientProfileFragmentTab)Activity).BackPressEventFire();
                    }
                    catch (Exception ex)
                    {

                    }

                    break;
                case AlraRia.Resource.Id.customerProfile_menu_Save:

                    try
                    {
                        // This must run before the task starts: the task builds its request from
                        // the host's list, so without this step the edited coordinates would not
                        // be sent.
                        saveListData();
                        new OnLineSAVEData(this).Execute();
                    }
                    catch (Exception ex)
                    {

                    }
                    break;
            }

            return true;
        }

        #endregion
        #region Alerts, save call and date helpers

        /// <summary>
        /// Shows a one-button dialog whose OK only disposes the builder. With serviceErr true, the
        /// passed message is replaced by "Unknown Exception", so the caller's text is not shown.
        /// </summary>
        private void UnknownExceptionAlertSave(String Message, String Title, bool serviceErr)
        {
            try
            {
                if (serviceErr == true)
                {
                    Message = "Unknown Exception";
                }

                var AlertDialogBuilder = new AlertDialog.Builder(Activity);
                AlertDialogBuilder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                AlertDialogBuilder.SetTitle(Title);
                AlertDialogBuilder.SetMessage(Message);
                AlertDialogBuilder.SetPositiveButton(GetString(AlraRia.Resource.String.Ok), (object s, DialogClickEventArgs args) =>
                {
                    AlertDialogBuilder.Dispose();

                });
                AlertDialogBuilder.Create().Show();

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Starts a save without calling saveListData first, so it sends whatever the host's list
        /// already holds rather than the current field text.
        /// </summary>
        public void callSaveAsyntack()
        {
            try
            {
                new OnLineSAVEData(this).Execute();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Parses with the fixed US pattern month/day/year, 12-hour clock and AM/PM; the
        /// DateTimeFormat argument is always replaced by that pattern. SimpleDateFormat ignores
        /// pattern letter counts when parsing, so the unpadded month, day and hour from the helpers
        /// still parse. Any parse failure returns null.
        /// </summary>
        private Java.Util.Date Convert24hrStringTo12hrFormatDate(AlraRia.ClientProfile_Fragment_Gps act, string DateTimeVal, string DateTimeFormat = "")
        {
            try
            {
                DateTimeFormat = "MM/dd/yyyy hh:mm aa";
                Java.Text.SimpleDateFormat curFormater = new Java.Text.SimpleDateFormat(DateTimeFormat, Java.Util.Locale.Us);
                return curFormater.Parse(DateTimeVal);
            }
            catch (Exception Ex)
            {
            }
            return null;

        }

        /// <summary>
        /// Builds today's date from a fresh calendar, without zero padding. An empty argument gives
        /// day/month/year and any other text gives month/day/year. Calendar.Month counts from 0,
        /// hence the +1: day 3 of month index 6 gives "3/7/..." for "" and "7/3/..." otherwise.
        /// </summary>
        string UpdateDisplay_Date(String str)
        {
            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);
                if (str == "")
                    return new StringBuilder()
                        .Append(cal.Get(Java.Util.CalendarField.DayOfMonth)).Append("/")
                        .Append(cal.Get(Java.Util.CalendarField.Month) + 1).Append("/")
                        .Append(cal.Get(Java.Util.CalendarField.Year)).ToString();
                else
                    return new StringBuilder()
                        .Append(cal.Get(Java.Util.CalendarField.Month) + 1).Append("/")
                        .Append(cal.Get(Java.Util.CalendarField.DayOfMonth)).Append("/")
                        .Append(cal.Get(Java.Util.CalendarField.Year)).ToString();
            }
            catch (Exception ex)
            {

            }
            return "";
        }

        /// <summary>
        /// Current year as text from a fresh US-locale calendar, or empty on failure; like the
        /// other helpers it replaces cal.
        /// </summary>
        private string get_year()
        {
            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);
                return new StringBuilder().Append(cal.Get(Java.Util.CalendarField.Year)).ToString();
            }
            catch (Exception Ex)
            {

            }
            return "";
        }

        /// <summary>
        /// Current month, 1-based through the +1 and unpadded, for example "7"; it replaces cal.
        /// </summary>
        private string get_month()
        {
            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);
                return new StringBuilder().Append(cal.Get(Java.Util.CalendarField.Month) + 1).ToString();
            }
            catch (Exception ex)
            {

            }
            return "";
        }

        /// <summary>
        /// Formats the current time on a 12-hour clock, storing hour, minute and am_Pm as it goes.
        /// Hours 13 to 23 lose 12 and are PM, 12 stays PM, 1 to 11 are AM, and hour 0 stays 0 with
        /// AM. Minutes are padded to two digits, so 14:05 gives "2:05 PM" and 00:07 gives "0:07
        /// AM".
        /// </summary>
        string UpdateDisplay_Time(String Controlnameforampm)
        {
            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);
                hour = cal.Get(Java.Util.CalendarField.HourOfDay);
                minute = cal.Get(Java.Util.CalendarField.Minute);

                if (hour > 12)
                {
                    hour = hour - 12;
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
            catch (Exception ex)
            {
            }
            return "";
        }
        #endregion
        #region To save the list data

        /// <summary>
        /// Copies the trimmed field text into element 0 of the list returned by the host's
        /// SaveClientDetailList, the same element the save task reads; each line fetches the list
        /// again. If the fields are unbound or the list is empty, the exception is swallowed and
        /// nothing more is stored.
        /// </summary>
        public void saveListData()
        {
            try
            {
                ((AlraRia.ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Latitude = editTxt_cp_GPS_Latitude.Text.Trim() != null ? editTxt_cp_GPS_Latitude.Text.Trim() : "";
                ((AlraRia.ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Longitude = editTxt_cp_GPS_Longitude.Text.Trim() != null ? editTxt_cp_GPS_Longitude.Text.Trim() : "";
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
        #region For Background Async Task
        /// <summary>
        /// Server Online Data Save Call Method
        /// </summary>
        public class OnLineSAVEData : AsyncTask<Java.Lang.Void, Java.Lang.Void, Java.Lang.Void>
        {
            /// <summary>
            /// Created in OnPreExecute and dismissed at the end of OnPostExecute.
            /// </summary>
            private ProgressDialog _progressDialog;
            /// <summary>
            /// Holds the fragment. The host activity is reached through its Activity property,
            /// along with spData, wcfService and the date helpers.
            /// </summary>
            private ClientProfile_Fragment_Gps _Activity;
            /// <summary>
            /// Set in the background when the reply carries the error marker; read and reset in
            /// OnPostExecute.
            /// </summary>
            private Boolean serviceReturnError = false;
            /// <summary>
            /// Exception message from the background work. Empty means no exception, and
            /// OnPostExecute branches on that first.
            /// </summary>
            private string commonError = string.Empty;
            /// <summary>
            /// Reply text with the "ErrorMsg" marker removed.
            /// </summary>
            private string serviceError = string.Empty;
            private string insertionString = string.Empty;
            /// <summary>
            /// Raw reply. OnPostExecute takes an empty reply as success.
            /// </summary>
            private string ResultString = string.Empty;
            private CallLogModel PrModel = new CallLogModel();
            private string callNo = string.Empty;
            public OnLineSAVEData(ClientProfile_Fragment_Gps Activty)
            {
                try
                {
                    _Activity = Activty;
                }
                catch (Exception ex)
                {

                }

            }

            /// <summary>
            /// Runs on the UI thread before the background work. The dialog can be dismissed with
            /// Back but not by touching outside it, and Back goes through the cancel listener.
            /// </summary>
            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                try
                {
                    // Uses the fragment's host activity as context, so the fragment must be
                    // attached when Execute is called.
                    _progressDialog = new ProgressDialog(_Activity.Activity, Resource.Style.ProgressBarStyle);
                    _progressDialog.SetCancelable(true);
                    _progressDialog.SetCanceledOnTouchOutside(false);
                    _progressDialog.SetOnCancelListener(new ServerOnLineSAVECancelListener(this, _Activity));
                    _progressDialog.Show();
                }
                catch (Exception ex)
                {

                }


            }

            /// <summary>
            /// Runs off the UI thread and hands its outcome to OnPostExecute through the fields
            /// above; both return paths give null.
            /// </summary>
            protected override Java.Lang.Void RunInBackground(params Java.Lang.Void[] @params)
            {
                try
                {
                    ResultString = string.Empty;
                    // Names and values pair up by position, so a field added to one array must go
                    // in at the same index in the other. CP_Longitude comes before CP_Latitude in
                    // both.
                    string[] paramName = {"CP_ID","CP_ClientID", "CP_CLientOldID", "CP_OrganisationName"
                        , "CP_CCY_ID", "CP_Address1", "CP_Address2"
                           , "CP_Address3", "CP_CTY_City", "CP_Pincode"
                               , "CP_State", "CP_Country", "CP_Email1"
                                   , "CP_Email2", "CP_Website", "CP_Phone1"
                                       , "CP_Phone2", "CP_Phone3", "CP_Fax"
                                           , "CP_WCAddress1", "CP_WCAddress2", "CP_WCAddress3"
                                               , "CP_CTY_WCCity", "CP_WCPincode", "CP_WCState"
                                                   , "CP_WCCountry", "CP_WCPhone1", "CP_WCPhone2"
                                                       , "CP_AuthorizedName", "CP_Designation", "CP_BedsInstalled"
                                                           , "CP_AccountsInCharge", "CP_AccountContantNo", "CP_PurchaseInCharge"
                                                               , "CP_PurchaseContantNo", "CP_HKInCharge", "CP_HKContantNo"
                                                                   , "CP_Longitude", "CP_Latitude", "CP_WSAccountsInCharge"
                                                                       , "CP_WSAccountContantNo", "CP_WSPurchaseInCharge", "CP_WSPurchaseContantNo"
                                                                           , "CP_WSHKInCharge", "CP_WSHKContantNo","CP_ModifiedOn"
                                                                               , "CP_ModifiedBy" , "CP_City" , "CP_WCCity"};

                    object[] paramValue;

                    /* Date Procedure Code Starts*/
                    string DateAndTime = _Activity.UpdateDisplay_Date("Param") + " " + _Activity.UpdateDisplay_Time("");
                    // "Param" selects month-first order to match the parser's pattern. At 14:05 on
                    // the 3rd of the 7th month, the text is "7/3/... 2:05 PM", which parses back
                    // to 14:05.
                    Java.Util.Date dDate = _Activity.Convert24hrStringTo12hrFormatDate(_Activity, DateAndTime);

                    // Reformatted with HH, the 24-hour field, e.g. "<year>-07-03 14:05".
                    string LastModifiedDate = new Java.Text.SimpleDateFormat("yyyy-MM-dd HH:mm", Java.Util.Locale.English).Format(dDate);



                    /* Date Procedure Code Ends*/
                    /* Online Save*/

                    paramValue = new object[] {
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_ID,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_ClientID,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CLientOldID,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_OrganisationName,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CCY_ID,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address1,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address2,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address3,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CTY_City,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Pincode,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_State,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Country,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Email1,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Email2,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Website,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Phone1,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Phone2,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Phone3,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Fax,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCAddress1,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCAddress2,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCAddress3,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CTY_WCCity,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCPincode,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCState,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCCountry,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCPhone1,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCPhone2,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_AuthorizedName,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Designation,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_BedsInstalled,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_AccountsInCharge,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_AccountContantNo,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_PurchaseInCharge,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_PurchaseContantNo,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_HKInCharge,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_HKContantNo,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Longitude,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Latitude,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSAccountsInCharge,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSAccountContantNo,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSPurchaseInCharge,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSPurchaseContantNo,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSHKInCharge,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSHKContantNo,
                        LastModifiedDate,
                        _Activity.spData.GetString("US_Name", ""),
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_City,
                        ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCCity
                    };

                    // Sends both arrays to the "SaveCLientProfile" operation at serviceAddress. If
                    // the call or any step above throws, the catch records the message in
                    // commonError.
                    ResultString = _Activity.wcfService.GetStringDeserializedParms(_Activity.serviceAddress, "SaveCLientProfile", paramName, paramValue);

                    // A reply containing "ErrorMsg" counts as a service error, and the marker is
                    // stripped to leave the message.
                    if (ResultString.Contains("ErrorMsg"))
                    {
                        serviceError = ResultString.Replace("ErrorMsg", "");
                        serviceReturnError = true;
                        return null;
                    }


                }
                catch (Exception ex)
                {
                    // Every exception above, including a bad cast or an empty client list, ends
                    // here; OnPostExecute then shows only a generic message.
                    commonError = ex.Message != null ? ex.Message : "";

                }
                return null;
            }

            protected override void OnPostExecute(Java.Lang.Void result)
            {
                // Back on the UI thread, checked in order: an exception gives the generic
                // AlertMessage, a service error gives the "Unknown Exception" dialog, and an empty
                // reply gives the success dialog. A non-empty reply without the marker shows no
                // dialog, only dismissing the progress dialog. After Cancel the framework calls
                // onCancelled instead, so none of this runs.
                base.OnPostExecute(result);
                try
                {
                    if (commonError == "")
                    {
                        if (serviceReturnError)
                        {
                            _Activity.UnknownExceptionAlertSave(serviceError, _Activity.GetString(Resource.String.InformationDialogTitle), true);
                            serviceReturnError = false;
                        }
                        else
                        {
                            if (ResultString == "")
                            {
                                var AlertDialogBuilder = new AlertDialog.Builder(_Activity.Activity);
                                AlertDialogBuilder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                                AlertDialogBuilder.SetTitle(_Activity.GetString(Resource.String.InformationDialogTitle));
                                AlertDialogBuilder.SetMessage(" Records are saved successfully");
                                // OK on the success dialog fires the host's back action, so a
                                // successful save leaves the profile screen.
                                AlertDialogBuilder.SetPositiveButton(_Activity.GetString(Resource.String.Ok), (object s, DialogClickEventArgs args) =>
                                {
                                    ((AlraRia.ClientProfileFragmentTab)_Activity.Activity).BackPressEventFire();
                                    AlertDialogBuilder.Dispose();

                                });
                                AlertDialogBuilder.Create().Show();
                            }
                        }
                    }
                    else
                    {
                        // The exception text in commonError is not shown; the user sees a fixed
                        // message.
                        new AlertMessage(_Activity.Activity, "", "UnKnown Exception", _Activity.GetString(Resource.String.InformationDialogTitle));
                    }
                }
                catch (Exception ex)
                {

                }
                // Placed outside the try, so the progress dialog is dismissed even when building
                // an alert throws.
                _progressDialog.Dismiss();
            }
        }
        /// <summary>
        /// SERVER BASED ONLINE SAVE CANCEL CALL
        /// </summary>
        public class ServerOnLineSAVECancelListener : Java.Lang.Object, IDialogInterfaceOnCancelListener
        {

            /// <summary>
            /// Derives from Java.Lang.Object so the Java dialog can call it as an OnCancelListener;
            /// it holds the running task and the fragment.
            /// </summary>
            private OnLineSAVEData onLineLoadListData;
            private ClientProfile_Fragment_Gps _activity;
            public ServerOnLineSAVECancelListener(OnLineSAVEData onLineLoadListData, ClientProfile_Fragment_Gps _activity)
            {
                try
                {
                    this.onLineLoadListData = onLineLoadListData;
                    this._activity = _activity;
                }
                catch (Exception ex)
                {

                }

            }

            /// <summary>
            /// Cancel(true) may interrupt the background thread, and the framework then skips
            /// OnPostExecute. The host activity is finished as well, so cancelling closes the whole
            /// screen rather than returning to the form.
            /// </summary>
            public void OnCancel(IDialogInterface dialog)
            {
                try
                {
                    this.onLineLoadListData.Cancel(true);
                    _activity.Activity.Finish();
                }
                catch (Exception ex)
                {

                }

            }
        }
        #endregion
    }
}
