/*
 * Shows and edits the three in-charge contacts of a client profile (accounts, purchase and
 * housekeeping), each a name and a contact number, inside a tab hosted by
 * ClientProfileFragmentTab. OnCreate and OnCreateView take the host's shared client list and fill
 * the six boxes from its first item. The Save menu item runs Validation, copies the trimmed text
 * back into that shared item with saveListData, then starts the OnLineSAVEData task. The task
 * builds a timestamp with the date and time helpers and sends the whole first item, that timestamp
 * and the stored user name to the SaveCLientProfile service call, then reports the outcome in
 * alerts. A cancel listener on the progress dialog stops the task and closes the host activity.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Views.InputMethods;
using System.Text;
using Java.Text;
using Java.Util;
using AlraRia.Screens.WebService;
using System.Linq;
using Android.Views;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using AlraRia.Screens;
using NorveTec.BusinessLayer;
using Android.Text;

namespace AlraRia
{
    [Activity(WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan, Exported = false, Label = "Call Log", Theme = "@style/CustomActionBarTheme")]

    public class ClientProfile_Fragment_Incharge : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Preferences store named AppData, opened in OnCreate; the save task reads the server
        /// address and the US_Name value from it.
        /// </summary>
        private ISharedPreferences spData;
        private ISharedPreferencesEditor spEditor;
        private ConnectivityManager connectivityManager;
        /// <summary>
        /// hour and minute are set by UpdateDisplay_Time on each call, together with am_Pm, and are
        /// read only there.
        /// </summary>
        private int hour;
        private int minute;
        private int mYear;
        private int mMonth;
        private int mDay;
        /// <summary>
        /// Replaced with a fresh US-locale calendar on every call of the date and time helpers, so
        /// it holds the moment of the latest call.
        /// </summary>
        Java.Util.Calendar cal;
        /// <summary>
        /// Service client used by OnLineSAVEData from its background thread, together with
        /// serviceAddress.
        /// </summary>
        private AlraRia.Screens.WebService.WebserviceSync wcfService = new AlraRia.Screens.WebService.WebserviceSync();
        /// <summary>
        /// Set in OnCreate from the ServerconfigUrl preference, or to an empty string when the key
        /// is absent.
        /// </summary>
        String serviceAddress = string.Empty;
        string am_Pm = string.Empty;
        /// <summary>
        /// Reference to the host's client list; only the item at index 0 is read, and OnCreateView
        /// expects at least one item.
        /// </summary>
        List<ClientDetailModel> myList;
        private EditText editTxt_cp_IAD_namAcctInchrge, editTxt_cp_IAD_namAcctInchrgeContNo, editTxt_cp_IAD_namPurchInchrge, editTxt_cp_IAD_namPurchInchrgeContNo, editTxt_cp_IAD_namHKInchrge, editTxt_cp_IAD_namHKInchrgeContNo;
        private TextView txt_cp_IAD_namAcctInchrge, txt_cp_IAD_namAcctInchrgeContNo, txt_cp_IAD_namPurchInchrge, txt_cp_IAD_namPurchInchrgeContNo, txt_cp_IAD_namHKInchrge, txt_cp_IAD_namHKInchrgeContNo;
        /// <summary>
        /// Last alert shown by Validation, kept so a later call can tell whether it is still open.
        /// </summary>
        AlertDialog Dialog;
        /// <summary>
        /// Runs before the view exists: it opens the preferences and takes the client list from the
        /// host. The cast assumes the host activity is a ClientProfileFragmentTab and sits outside
        /// any try, so any other host throws here.
        /// </summary>
        public override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            spData = Activity.GetSharedPreferences("AppData", FileCreationMode.Private);
            spEditor = spData.Edit();
            connectivityManager = (ConnectivityManager)this.Activity.GetSystemService(Android.Content.Context.ConnectivityService);
            serviceAddress = spData.GetString("ServerconfigUrl", "");
            Android.Support.V4.App.Fragment fragmentByTag = ChildFragmentManager.FindFragmentByTag("Incharge");
            // A null result here is handled in OnCreateView, which asks the host to load its data
            // and then fetches the list again.
            myList = ((ClientProfileFragmentTab)Activity).getClientDetailList();
        }
        /// <summary>
        /// Inflates the layout, finds the six input boxes and their six labels, marks the labels
        /// mandatory and fills the boxes from item 0 of the client list. Everything runs inside one
        /// try: if any step throws, for example on an empty list at myList[0], the exception is
        /// swallowed and the view is returned with whatever was filled by then, or null if
        /// inflation itself failed.
        /// </summary>
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            Android.Views.View view = null;
            try
            {
                // Lets this fragment add its own menu items through OnCreateOptionsMenu.
                HasOptionsMenu = true;
                view = inflater.Inflate(Resource.Layout.ClientProfile_Fragment_Incharge, container, false);

                editTxt_cp_IAD_namAcctInchrge = view.FindViewById<EditText>(Resource.Id.ClientProfile_IAD_namAcctInchrge_Textbox);
                editTxt_cp_IAD_namAcctInchrgeContNo = view.FindViewById<EditText>(Resource.Id.ClientProfile_IAD_namAcctInchrgeContNo_Textbox);
                editTxt_cp_IAD_namPurchInchrge = view.FindViewById<EditText>(Resource.Id.ClientProfile_IAD_namPurchInchrge_Textbox);
                editTxt_cp_IAD_namPurchInchrgeContNo = view.FindViewById<EditText>(Resource.Id.ClientProfile_IAD_namPurchInchrgeContNo_Textbox);
                editTxt_cp_IAD_namHKInchrge = view.FindViewById<EditText>(Resource.Id.ClientProfile_IAD_namHKInchrge_Textbox);
                editTxt_cp_IAD_namHKInchrgeContNo = view.FindViewById<EditText>(Resource.Id.ClientProfile_IAD_namHKInchrgeContNo_Textbox);

                // Each contact-number box accepts at most 20 characters, and the length filter
                // cuts longer typed or pasted text; the name boxes get no filter.
                editTxt_cp_IAD_namAcctInchrgeContNo.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });
                editTxt_cp_IAD_namPurchInchrgeContNo.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });
                editTxt_cp_IAD_namHKInchrgeContNo.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });

                txt_cp_IAD_namAcctInchrge = view.FindViewById<TextView>(Resource.Id.ClientProfile_IAD_namAcctInchrge_text);
                txt_cp_IAD_namAcctInchrgeContNo = view.FindViewById<TextView>(Resource.Id.ClientProfile_IAD_namAcctInchrgeContNo_text);
                txt_cp_IAD_namPurchInchrge = view.FindViewById<TextView>(Resource.Id.ClientProfile_IAD_namPurchInchrge_text);
                txt_cp_IAD_namPurchInchrgeContNo = view.FindViewById<TextView>(Resource.Id.ClientProfile_IAD_namPurchInchrgeContNo_text);
                txt_cp_IAD_namHKInchrge = view.FindViewById<TextView>(Resource.Id.ClientProfile_IAD_namHKInchrge_text);
                txt_cp_IAD_namHKInchrgeContNo = view.FindViewById<TextView>(Resource.Id.ClientProfile_IAD_namHKInchrgeContNo_text);
                // Must run after the six label views are found, because the asterisk is appended
                // to the label text as it reads at this moment.
                setMandatoryFileds();

                editTxt_cp_IAD_namAcctInchrgeContNo.Enabled = true;


                // When the host tab has no list yet, the data is loaded through the ClientProfileFragmentTab host
                // and then fetched again from it.
                if (myList == null)
                {

                    ((ClientProfileFragmentTab)Activity).getLoadListdata();
                    myList = ((ClientProfileFragmentTab)Activity).getClientDetailList();
                }

                // Only index 0 is shown; any other items in the list are ignored by this fragment.
                editTxt_cp_IAD_namAcctInchrge.Text = myList[0].CP_AccountsInCharge;
                editTxt_cp_IAD_namAcctInchrgeContNo.Text = myList[0].CP_AccountContantNo;
                editTxt_cp_IAD_namPurchInchrge.Text = myList[0].CP_PurchaseInCharge;
                editTxt_cp_IAD_namPurchInchrgeContNo.Text = myList[0].CP_PurchaseContantNo;
                editTxt_cp_IAD_namHKInchrge.Text = myList[0].CP_HKInCharge;
                editTxt_cp_IAD_namHKInchrgeContNo.Text = myList[0].CP_HKContantNo;

                return view;
            }
            catch (Exception ex)
            {

            }
            return view;
        }
        /// <summary>
        /// Turns each of the six labels into styled text ending in an asterisk. It reads the
        /// current label text each time, so running it again on the same labels would add a second
        /// asterisk; it is called once per freshly inflated view.
        /// </summary>
        private void setMandatoryFileds()
        {
            try
            {
                string compStr = string.Empty;

                 txt_cp_IAD_namAcctInchrge.TextFormatted = SetMandatory(txt_cp_IAD_namAcctInchrge);
                txt_cp_IAD_namAcctInchrgeContNo.TextFormatted = SetMandatory(txt_cp_IAD_namAcctInchrgeContNo);
                txt_cp_IAD_namPurchInchrge.TextFormatted = SetMandatory(txt_cp_IAD_namPurchInchrge);
                txt_cp_IAD_namPurchInchrgeContNo.TextFormatted = SetMandatory(txt_cp_IAD_namPurchInchrgeContNo);
                txt_cp_IAD_namHKInchrge.TextFormatted = SetMandatory(txt_cp_IAD_namHKInchrge);
                txt_cp_IAD_namHKInchrgeContNo.TextFormatted = SetMandatory(txt_cp_IAD_namHKInchrgeContNo);
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Reads the label's plain text, wraps it with setString and parses the result with
        /// Html.FromHtml. If reading or wrapping throws, compStr is still empty and an empty styled
        /// text is returned, which blanks the label.
        /// </summary>
        private Java.Lang.ICharSequence SetMandatory(TextView textview)
        {
            string compStr = string.Empty;

            try
            {
                compStr = setString(textview.Text.ToString());
                return Html.FromHtml(compStr);
            }
            catch (Exception ex)
            {

            }
            return Html.FromHtml(compStr);
        }
        /// <summary>
        /// Builds the markup: the label in one font colour, a space, then an asterisk in a second
        /// colour. For a label reading Contact the result is &lt;font
        /// color=#7B7A68&gt;Contact&lt;/font&gt; &lt;font color=#FF0000&gt;*&lt;/font&gt;.
        /// </summary>
        private string setString(string getText)
        {
            try
            {
                return "<font color=#7B7A68>" + getText + "</font> " + "<font color=#FF0000>" + "*" + "</font>";
            }
            catch (Exception ex)
            {

            }
            return "";
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
        }
       

        /// <summary>
        /// Builds a new one-item list from the current box texts without touching the host's shared
        /// list, and unlike saveListData it does not trim. Add runs last, so if reading a box
        /// throws, the returned list is empty.
        /// </summary>
        public List<ClientDetailModel> init()
        {
            List<ClientDetailModel> myList = new List<ClientDetailModel>();
            ClientDetailModel model = new ClientDetailModel();
            try
            {
                model.CP_AccountsInCharge = editTxt_cp_IAD_namAcctInchrge.Text ?? "";
                model.CP_AccountContantNo = editTxt_cp_IAD_namAcctInchrgeContNo.Text ?? "";
                model.CP_PurchaseInCharge = editTxt_cp_IAD_namPurchInchrge.Text ?? "";
                model.CP_PurchaseContantNo = editTxt_cp_IAD_namPurchInchrgeContNo.Text ?? "";
                model.CP_HKInCharge = editTxt_cp_IAD_namHKInchrge.Text ?? "";
                model.CP_HKContantNo = editTxt_cp_IAD_namHKInchrgeContNo.Text ?? "";


                myList.Add(model);
                return myList;
            }
            catch (Exception ex)
            {

            }
            return myList;
        }

        /// <summary>
        /// Clears whatever items the menu already holds before inflating UserProfile_Menu, so only
        /// that resource's items remain after this call.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            try
            {
                menu.Clear();
                inflater.Inflate(Resource.Menu.UserProfile_Menu, menu);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Handles the back and Save items and returns true for every item, including ids not
        /// listed, so every selection is reported as handled.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {

                // What going back means is left to the host's BackPressEventFire.
                case Resource.Id.ClientProfile_back:
                    try
                    {
                        ((ClientProfileFragmentTab)Activity).BackPressEventFire();
                    }
                    catch (Exception ex)
                    {
                    }
                    break;

                // Validation returns true when it has shown the missing-fields alert, so the save
                // goes ahead only when it returns false.
                case Resource.Id.App_Save:
                    try
                    {
                        if (!Validation())
                        {
                            // Order matters: the task reads item 0 of the host's list in the
                            // background, so the edited values must be copied there first or the
                            // previous values would be sent.
                            saveListData();
                                new OnLineSAVEData(this).Execute();
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Checks that each of the six boxes holds something other than white space and gathers one
        /// line per empty box. Returns true only when at least one line was gathered and the alert
        /// was shown; otherwise it returns false, also when a check throws. For example, a blank
        /// purchase name and a purchase contact number of only spaces give two lines: the purchase
        /// label, then the purchase label followed by the contact number label.
        /// </summary>
        public bool Validation()
        {
            string returnStr = string.Empty;
            try
            {
                // While the previous alert stays open no checks run, so repeated taps do not stack
                // alerts.
                if (!(Dialog != null && Dialog.IsShowing))
                {
                    if (editTxt_cp_IAD_namAcctInchrge.Text.Trim() == string.Empty)
                    {
                        returnStr += GetString(Resource.String.AcctncyIncharge) + "\n";
                    }
                    if (editTxt_cp_IAD_namAcctInchrgeContNo.Text.Trim() == string.Empty)
                    {
                        returnStr += GetString(Resource.String.AcctncyIncharge) + " " + GetString(Resource.String.ContactNumber) + "\n";
                    }
                    if (editTxt_cp_IAD_namPurchInchrge.Text.Trim() == string.Empty)
                    {
                        returnStr += GetString(Resource.String.PurchIncharge) + "\n";
                    }
                    if (editTxt_cp_IAD_namPurchInchrgeContNo.Text.Trim() == string.Empty)
                    {
                        returnStr += GetString(Resource.String.PurchIncharge) + " " + GetString(Resource.String.ContactNumber) + "\n";
                    }
                    if (editTxt_cp_IAD_namHKInchrge.Text.Trim() == string.Empty)
                    {
                        returnStr += GetString(Resource.String.HouseKeepingIncharge) + "\n";
                    }
                    if (editTxt_cp_IAD_namHKInchrgeContNo.Text.Trim() == string.Empty)
                    {
                        returnStr += GetString(Resource.String.HouseKeepingIncharge) + " " + GetString(Resource.String.ContactNumber) + "\n";
                    }
                    if (!String.IsNullOrEmpty(returnStr))
                    {

                        AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                        alert.SetTitle(GetString(Resource.String.AlertTitle));
                        // Each gathered line already ends with a newline, so the missing fields
                        // follow the lead sentence one per line.
                        alert.SetMessage("Please select/enter the following mandatory field(s):" + System.Environment.NewLine + returnStr);
                        alert.SetPositiveButton(GetString(Resource.String.Alert_Ok), (senderAlert, args) =>
                        {
                            alert.Dispose();
                        });
                        // Stored in Dialog so the guard above can see whether it is still showing.
                        Dialog = alert.Create();
                        Dialog.Show();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Shows a one-button alert with the given title. When serviceErr is true the passed
        /// message is replaced, so the alert reads Unknown Exception whatever text the service
        /// returned.
        /// </summary>
        private void UnknownExceptionAlertSave(string Message, string Title, bool serviceErr)
        {
            try
            {
                if (serviceErr == true)
                {
                    Message = "Unknown Exception";
                }
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this.Activity);
                builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                builder.SetTitle(Title);
                builder.SetMessage(Message);
                builder.SetPositiveButton(GetString(Resource.String.Alert_Ok), (senderAlert, args) =>
                {
                    builder.Dispose();
                });
                builder.Create().Show();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Starts the save task directly, with no Validation and no saveListData, so it sends
        /// whatever item 0 of the host's list holds at that moment.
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
        /// Parses a date-time string with the fixed pattern MM/dd/yyyy hh:mm aa in the US locale;
        /// the DateTimeFormat argument is overwritten before use. Returns null when parsing throws.
        /// When parsing, the pattern accepts the single-digit month, day and hour produced by
        /// UpdateDisplay_Date and UpdateDisplay_Time.
        /// </summary>
        private Java.Util.Date Convert24hrStringTo12hrFormatDate(ClientProfile_Fragment_Incharge act, string DateTimeVal, string DateTimeFormat = "")
        {

            try
            {
                DateTimeFormat = "MM/dd/yyyy hh:mm aa";
                Java.Text.DateFormat dtOriginalFormat = new Java.Text.SimpleDateFormat(DateTimeFormat, Java.Util.Locale.Us);
                return dtOriginalFormat.Parse(DateTimeVal);
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Formats today's date from a new calendar: an empty argument gives day/month/year, any
        /// other string gives month/day/year. The Java month field counts from zero, hence the +1,
        /// and nothing is padded, so day 9 of the third month gives 3/9/ followed by the year in
        /// the second form.
        /// </summary>
        private string UpdateDisplay_Date(string str)
        {
            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);
                if (str == "")
                {
                    return new StringBuilder().Append(cal.Get(Java.Util.CalendarField.DayOfMonth)).Append("/").Append(cal.Get(Java.Util.CalendarField.Month) + 1).Append("/").Append(cal.Get(Java.Util.CalendarField.Year)).ToString();
                }
                else
                {
                    return new StringBuilder().Append(cal.Get(Java.Util.CalendarField.Month) + 1).Append("/").Append(cal.Get(Java.Util.CalendarField.DayOfMonth)).Append("/").Append(cal.Get(Java.Util.CalendarField.Year)).ToString();
                }
            }
            catch (Exception ex)
            {
            }
            return "";
        }
        /// <summary>
        /// Returns the current year as text, or an empty string if the calendar call throws.
        /// </summary>
        private string get_year()
        {
            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);
                return new StringBuilder().Append(cal.Get(Java.Util.CalendarField.Year)).ToString();
            }
            catch (Exception ex)
            {
            }
            return "";

        }

        /// <summary>
        /// Returns the current month number from 1 to 12 as text; the +1 converts the zero-based
        /// Java month.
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
        /// Formats the current time as hour, two-digit minute and AM or PM; the argument is not
        /// read. Hours above 12 drop by 12 and get PM, 12 stays 12 with PM, all others keep their
        /// value with AM. For example 14:07 gives 2:07 PM and 9:05 gives 9:05 AM.
        /// </summary>
        private string UpdateDisplay_Time(string Controlnameforampm)
        {
            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);
                hour = cal.Get(Java.Util.CalendarField.HourOfDay);
                minute = cal.Get(Java.Util.CalendarField.Minute);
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
            catch (Exception ex)
            {
            }
            return "";
        }

        /// <summary>
        /// Copies the trimmed text of the six boxes into item 0 of the list returned by the host's
        /// SaveClientDetailList, which the save task reads afterwards. The host method is called
        /// again for each field and each write goes to index 0 of what it returns; if a step
        /// throws, the remaining fields keep their earlier values.
        /// </summary>
        public void saveListData()
        {
            try
            {
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_AccountsInCharge = editTxt_cp_IAD_namAcctInchrge.Text.Trim() ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_AccountContantNo = editTxt_cp_IAD_namAcctInchrgeContNo.Text.Trim() ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_PurchaseInCharge = editTxt_cp_IAD_namPurchInchrge.Text.Trim() ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_PurchaseContantNo = editTxt_cp_IAD_namPurchInchrgeContNo.Text.Trim() ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_HKInCharge = editTxt_cp_IAD_namHKInchrge.Text.Trim() ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_HKContantNo = editTxt_cp_IAD_namHKInchrgeContNo.Text.Trim() ?? "";

            }
            catch (Exception ex)
            {
            }

        }


        /// <summary>
        /// Sends the whole client item to the server off the UI thread. OnPreExecute shows a
        /// progress dialog, RunInBackground builds the request and records either a service error
        /// or an exception message, and OnPostExecute picks the alert from those fields and
        /// dismisses the dialog. The fragment is kept in _Activity, whose Activity must be a
        /// ClientProfileFragmentTab.
        /// </summary>
        public class OnLineSAVEData : AsyncTask<Java.Lang.Void, Java.Lang.Void, Java.Lang.Void>
        {
            private ProgressDialog _progressDialog;
            private ClientProfile_Fragment_Incharge _Activity;
            /// <summary>
            /// Set when the reply carries the error marker; read and reset in OnPostExecute.
            /// </summary>
            private bool serviceReturnError;
            /// <summary>
            /// Holds the exception message from RunInBackground; any non-empty value sends
            /// OnPostExecute to the generic alert branch.
            /// </summary>
            string commonError = string.Empty;
            string serviceError = string.Empty;
            string insertionString = string.Empty;
            /// <summary>
            /// Raw service reply; an empty reply is what OnPostExecute treats as success.
            /// </summary>
            string ResultString = string.Empty;

            CallLogModel PrModel = new CallLogModel();
            string callNo = string.Empty;
            public OnLineSAVEData(ClientProfile_Fragment_Incharge Activty)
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
            /// the back button but not by touching outside it, and cancelling it goes to
            /// ServerOnLineSAVECancelListener.
            /// </summary>
            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                try
                {
                    _progressDialog = new ProgressDialog(_Activity.Activity, Resource.Style.ProgressDialogCustom);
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
            /// Runs on a worker thread. It builds a modification timestamp from the current date
            /// and time, pairs each name in insertionName with the value at the same position in
            /// insertionObjects, and sends both arrays to the SaveCLientProfile operation. Adding,
            /// removing or moving an entry in one array needs the same change in the other.
            /// </summary>
            protected override Java.Lang.Void RunInBackground(params Java.Lang.Void[] @params)
            {
                try
                {
                    string insertionString = string.Empty;
                    string[] insertionName = new string[]{"CP_ID","CP_ClientID","CP_CLientOldID","CP_OrganisationName","CP_CCY_ID","CP_Address1","CP_Address2","CP_Address3","CP_CTY_City","CP_Pincode",
                "CP_State","CP_Country","CP_Email1","CP_Email2","CP_Website","CP_Phone1","CP_Phone2","CP_Phone3","CP_Fax","CP_WCAddress1","CP_WCAddress2",
                "CP_WCAddress3","CP_CTY_WCCity","CP_WCPincode","CP_WCState","CP_WCCountry","CP_WCPhone1","CP_WCPhone2","CP_AuthorizedName","CP_Designation","CP_BedsInstalled",
                "CP_AccountsInCharge","CP_AccountContantNo","CP_PurchaseInCharge","CP_PurchaseContantNo","CP_HKInCharge","CP_HKContantNo","CP_Longitude","CP_Latitude",
                "CP_WSAccountsInCharge","CP_WSAccountContantNo","CP_WSPurchaseInCharge","CP_WSPurchaseContantNo","CP_WSHKInCharge","CP_WSHKContantNo","CP_ModifiedOn","CP_ModifiedBy","CP_City", "CP_WCCity"};

                    object[] insertionObjects;
                    // The non-empty argument selects month/day/year, matching the MM/dd/yyyy part
                    // of the parse pattern, and the time part supplies the hh:mm aa part.
                    string dateTime = _Activity.UpdateDisplay_Date("Param") + " " + _Activity.UpdateDisplay_Time("");
                    var modifiedDate = _Activity.Convert24hrStringTo12hrFormatDate(_Activity, dateTime);
                    // This reformats the parsed moment as "yyyy-MM-dd HH:mm". The hours use the
                    // 24-hour field, so 14:05 is written as 14:05.
                    var modifiedOn = new Java.Text.SimpleDateFormat("yyyy-MM-dd HH:mm", Java.Util.Locale.English).Format(modifiedDate);

                    // CP_ModifiedOn receives the formatted timestamp modifiedOn, and CP_ModifiedBy
                    // receives the stored "US_Name" preference. Every other entry is read from the
                    // first item of the tab's shared client list.
                    insertionObjects = new object[]{
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_ID,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_ClientID,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CLientOldID,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_OrganisationName,
                     ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CCY_ID,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address1,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address2,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address3,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CTY_City,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Pincode,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_State,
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
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSAccountsInCharge,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSAccountContantNo,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSPurchaseInCharge,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSPurchaseContantNo,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSHKInCharge,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSHKContantNo,
                    modifiedOn,
                    _Activity.spData.GetString("US_Name", ""),
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_City,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCCity
                 };
                    // The reply is read by the marker check below, so a null reply would throw
                    // inside this try and be recorded in commonError.
                    ResultString = _Activity.wcfService.GetStringDeserializedParms(_Activity.serviceAddress, "SaveCLientProfile", insertionName, insertionObjects);

                    // A reply containing the marker anywhere counts as a service error; the marker
                    // is removed and the rest kept in serviceError.
                    if (ResultString.Contains("ErrorMsg"))
                    {
                        // serviceReturnError decides which alert is shown, even when nothing
                        // follows the marker.
                        serviceError = ResultString.Replace("ErrorMsg", "");
                        serviceReturnError = true;
                        return null;
                    }

                }
                catch (Exception ex)
                {
                    // Kept so OnPostExecute can tell a failure from success; a null message
                    // becomes an empty string.
                    commonError = ex.Message ?? "";
                }
                return null;
            }

            /// <summary>
            /// Runs on the UI thread after RunInBackground. Branches in order: an exception message
            /// shows the generic alert; otherwise a service error shows the Unknown Exception
            /// alert; otherwise an empty reply shows the success alert. A non-empty reply without
            /// the marker shows no alert. The progress dialog is dismissed whichever branch ran,
            /// because that call sits after the try.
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
                            _Activity.UnknownExceptionAlertSave(serviceError, _Activity.GetString(Resource.String.AlertTitle), true);
                            serviceReturnError = false;
                        }
                        else
                        {
                            if (ResultString == "")
                            {

                                Android.App.AlertDialog.Builder builder;

                                builder = new Android.App.AlertDialog.Builder(_Activity.Activity);

                                builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                                builder.SetTitle(_Activity.GetString(Resource.String.AlertTitle));

                                builder.SetMessage(" Records are saved successfully");

                                // Pressing OK both leaves the screen through the host's
                                // BackPressEventFire and disposes the builder.
                                builder.SetPositiveButton(_Activity.GetString(Resource.String.Alert_Ok), (senderAlert, args) =>
                                {
                                    ((ClientProfileFragmentTab)_Activity.Activity).BackPressEventFire();
                                    builder.Dispose();
                                });
                                builder.Create().Show();
                            }
                        }
                    }
                    else
                    {
                        // Reached only when RunInBackground stored an exception message.
                        new AlertMessage(_Activity.Activity, "", "UnKnown Exception", _Activity.GetString(Resource.String.AlertTitle));
                    }

                }
                catch (Exception ex)
                {
                }
                _progressDialog.Dismiss();
            }
        }
        /// <summary>
        /// Links the progress dialog's cancel event to the running save task and to the fragment.
        /// </summary>
        public class ServerOnLineSAVECancelListener : Java.Lang.Object, IDialogInterfaceOnCancelListener
        {
            private ClientProfile_Fragment_Incharge.OnLineSAVEData onLineLoadListData;
            private ClientProfile_Fragment_Incharge _activity;
            public ServerOnLineSAVECancelListener(ClientProfile_Fragment_Incharge.OnLineSAVEData onLineLoadListData, ClientProfile_Fragment_Incharge _activity)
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
            /// Cancels the task, allowing its thread to be interrupted, then finishes the host
            /// activity. After cancellation Android calls OnCancelled rather than OnPostExecute, so
            /// none of the result alerts appear, though the request may already have reached the
            /// server.
            /// </summary>
            public void OnCancel(IDialogInterface dialog)
            {
                try
                {
                    onLineLoadListData.Cancel(true);
                    _activity.Activity.Finish();
                }
                catch (Exception ex)
                {
                }
            }

        }



    }
}
