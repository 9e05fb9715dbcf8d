/*
 * Shows and edits a client's communication details (address lines, pincode, state, country, city,
 * email addresses, website, phones and fax) as one tab inside a ClientProfileFragmentTab host, and
 * sends the whole client record to a web service on save. The host owns the data. This fragment
 * reads the host's client list and city list, fills its fields from element 0, and shows the city
 * spinner without letting the user change it. When Save is tapped, Validation shows one dialog
 * that lists every problem. Only when it returns false does saveListData copy the fields back into
 * the host's list and OnLineSAVEData post that list. The task builds a modified-on timestamp from
 * the date and time helpers, calls the service in the background and shows the outcome on the UI
 * thread. Cancelling its progress dialog stops the task and closes the host activity.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.Net;
using System.Timers;
using AlraRia.Screens.WebService;
using Net = Android.Net;
using SAppCompatV7 = Android.Support.V7;
using SupportV4 = Android.Support.V4;
using NorveTec.BusinessLayer;
using NorveTec;


namespace AlraRia
{
    /// <summary>
    /// Fragment for the communication tab. It depends on its host being a ClientProfileFragmentTab,
    /// because almost every method casts Activity to that type to reach the shared client and city
    /// lists.
    /// </summary>
    [Activity( Exported = false, Label = "Call Log", Theme = "@style/CustomActionBarTheme", WindowSoftInputMode = Android.Views.SoftInput.StateHidden | Android.Views.SoftInput.AdjustPan)]
    public class ClientProfile_Fragment_Comm : SupportV4.App.Fragment
    {
        /// <summary>
        /// Service client that the background save task uses to post the profile. It is created
        /// once per fragment instance.
        /// </summary>
        WebserviceSync wcfService = new WebserviceSync();
        /// <summary>
        /// Private "AppData" preferences. They hold the service URL read in OnCreate and the
        /// "US_Name" value the save task sends as the modifier.
        /// </summary>
        ISharedPreferences spData;
        ISharedPreferencesEditor spEditor;
        ConnectivityManager connectivityManager;
        /// <summary>
        /// Base address of the web service, read from the "ServerconfigUrl" preference. It stays
        /// empty when that key was never stored.
        /// </summary>
        string serviceAddress = string.Empty;
        /// <summary>
        /// Scratch state shared by the date and time helpers. UpdateDisplay_Time overwrites am_Pm,
        /// hour and minute on each call.
        /// </summary>
        string am_Pm = string.Empty;
        int hour, minute, mYear, mMonth, mDay;
        Java.Util.Calendar cal;

        /// <summary>
        /// Client details taken from the host. The form reads and writes only element 0, so the
        /// list must hold at least one entry before the view is built.
        /// </summary>
        List<NorveTec.BusinessLayer.ClientDetailModel> myList = new List<NorveTec.BusinessLayer.ClientDetailModel>();
        /// <summary>
        /// Cities offered by the spinner, in the same order as the adapter items. A spinner
        /// position is therefore also an index into this list.
        /// </summary>
        List<NorveTec.BusinessLayer.ClientDetailModel> LoadCity = new List<NorveTec.BusinessLayer.ClientDetailModel>();
       
        EditText editTxt_cp_addrsLine1, editTxt_cp_addrsLine2, editTxt_cp_addrsLine3, editTxt_cp_addressPincode,
            editTxt_cp_addressState, editTxt_cp_addressCountry,
            editTxt_cp_emailID1, editTxt_cp_emailID2, editTxt_cp_webSite,
            editTxt_cp_org_Phone1, editTxt_cp_org_Phone2, editTxt_cp_org_Phone3, editTxt_cp_org_Fax,
            editTxt_cp_ddressCityOther;
        LinearLayout ll_cp_addressCityOther;
        Spinner spnr_comm_city;
        ArrayAdapter<string> spnr_Comm_adapter;
        TextView txt_cp_commAddress, txt_cp_addressCity, txt_cp_addressPincode, txt_cp_addressState, txt_cp_addressCountry, txt_cp_emailID1
            , txt_cp_org_Phone1, txt_cp_org_Phone2;

        /// <summary>
        /// Last validation error dialog. Validation checks it so that a second tap on Save does not
        /// open another dialog on top of the one still showing.
        /// </summary>
        AlertDialog Dialog = null;

        /// <summary>
        /// Runs before the view exists and only caches references. The host's lists can still be
        /// null at this point, and OnCreateView reloads them in that case.
        /// </summary>
        public override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The editor is kept for writing preferences, and the connectivity manager for network
            // checks. The service address is read once here, so a later change to the preference
            // is not seen until the fragment is created again.
            spData = Activity.GetSharedPreferences("AppData", FileCreationMode.Private);
            spEditor = spData.Edit();
            connectivityManager = (ConnectivityManager)Activity.GetSystemService(Context.ConnectivityService);
            serviceAddress = spData.GetString("ServerconfigUrl", "");
            myList = ((ClientProfileFragmentTab)Activity).getClientDetailList();
            LoadCity = ((ClientProfileFragmentTab)Activity).getCityDetail();
        }



        /// <summary>
        /// Inflates the layout, finds every field, fills the fields from the host's first client
        /// record and selects the stored city. Any exception is swallowed, so the caller gets
        /// whatever view was inflated before the failure, or null if inflation itself failed.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;
            try
            {
                // Asks for OnCreateOptionsMenu to be called, so that this tab adds its Save and
                // Cancel items.
                HasOptionsMenu = true;
                view = inflater.Inflate(Resource.Layout.ClientProfile_Fragment_Comm, container, false);

                ll_cp_addressCityOther = view.FindViewById<LinearLayout>(Resource.Id.ll_cp_addressCityOther);

                editTxt_cp_addrsLine1 = view.FindViewById<EditText>(Resource.Id.editTxt_cp_addrsLine1);  //Address Line 1
                editTxt_cp_addrsLine2 = view.FindViewById<EditText>(Resource.Id.editTxt_cp_addrsLine2);  //Address Line 2
                editTxt_cp_addrsLine3 = view.FindViewById<EditText>(Resource.Id.editTxt_cp_addrsLine3);  //Address Line 3
                editTxt_cp_addressPincode = view.FindViewById<EditText>(Resource.Id.editTxt_cp_addressPincode);  //Pincode
                editTxt_cp_addressState = view.FindViewById<EditText>(Resource.Id.editTxt_cp_addressState);  //State
                editTxt_cp_addressCountry = view.FindViewById<EditText>(Resource.Id.editTxt_cp_addressCountry);  //Country
                editTxt_cp_emailID1 = view.FindViewById<EditText>(Resource.Id.editTxt_cp_emailID1);  //Email ID 1
                editTxt_cp_emailID2 = view.FindViewById<EditText>(Resource.Id.editTxt_cp_emailID2);  //Email ID 2
                editTxt_cp_webSite = view.FindViewById<EditText>(Resource.Id.editTxt_cp_webSite);  //WebSite
                editTxt_cp_org_Phone1 = view.FindViewById<EditText>(Resource.Id.editTxt_cp_org_Phone1);  //Phone Number 1
                editTxt_cp_org_Phone2 = view.FindViewById<EditText>(Resource.Id.editTxt_cp_org_Phone2);  //Phone Number 2
                editTxt_cp_org_Phone3 = view.FindViewById<EditText>(Resource.Id.editTxt_cp_org_Phone3);  //Phone Number 3
                editTxt_cp_org_Fax = view.FindViewById<EditText>(Resource.Id.editTxt_cp_org_Fax);  //Fax
                editTxt_cp_ddressCityOther = view.FindViewById<EditText>(Resource.Id.editTxt_cp_ddressCityOther);
                spnr_comm_city = view.FindViewById<Spinner>(Resource.Id.spnr_comm_city);  //City

                //assign Controls
                txt_cp_commAddress = view.FindViewById<TextView>(Resource.Id.txt_cp_commAddress);
                txt_cp_addressCity = view.FindViewById<TextView>(Resource.Id.txt_cp_addressCity);
                txt_cp_addressPincode = view.FindViewById<TextView>(Resource.Id.txt_cp_addressPincode);
                txt_cp_addressState = view.FindViewById<TextView>(Resource.Id.txt_cp_addressState);
                txt_cp_addressCountry = view.FindViewById<TextView>(Resource.Id.txt_cp_addressCountry);
                txt_cp_emailID1 = view.FindViewById<TextView>(Resource.Id.txt_cp_emailID1);
                txt_cp_org_Phone1 = view.FindViewById<TextView>(Resource.Id.txt_cp_org_Phone1);
                txt_cp_org_Phone2 = view.FindViewById<TextView>(Resource.Id.txt_cp_org_Phone2);


                //Character limit to editControl
                editTxt_cp_org_Phone1.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });
                editTxt_cp_org_Phone2.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });
                editTxt_cp_org_Phone3.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });
                editTxt_cp_org_Fax.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });
                editTxt_cp_addressState.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(25) });
                editTxt_cp_addressCountry.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(25) });


                // When the host has not loaded its data yet, this asks it to load and then reads
                // both lists again. The city list is refreshed only on this path.
                if (myList == null)
                {
                    ((ClientProfileFragmentTab)this.Activity).getLoadListdata();
                    myList = ((ClientProfileFragmentTab)Activity).getClientDetailList();
                    LoadCity = ((ClientProfileFragmentTab)Activity).getCityDetail();
                }

                // City choice is display-only here, both for the spinner and for the free-text
                // "other city" box. The stored city therefore goes back into the record unchanged
                // unless the spinner shows a matching city.
                spnr_comm_city.Enabled = false;
                editTxt_cp_ddressCityOther.Enabled = false;

                // Adds the red asterisk to the mandatory labels. This must run only once per
                // inflated view, because each call appends another star to the label's current
                // text.
                setMandatoryFileds();
                editTxt_cp_addrsLine1.Text = myList[0].CP_Address1;
                editTxt_cp_addrsLine2.Text = myList[0].CP_Address2;
                editTxt_cp_addrsLine3.Text = myList[0].CP_Address3;
                editTxt_cp_addressPincode.Text = myList[0].CP_Pincode;
                editTxt_cp_addressState.Text = myList[0].CP_State;
                editTxt_cp_addressCountry.Text = myList[0].CP_Country;
                editTxt_cp_emailID1.Text = myList[0].CP_Email1;
                editTxt_cp_emailID2.Text = myList[0].CP_Email2;
                editTxt_cp_webSite.Text = myList[0].CP_Website;
                editTxt_cp_org_Phone1.Text = myList[0].CP_Phone1;
                editTxt_cp_org_Phone2.Text = myList[0].CP_Phone2;
                editTxt_cp_org_Phone3.Text = myList[0].CP_Phone3;
                editTxt_cp_org_Fax.Text = myList[0].CP_Fax;
                editTxt_cp_ddressCityOther.Text = myList[0].CP_City;

                // The spinner lists city names in the order of LoadCity, so a spinner position and
                // a LoadCity index always refer to the same city.
                if (LoadCity.Count > 0)
                {
                    spnr_Comm_adapter = new ArrayAdapter<string>(this.Activity.ApplicationContext, Android.Resource.Layout.SimpleSpinnerItem,
                    LoadCity.Select(c => c.CTY_Name).ToList());
                    spnr_Comm_adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    spnr_comm_city.Adapter = spnr_Comm_adapter;

                    // Finds the position of the city whose id equals the stored CP_CP_CTY_City
                    // value, treating a null id as empty. For example, with ids "1", "2" and "3"
                    // and a stored "2", the position is 1. When nothing matches, FirstOrDefault
                    // gives null, IndexOf returns -1 and the spinner keeps its first item.
                    int position = LoadCity.IndexOf(LoadCity.Where
                    (x => (x.CTY_ID ?? "") == myList[0].CP_CTY_City).FirstOrDefault());
                    if (position != -1) { spnr_comm_city.SetSelection(position); }
                }

                // A retained fragment keeps this instance, and the lists it caches, across
                // configuration changes, so OnCreate is not called again for it.
                this.RetainInstance = true;
                return view;
            }
            catch (Exception) { }
            return view;
        }

        //Seting mandatory field.
        private void setMandatoryFileds()
        {
            try
            {
                // Relabels each mandatory field caption in the same way. SetMandatory wraps the
                // caption's current text and adds a red star.
                string stringColored = string.Empty;
                txt_cp_commAddress.TextFormatted = SetMandatory(txt_cp_commAddress);
                txt_cp_addressCity.TextFormatted = SetMandatory(txt_cp_addressCity);
                txt_cp_addressPincode.TextFormatted = SetMandatory(txt_cp_addressPincode);
                txt_cp_addressState.TextFormatted = SetMandatory(txt_cp_addressState);
                txt_cp_addressCountry.TextFormatted = SetMandatory(txt_cp_addressCountry);
                txt_cp_emailID1.TextFormatted = SetMandatory(txt_cp_emailID1);
                txt_cp_org_Phone1.TextFormatted = SetMandatory(txt_cp_org_Phone1);
                txt_cp_org_Phone2.TextFormatted = SetMandatory(txt_cp_org_Phone2);


            }
            catch (Exception) { }
        }

        //setting Star(*) mandatory for the controls, which is/are mandatory
        private Java.Lang.ICharSequence SetMandatory(TextView textview)
        {
            // Turns the label's current text into styled HTML. If reading the text fails, the
            // fallback parses an empty string, which gives an empty label.
            string stringColored = string.Empty;
            try
            {
                stringColored = setString(textview.Text.ToString());
                return Android.Text.Html.FromHtml(stringColored);
            }
            catch (Exception) { }
            return Android.Text.Html.FromHtml(stringColored);
        }

        private string setString(string getText)
        {
            try
            {
                // Builds markup with the caption in gray, a space and a red asterisk. For example,
                // "State" becomes "<font color=#7B7A68>State</font> <font color=#FF0000>*</font>",
                // which Html.FromHtml renders as colored text.
                return "<font color=#7B7A68>" + getText + "</font>" + " " + "<font color=#FF0000>*" + "</font>";
            }
            catch (Exception) { }
            return "";
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
        }

        //Intializing the controls from list
        public List<NorveTec.BusinessLayer.ClientDetailModel> init()
        {
            // This local list hides the field of the same name, so the cached host data is never
            // changed here.
            List<NorveTec.BusinessLayer.ClientDetailModel> myList = new List<NorveTec.BusinessLayer.ClientDetailModel>();
            NorveTec.BusinessLayer.ClientDetailModel model = new NorveTec.BusinessLayer.ClientDetailModel();
            try
            {
                model.CP_Address1 = editTxt_cp_addrsLine1.Text ?? "";
                model.CP_Address2 = editTxt_cp_addrsLine2.Text ?? "";
                model.CP_Address3 = editTxt_cp_addrsLine3.Text ?? "";
                model.CP_Pincode = editTxt_cp_addressPincode.Text ?? "";
                model.CP_State = editTxt_cp_addressState.Text ?? "";
                // The spinner position is used as an index into LoadCity, which depends on the
                // adapter having been built from LoadCity in the same order.
                model.CP_CTY_City = LoadCity[spnr_comm_city.SelectedItemPosition].CTY_ID;
                model.CP_Country = editTxt_cp_addressCountry.Text ?? "";
                model.CP_Email1 = editTxt_cp_emailID1.Text ?? "";
                model.CP_Email2 = editTxt_cp_emailID2.Text ?? "";
                model.CP_Website = editTxt_cp_webSite.Text ?? "";
                model.CP_Phone1 = editTxt_cp_org_Phone1.Text ?? "";
                model.CP_Phone2 = editTxt_cp_org_Phone2.Text ?? "";
                model.CP_Phone3 = editTxt_cp_org_Phone3.Text ?? "";
                model.CP_Fax = editTxt_cp_org_Fax.Text ?? "";


                myList.Add(model);
                return myList;
            }
            catch (Exception) { }
            return myList;
        }

        //Validating all mandatory field's  for entering via gui from the user
        //Return a value true or false
        public bool Validation()
        {
            string Validate = string.Empty;
            try
            {
                // While the previous error dialog is still showing, no checks run and the method
                // falls through to return false.
                if (!(Dialog != null && Dialog.IsShowing))
                {
                    // The non-short-circuit & evaluates all three trims. When every address line
                    // is blank, the general address message is added, and the Address 1 and
                    // Address 2 messages are still added below it.
                    if (editTxt_cp_addrsLine1.Text.Trim() == "" & editTxt_cp_addrsLine2.Text.Trim() == "" & editTxt_cp_addrsLine3.Text.Trim() == "")
                    {
                        Validate += GetString(Resource.String.AddAddress) + "\n";
                    }
                    if (editTxt_cp_addrsLine1.Text.Trim() == string.Empty)
                    {
                        Validate += " Address 1 is required\n";
                    }
                    if (editTxt_cp_addrsLine2.Text.Trim() == string.Empty)
                    {
                        Validate += " Address 2 is required\n";
                    }
                    if (editTxt_cp_addressPincode.Text.Trim() == string.Empty)
                    {
                        Validate += GetString(Resource.String.AddPincode) + "\n";
                    }
                    if (editTxt_cp_addressState.Text.Trim() == string.Empty)
                    {
                        Validate += GetString(Resource.String.AddState) + "\n";
                    }
                    if (editTxt_cp_addressCountry.Text.Trim() == string.Empty)
                    {
                        Validate += GetString(Resource.String.AddCountry) + "\n";
                    }
                    if (editTxt_cp_org_Phone1.Text.Trim() == string.Empty)
                    {
                        Validate += GetString(Resource.String.AddPhone1) + "\n";
                    }
                    if (editTxt_cp_org_Phone2.Text.Trim() == string.Empty)
                    {
                        Validate += GetString(Resource.String.AddPhone2) + "\n";
                    }
                    // Email 1 is required and must match the platform's email pattern. Email 2 and
                    // the website are optional and are checked only when they are not blank.
                    if (editTxt_cp_emailID1.Text.Trim() == string.Empty)
                    {
                        Validate += GetString(Resource.String.AddEmail) + "\n";
                    }
                    else
                    {
                        //Validating mail address format.
                        if (!Android.Util.Patterns.EmailAddress.Matcher(editTxt_cp_emailID1.Text ?? "").Matches())
                        {
                            Validate += "Invalid email id format for Email ID1" + "\n";
                        }
                    }

                    //Validating Mail address of email2 option.
                    if (editTxt_cp_emailID2.Text.Trim() != string.Empty)
                    {
                        if (!Android.Util.Patterns.EmailAddress.Matcher(editTxt_cp_emailID2.Text ?? "").Matches())
                        {
                            Validate += "Invalid email id format for Email ID2" + "\n";
                        }
                    }

                    //validating WebUrl for entered string.
                    if (editTxt_cp_webSite.Text.Trim() != string.Empty)
                    {
                        if (!Android.Util.Patterns.WebUrl.Matcher(editTxt_cp_webSite.Text ?? "").Matches())
                        {
                            Validate += "Invalid web site format" + "\n";
                        }
                    }



                    // An empty message means every rule passed. Any text means at least one rule
                    // failed, and the list is shown under a fixed heading.
                    if (!string.IsNullOrEmpty(Validate))
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
                        alert.SetTitle(GetString(Resource.String.AlertError));
                        alert.SetMessage("Please select/enter the following mandatory field(s):\n" + Validate);
                        // The OK handler only disposes the builder wrapper. The dialog stays
                        // referenced in Dialog, and IsShowing becomes false once it closes.
                        alert.SetPositiveButton(GetString(Resource.String.ButtonOk), (s, args) =>
                        {
                            alert.Dispose();
                        });
                        Dialog = alert.Create();
                        Dialog.Show();
                        return true;
                    }
                }
            }
            catch (Exception) { }
            return false;
        }

        //Menu creating and assigning functions is here
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Clearing first replaces any items already in the menu, so this tab shows only its
            // Save and Cancel items.
            base.OnCreateOptionsMenu(menu, inflater);
            try
            {
                menu.Clear();
                inflater.Inflate(Resource.Menu.EditSaveCancel_Menu, menu);
            }
            catch (Exception) { }
        }

        //Items entered and nothing happend issue was resolved here. only onBack pressed we need to return
        //instead of super call for the below override method else it called for multiple time (printed twice) 
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Cancel hands control to the host's back-press logic. Any edits left in the
                // fields are not copied into the shared list on this path.
                case Resource.Id.add_cancel:
                    try
                    {
                        ((ClientProfileFragmentTab)Activity).BackPressEventFire();
                    }
                    catch (Exception)
                    { }
                    break;

                // Save runs validation first. Only when there are no errors are the fields copied
                // into the host's list, and this must happen before the task starts because the
                // task reads that list.
                case Resource.Id.add_save:
                    try
                    {
                        if (!Validation())
                        {
                            saveListData();
                            new OnLineSAVEData(this).Execute();
                        }


                    }
                    catch (Exception)
                    { }
                    break;
                default:
                    break;
            }
            return true;
        }

        //Common alert method for Showing all type of exceptions with ok button
        private void UnknownExceptionAlertSave(string Message, string Title, Boolean serviceErr)
        {
            try
            {
                if (serviceErr)
                {
                    Message = "Unknown Exception";
                }
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this.Activity);
                alert.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon).
                    SetTitle(Title).
                    SetMessage(Message).
                    SetPositiveButton(GetString(Resource.String.ButtonOk),
                    (s, arg) =>
                    {
                        alert.Dispose();

                    });
                alert.Create().Show();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Starts the save task directly, with no validation and no copying of the fields. It sends
        /// whatever the host's list holds at that moment.
        /// </summary>
        public void callSaveAsyntack()
        {
            try
            {
                new OnLineSAVEData(this).Execute();
            }
            catch (Exception) { }
        }


        //Using this method to store the entered input to model on top of it else its input is lost
        //on tab switching
        //storing all fields to the model on top
        public void saveListData()
        {
            try
            {
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Address1 = editTxt_cp_addrsLine1.Text ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Address2 = editTxt_cp_addrsLine2.Text ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Address3 = editTxt_cp_addrsLine3.Text ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Pincode = editTxt_cp_addressPincode.Text ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_State = editTxt_cp_addressState.Text ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Country = editTxt_cp_addressCountry.Text ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Email1 = editTxt_cp_emailID1.Text ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Email2 = editTxt_cp_emailID2.Text ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Website = editTxt_cp_webSite.Text ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Phone1 = editTxt_cp_org_Phone1.Text ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Phone2 = editTxt_cp_org_Phone2.Text ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Phone3 = editTxt_cp_org_Phone3.Text ?? "";
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_Fax = editTxt_cp_org_Fax.Text ?? "";
                // The spinner is display-only, so a stored city id that matches no loaded city is
                // kept rather than replaced by the first city the spinner shows.
                if (LoadCity.Any(x => (x.CTY_ID ?? "") == myList[0].CP_CTY_City))
                    ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_CTY_City = LoadCity[spnr_comm_city.SelectedItemPosition].CTY_ID;
                ((ClientProfileFragmentTab)Activity).SaveClientDetailList()[0].CP_City = editTxt_cp_ddressCityOther.Text ?? "";
            }
            catch (Exception) { }
        }

        //to Display the date formatted string from java DateTime element to Java Date Element exmple model.Date is in string have a value but not in
        //java.uitl.Date format which is required for save service
        private Java.Util.Date Convert24hrStringTo12hrFormatDate(ClientProfile_Fragment_Comm act, string DateTimeVal, string DateTimeFormat = "")
        {

            try
            {
                DateTimeFormat = "MM/dd/yyyy hh:mm aa";
                Java.Text.DateFormat df = new Java.Text.SimpleDateFormat(DateTimeFormat, Java.Util.Locale.Us);
                return df.Parse(DateTimeVal);

            }
            catch (Exception)
            {
            }
            return null;
        }

        //Updating the display of date which we request (asynchrounously) logic behined this is not normal.
        private string UpdateDisplay_Date(string str)
        {

            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);


                if (str == "")
                {
                    return new StringBuilder().Append(
                   cal.Get(Java.Util.CalendarField.DayOfMonth)).Append("/").
                   Append(cal.Get(Java.Util.CalendarField.Month) + 1).Append("/").
                   Append(cal.Get(Java.Util.CalendarField.Year)).ToString();
                }
                else
                {
                    return new StringBuilder().
                                        Append(cal.Get(Java.Util.CalendarField.Month) + 1).Append("/").
                                        Append(cal.Get(Java.Util.CalendarField.DayOfMonth)).Append("/").
                                        Append(cal.Get(Java.Util.CalendarField.Year)).ToString();
                }
            }
            catch (Exception) { }
            return "";
        }


        //Set current system year 
        private string get_year()
        {
            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);
                return new StringBuilder().Append(
                                    cal.Get(Java.Util.CalendarField.Year)).ToString();
            }
            catch (Exception) { }
            return "";
        }

        //Set Current system month
        private string get_month()
        {
            try
            {
                cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Us);
                return new StringBuilder().
                                    Append(cal.Get(Java.Util.CalendarField.Month) + 1).ToString();
            }
            catch (Exception) { }
            return "";
        }

        //Display the time stamp for the current device (regional settings seems not affected.) which default it takes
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
            catch (Exception) { }
            return "";
        }

        //service call AsyncTask..... until task completed our progress bar which we assigned (Non cancelable) will be in visable mode
        //which makes programmer aware that save operation still running...once it completed alert message will be displayed.
        public class OnLineSAVEData : AsyncTask<Java.Lang.Void, Java.Lang.Void, Java.Lang.Void>
        {
            private ProgressDialog _progressDialog;
            private ClientProfile_Fragment_Comm _Activity;
            /// <summary>
            /// Set when the service reply carries the "ErrorMsg" marker. OnPostExecute reads it and
            /// clears it.
            /// </summary>
            private bool serviceReturnError;
            /// <summary>
            /// Message of an exception thrown during the background work. An empty value means no
            /// exception was recorded.
            /// </summary>
            private string commonError = string.Empty;
            private string serviceError = string.Empty;
            private string insertionString = string.Empty;
            /// <summary>
            /// Raw service reply. An empty reply is treated as success, and a reply containing
            /// "ErrorMsg" as a service error.
            /// </summary>
            private string ResultString = string.Empty;
            /// <summary>
            /// PrModel, callNo and insertionString are not read by the save flow.
            /// </summary>
            private NorveTec.BusinessLayer.CallLogModel PrModel = new NorveTec.BusinessLayer.CallLogModel();
            private string callNo = string.Empty;
            /// <summary>
            /// Keeps the fragment rather than its activity. Each later step reaches the host
            /// through _Activity.Activity.
            /// </summary>
            public OnLineSAVEData(ClientProfile_Fragment_Comm Activty)
            {
                try
                {
                    this._Activity = Activty;
                }
                catch (Exception)
                { }
            }

            /// <summary>
            /// The progress dialog can be cancelled with the back key but not by touching outside
            /// it. Cancelling runs ServerOnLineSAVECancelListener.
            /// </summary>
            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                try
                {
                    this._progressDialog = new ProgressDialog(this._Activity.Activity);
                    this._progressDialog.SetCancelable(true);
                    this._progressDialog.SetCanceledOnTouchOutside(false);
                    this._progressDialog.SetOnCancelListener(new ServerOnLineSAVECancelListener(this, _Activity));
                    this._progressDialog.Show();
                }
                catch (Exception)
                { }
            }

            /// <summary>
            /// Builds the parameter names and their values, stamps the modification time, and calls
            /// "SaveCLientProfile". It always returns null, because outcomes travel through the
            /// instance fields.
            /// </summary>
            protected override Java.Lang.Void RunInBackground(params Java.Lang.Void[] @params)
            {
                try
                {
                    string insertionString = string.Empty;
                    // Names and values are sent in matching positions. objval must list the same
                    // columns in the same order, so adding a column means inserting it at the same
                    // index in both arrays.
                    string[] parms = new string[] {"CP_ID","CP_ClientID","CP_CLientOldID","CP_OrganisationName","CP_CCY_ID","CP_Address1"
                    ,"CP_Address2","CP_Address3","CP_CTY_City","CP_Pincode","CP_State","CP_Country","CP_Email1","CP_Email2","CP_Website","CP_Phone1","CP_Phone2",
                    "CP_Phone3","CP_Fax","CP_WCAddress1","CP_WCAddress2","CP_WCAddress3","CP_CTY_WCCity","CP_WCPincode","CP_WCState","CP_WCCountry",
                    "CP_WCPhone1","CP_WCPhone2","CP_AuthorizedName","CP_Designation","CP_BedsInstalled","CP_AccountsInCharge","CP_AccountContantNo","CP_PurchaseInCharge"
                    ,"CP_PurchaseContantNo","CP_HKInCharge","CP_HKContantNo","CP_Longitude","CP_Latitude","CP_WSAccountsInCharge","CP_WSAccountContantNo","CP_WSPurchaseInCharge","CP_WSPurchaseContantNo","CP_WSHKInCharge","CP_WSHKContantNo","CP_ModifiedOn","CP_ModifiedBy","CP_City","CP_WCCity"
                    };
                    object[] objval;


                    // Composes "month/day/year h:mm AM|PM" from the helpers. For example, at 14:05
                    // the time part is "2:05 PM".
                    string dateTime = _Activity.UpdateDisplay_Date("Param")
                     + " " + _Activity.UpdateDisplay_Time("");


                    //if you need to convert string to date time variable formatted use this method
                    Java.Util.Date ttodaydate = _Activity.Convert24hrStringTo12hrFormatDate(_Activity, dateTime);

                    //this is stored to datetime table column on proc.
                    string sdatetimeformatted = new Java.Text.SimpleDateFormat("yyyy-MM-dd HH:mm", Java.Util.Locale.English).Format(ttodaydate);

                    // Every value is read from element 0 of the host's list, after saveListData
                    // has copied the fields into it. Modified-on takes the formatted timestamp,
                    // and modified-by takes the stored "US_Name" preference, or an empty string
                    // when it is missing.
                    objval = new object[] {((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_ID
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_ClientID
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CLientOldID
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_OrganisationName
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CCY_ID
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address1
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address2
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address3
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CTY_City
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Pincode
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_State
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Country
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Email1
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Email2
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Website
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Phone1
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Phone2
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Phone3
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Fax
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCAddress1
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCAddress2
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCAddress3
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CTY_WCCity
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCPincode
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCState
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCCountry
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCPhone1
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCPhone2
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_AuthorizedName
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Designation
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_BedsInstalled
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_AccountsInCharge
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_AccountContantNo
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_PurchaseInCharge
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_PurchaseContantNo
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_HKInCharge
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_HKContantNo
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Longitude
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Latitude
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSAccountsInCharge
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSAccountContantNo
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSPurchaseInCharge
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSPurchaseContantNo
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSHKInCharge
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSHKContantNo
              ,sdatetimeformatted
              ,_Activity.spData.GetString("US_Name", "")
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_City
              ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCCity};


                    ResultString = _Activity.wcfService.GetStringDeserializedParms(_Activity.serviceAddress, "SaveCLientProfile", parms, objval);

                    // Any reply containing "ErrorMsg" is a service error. The marker is removed,
                    // so a reply "ErrorMsgX" leaves "X" as serviceError.
                    if (ResultString.Contains("ErrorMsg"))
                    {
                        serviceError = ResultString.Replace("ErrorMsg", "");
                        serviceReturnError = true;
                        return null;
                    }
                }
                catch (Exception e)
                {
                    // Any failure in building the request or calling the service lands here, and
                    // the method then returns normally.
                    commonError = e.Message ?? "";
                }
                return null;

            }

            /// <summary>
            /// Runs on the UI thread. An exception message shows a generic alert, and a service
            /// error shows the "Unknown Exception" alert. An empty reply shows a success dialog
            /// whose OK button triggers the host's back-press logic, and any other reply shows no
            /// dialog. The progress dialog is dismissed in every case.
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
                            _Activity.UnknownExceptionAlertSave(serviceError, _Activity.GetString(Resource.String.AlertError), true);
                            // The flag is reset after it has been reported, so the same instance
                            // would not report the error again.
                            serviceReturnError = false;
                        }
                        else
                        {
                            if (ResultString == "")
                            {
                                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(_Activity.Activity);
                                alert.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon).
                                    SetTitle(_Activity.GetString(Resource.String.AlertError)).
                                    SetMessage(" Records are saved successfully").
                                    SetPositiveButton(_Activity.GetString(Resource.String.ButtonOk),
                                    (s, arg) =>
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
                        // The exception text kept in commonError is not shown; the alert always
                        // says "UnKnown Exception".
                        new AlertMessage(_Activity.Activity, "", "UnKnown Exception", _Activity.GetString(Resource.String.AlertError));
                    }

                }
                catch (Exception) { }
                // This sits outside the try, so the progress dialog is dismissed even when
                // building an alert threw.
                _progressDialog.Dismiss();
            }
        }


        //Attaching cancel listener to the exception that we get via service progress.Show() method
        //shows the cancelable(false) cancel progressbar.
        public class ServerOnLineSAVECancelListener : Java.Lang.Object,
             global::Android.Content.IDialogInterfaceOnCancelListener
        {
            private ClientProfile_Fragment_Comm.OnLineSAVEData onLineLoadListData;
            private ClientProfile_Fragment_Comm _activity;

            public ServerOnLineSAVECancelListener(ClientProfile_Fragment_Comm.OnLineSAVEData onLineLoadListData,
                ClientProfile_Fragment_Comm _activity)
            {
                try
                {
                    this.onLineLoadListData = onLineLoadListData;
                    this._activity = _activity;
                }
                catch (Exception)
                { }
            }

            /// <summary>
            /// Cancelling the progress dialog with the back key asks the task to stop, interrupting
            /// the background call, and finishes the host activity. A cancelled task runs its
            /// cancel callback instead of OnPostExecute, so no result dialog appears.
            /// </summary>
            public void OnCancel(Android.Content.IDialogInterface dialog)
            {
                try
                {
                    this.onLineLoadListData.Cancel(true);
                    this._activity.Activity.Finish();
                }
                catch (Exception)
                { }
            }
        }
    }
}
