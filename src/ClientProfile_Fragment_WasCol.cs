/*
 * Shows and edits a client's waste-collection address and contact people inside a host activity
 * that must be a ClientProfileFragmentTab, then sends the whole client record to a web service.
 * OnCreate and OnCreateView read the client list and the city list from the host, fill the fields
 * from the first client and bind the city spinner, where a city with ID "2" reveals a free-text
 * city row. On the save menu item, Validation collects missing mandatory fields into one dialog.
 * If none are missing, saveListData copies the trimmed values into the host's first saved model
 * and OnLineSAVEData posts every model field plus a modified timestamp and user name. The date and
 * time helpers build that timestamp from the current time, sharing the cal, hour, minute and am_Pm
 * fields. Most methods catch every exception and fall back to a default such as an empty string,
 * null or false.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Text;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlraRia;
using AlraRia.Screens.WebService;
using NorveTec.BusinessLayer;

namespace AlraRia
{
    [Activity(Label = "Call Log", Theme = "@style/CustomActionBarTheme", Exported = false, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    public class ClientProfile_Fragment_WasCol : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Preferences file "AppData". It supplies the server URL here and, at save time, the
        /// "US_Name" value sent as CP_ModifiedBy.
        /// </summary>
        private ISharedPreferences spData;
        private ISharedPreferencesEditor spEditor;
        private Android.Net.ConnectivityManager connectivityManager;
        /// <summary>
        /// Web-service client used by OnLineSAVEData. serviceAddress is the URL it posts to, read
        /// from the "ServerconfigUrl" preference in OnCreate, and it is empty when that preference
        /// is unset.
        /// </summary>
        private WebserviceSync wcfService = new WebserviceSync();
        private string serviceAddress = string.Empty;
        /// <summary>
        /// Shared state written by UpdateDisplay_Time: hour, minute and am_Pm hold the last 12-hour
        /// clock reading it produced.
        /// </summary>
        private string am_Pm = string.Empty;
        private int hour;
        private int minute;
        private int mYear;
        private int mMonth;
        private int mDay;
        /// <summary>
        /// Calendar shared by the date and time helpers. Each helper replaces it with a fresh
        /// current-time instance before reading it.
        /// </summary>
        private Calendar cal;

        /// <summary>
        /// Client records from the host; only the first item is read, to fill the fields.
        /// </summary>
        private List<ClientDetailModel> myList;
        /// <summary>
        /// Cities shown by the spinner, in the same order as its rows, so a spinner position is
        /// also an index into this list.
        /// </summary>
        private List<ClientDetailModel> wcCity_List;

        private EditText editTxt_cp_WC_addrsLine1, editTxt_cp_WC_addrsLine2, editTxt_cp_WC_addrsLine3;
        private EditText editTxt_cp_WC_addressPincode, editTxt_cp_WC_addressState, editTxt_cp_WC_addressCountry;
        private EditText editTxt_cp_WC_Phone1, editTxt_cp_WC_Phone2;

        private EditText editTxt_cp_WC_namAcctInchrge, editTxt_cp_WC_namAcctInchrgeContNo, editTxt_cp_WC_namPurchInchrge;
        private EditText editTxt_cp_WC_namPurchInchrgeContNo, editTxt_cp_WC_namHKInchrge, editTxt_cp_WC_namHKInchrgeContNo;

        private Spinner spnr_WC_city;
        /// <summary>
        /// Row holding the free-text city field. It is visible only while the selected city's
        /// CTY_ID is "2".
        /// </summary>
        private LinearLayout ll_cp_WC_addressCityOther;
        private ArrayAdapter<string> spnr_WC_adapter;

        /// <summary>
        /// Labels that setMandatoryFileds restyles with a red asterisk.
        /// </summary>
        private TextView txt_cp_WC_commAddress, txt_cp_WC_addressCity, txt_cp_WC_addressPincode, txt_cp_WC_addressState, txt_cp_WC_addressCountry;
        private TextView txt_cp_WC_Phone1;
        private TextView txt_cp_WC_namAcctInchrge, txt_cp_WC_namAcctInchrgeContNo, txt_cp_WC_namPurchInchrge;
        private TextView txt_cp_WC_namPurchInchrgeContNo, txt_cp_WC_namHKInchrge, txt_cp_WC_namHKInchrgeContNo;
        /// <summary>
        /// Free-text city field, declared as a TextView but looked up as an EditText; its text is
        /// stored as CP_WCCity.
        /// </summary>
        private TextView editTxt_cp_WC_addressCityOther;

        /// <summary>
        /// Last dialog created by Validation. Validation checks it so that a second error dialog is
        /// not stacked while one is still showing.
        /// </summary>
        private AlertDialog Dialog = null;

        /// <summary>
        /// Reads preferences and the server URL, then asks the host for its client list and city
        /// list. myList may still be null here, in which case OnCreateView makes the host load and
        /// reads both lists again.
        /// </summary>
        public override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            spData = this.Activity.GetSharedPreferences("AppData", FileCreationMode.Private);
            spEditor = spData.Edit();
            connectivityManager = (Android.Net.ConnectivityManager)this.Activity.GetSystemService(Context.ConnectivityService);
            serviceAddress = spData.GetString("ServerconfigUrl", "");

            Android.Support.V4.App.Fragment fragment = this.ChildFragmentManager.FindFragmentByTag("Waste_collection");

            // The host must be a ClientProfileFragmentTab; any other activity makes this cast
            // throw.
            myList = ((ClientProfileFragmentTab)this.Activity).getClientDetailList();
            wcCity_List = ((ClientProfileFragmentTab)this.Activity).getCityDetail();
        }

        /// <summary>
        /// Inflates the layout, finds every field, marks the mandatory labels, fills the fields
        /// from the first client and binds the city spinner. Any exception ends setup early, and
        /// the view built so far is returned, or null if inflation itself failed.
        /// </summary>
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            Android.Views.View view = null;
            try
            {
                // Opting in to the options menu makes the framework call OnCreateOptionsMenu and
                // route item taps to OnOptionsItemSelected.
                HasOptionsMenu = true;

                view = inflater.Inflate(Resource.Layout.ClientProfile_Layout_WasCol, container, false);

                ll_cp_WC_addressCityOther = view.FindViewById<LinearLayout>(Resource.Id.linear_city_other);
                editTxt_cp_WC_addressCityOther = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_addressCityOther);

                //Waste Collection

                editTxt_cp_WC_addrsLine1 = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_addrsLine1);
                editTxt_cp_WC_addrsLine2 = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_addrsLine2);
                editTxt_cp_WC_addrsLine3 = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_addrsLine3);

                editTxt_cp_WC_addressPincode = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_addressPincode);
                editTxt_cp_WC_addressState = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_addressState);
                editTxt_cp_WC_addressCountry = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_addressCountry);

                editTxt_cp_WC_Phone1 = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_Phone1);
                editTxt_cp_WC_Phone2 = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_Phone2);

                editTxt_cp_WC_namAcctInchrge = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_namAcctInchrge);
                editTxt_cp_WC_namAcctInchrgeContNo = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_namAcctInchrgeContNo);
                editTxt_cp_WC_namPurchInchrge = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_namPurchInchrge);

                editTxt_cp_WC_namPurchInchrgeContNo = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_namPurchInchrgeContNo);
                editTxt_cp_WC_namHKInchrge = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_namHKInchrge);

                editTxt_cp_WC_namHKInchrgeContNo = view.FindViewById<EditText>(Resource.Id.editTxt_cp_WC_namHKInchrgeContNo);
                // Length filters cap the phone and contact numbers at 20 characters and the state
                // and country at 25. Typed or pasted text beyond the limit is cut off.
                editTxt_cp_WC_Phone1.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });
                editTxt_cp_WC_Phone2.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });
                editTxt_cp_WC_namAcctInchrgeContNo.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });
                editTxt_cp_WC_namPurchInchrgeContNo.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });
                editTxt_cp_WC_namHKInchrgeContNo.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });
                editTxt_cp_WC_addressState.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(25) });
                editTxt_cp_WC_addressCountry.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(25) });

                //Waste Collection

                txt_cp_WC_commAddress = view.FindViewById<TextView>(Resource.Id.txt_cp_WC_commAddress);
                txt_cp_WC_addressCity = view.FindViewById<TextView>(Resource.Id.txt_cp_WC_addressCity);
                txt_cp_WC_addressPincode = view.FindViewById<TextView>(Resource.Id.txt_cp_WC_addressPincode);
                txt_cp_WC_addressState = view.FindViewById<TextView>(Resource.Id.txt_cp_WC_addressState);
                txt_cp_WC_addressCountry = view.FindViewById<TextView>(Resource.Id.txt_cp_WC_addressCountry);
                txt_cp_WC_Phone1 = view.FindViewById<TextView>(Resource.Id.txt_cp_WC_Phone1);
                txt_cp_WC_namAcctInchrge = view.FindViewById<TextView>(Resource.Id.txt_cp_WC_namAcctInchrge);
                txt_cp_WC_namAcctInchrgeContNo = view.FindViewById<TextView>(Resource.Id.txt_cp_WC_namAcctInchrgeContNo);
                txt_cp_WC_namPurchInchrge = view.FindViewById<TextView>(Resource.Id.txt_cp_WC_namPurchInchrge);
                txt_cp_WC_namPurchInchrgeContNo = view.FindViewById<TextView>(Resource.Id.txt_cp_WC_namPurchInchrgeContNo);
                txt_cp_WC_namHKInchrge = view.FindViewById<TextView>(Resource.Id.txt_cp_WC_namHKInchrge);
                txt_cp_WC_namHKInchrgeContNo = view.FindViewById<TextView>(Resource.Id.txt_cp_WC_namHKInchrgeContNo);

                spnr_WC_city = view.FindViewById<Spinner>(Resource.Id.spnr_cp_WC_addressCity);


                // Must run after the labels above are found, because it reads each label's current
                // text to rebuild it.
                setMandatoryFileds();

                // If the host did not supply data in OnCreate, the host is cast to ClientProfileFragmentTab,
                // asked to load, and both lists are read again.
                if (myList == null)
                {
                    ((ClientProfileFragmentTab)this.Activity).getLoadListdata();

                    // The next lines use myList at once, so the load call must have filled the
                    // host's lists by the time it returns.
                    myList = ((ClientProfileFragmentTab)this.Activity).getClientDetailList();

                    wcCity_List = ((ClientProfileFragmentTab)this.Activity).getCityDetail();

                }

                //Waste Collection

                editTxt_cp_WC_addrsLine1.Text = myList[0].CP_WCAddress1;
                editTxt_cp_WC_addrsLine2.Text = myList[0].CP_WCAddress2;
                editTxt_cp_WC_addrsLine3.Text = myList[0].CP_WCAddress3;

                editTxt_cp_WC_addressPincode.Text = myList[0].CP_WCPincode;
                editTxt_cp_WC_addressState.Text = myList[0].CP_WCState;
                editTxt_cp_WC_addressCountry.Text = myList[0].CP_WCCountry;


                editTxt_cp_WC_Phone1.Text = myList[0].CP_WCPhone1;
                editTxt_cp_WC_Phone2.Text = myList[0].CP_WCPhone2;

                editTxt_cp_WC_namAcctInchrge.Text = myList[0].CP_WSAccountsInCharge;
                editTxt_cp_WC_namAcctInchrgeContNo.Text = myList[0].CP_WSAccountContantNo;
                editTxt_cp_WC_namPurchInchrge.Text = myList[0].CP_WSPurchaseInCharge;

                editTxt_cp_WC_namPurchInchrgeContNo.Text = myList[0].CP_WSPurchaseContantNo;
                editTxt_cp_WC_namHKInchrge.Text = myList[0].CP_WSHKInCharge;

                editTxt_cp_WC_namHKInchrgeContNo.Text = myList[0].CP_WSHKContantNo;

                // The free-text city field is filled whether or not its row is visible.
                editTxt_cp_WC_addressCityOther.Text = myList[0].CP_WCCity;

                // With an empty city list the spinner gets no adapter and stays empty, so its
                // SelectedItemPosition is -1 in the later checks.
                if (wcCity_List.Count > 0)
                {
                    // Adapter rows follow wcCity_List order and show each CTY_Name.
                    List<string> strings = wcCity_List.Select(c => c.CTY_Name).ToList();

                    spnr_WC_adapter = new ArrayAdapter<string>(this.Activity.ApplicationContext, Android.Resource.Layout.SimpleSpinnerItem, strings);
                    spnr_WC_adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    spnr_WC_city.Adapter = spnr_WC_adapter;

                    // Finds the first city whose CTY_ID equals the client's stored city ID,
                    // treating a null CTY_ID as empty. Example: with IDs "1", "2", "5" and a
                    // stored "5", intIndex is 2. With no match, FirstOrDefault gives null, and the
                    // selection is set only when IndexOf returns a real index.
                    int intIndex = wcCity_List.IndexOf(wcCity_List.Where(x => (x.CTY_ID ?? "") == myList[0].CP_CTY_WCCity).FirstOrDefault());
                    if (intIndex!=-1)
                    spnr_WC_city.SetSelection(intIndex);
                }
                // Attached after the initial selection. Android normally still reports the
                // spinner's selection once it is laid out, so the handler also sets the city row's
                // starting visibility.
                spnr_WC_city.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spnr_WC_city_ItemSelected);

                return view;
            }
            catch (Exception ex)
            {
            }

            return view;
        }

        /// <summary>
        /// Shows the free-text city row when the picked city's CTY_ID is "2" and hides it
        /// otherwise. e.Position indexes wcCity_List because the adapter was built from that list
        /// in the same order.
        /// </summary>
        private void spnr_WC_city_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((wcCity_List[e.Position].CTY_ID ?? "") == "2")
                {
                    ll_cp_WC_addressCityOther.Visibility = ViewStates.Visible;
                }
                else
                {
                    ll_cp_WC_addressCityOther.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Rebuilds each mandatory label as HTML through SetMandatory. An exception on one label
        /// leaves that label and the later ones unchanged.
        /// </summary>
        private void setMandatoryFileds()
        {
            try
            {
                //Waste Collection
                txt_cp_WC_commAddress.TextFormatted = SetMandatory(txt_cp_WC_commAddress);
                txt_cp_WC_addressCity.TextFormatted = SetMandatory(txt_cp_WC_addressCity);
                txt_cp_WC_addressPincode.TextFormatted = SetMandatory(txt_cp_WC_addressPincode);
                txt_cp_WC_addressState.TextFormatted = SetMandatory(txt_cp_WC_addressState);
                txt_cp_WC_addressCountry.TextFormatted = SetMandatory(txt_cp_WC_addressCountry);
                txt_cp_WC_Phone1.TextFormatted = SetMandatory(txt_cp_WC_Phone1);
                txt_cp_WC_namAcctInchrge.TextFormatted = SetMandatory(txt_cp_WC_namAcctInchrge);
                txt_cp_WC_namAcctInchrgeContNo.TextFormatted = SetMandatory(txt_cp_WC_namAcctInchrgeContNo);
                txt_cp_WC_namPurchInchrge.TextFormatted = SetMandatory(txt_cp_WC_namPurchInchrge);
                txt_cp_WC_namPurchInchrgeContNo.TextFormatted = SetMandatory(txt_cp_WC_namPurchInchrgeContNo);
                txt_cp_WC_namHKInchrge.TextFormatted = SetMandatory(txt_cp_WC_namHKInchrge);
                txt_cp_WC_namHKInchrgeContNo.TextFormatted = SetMandatory(txt_cp_WC_namHKInchrgeContNo);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Turns a label's current text into styled text. Example: "Pincode" becomes a grey
        /// "Pincode" followed by a space and a red "*". On an exception, the empty string is parsed
        /// instead, so the label ends up blank.
        /// </summary>
        private Java.Lang.ICharSequence SetMandatory(TextView textview)
        {
            string color_mandatory = string.Empty;
            try
            {
                color_mandatory = setString(textview.Text.ToString());
                return Html.FromHtml(color_mandatory);
            }
            catch (Exception ex)
            {
            }
            return Html.FromHtml(color_mandatory);
        }

        private string setString(string getText)
        {
            try
            {
                // The label text is placed between the tags as is.
                return "<font color=#7B7A68>" + getText + "</font> <font color=#FF0000>*</font>";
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
        /// Builds a new one-item list from the current field values without trimming them and
        /// without touching the host's model; a null Text becomes "". The city ID comes from the
        /// spinner position, so with no city selected the index -1 throws and the list is returned
        /// empty.
        /// </summary>
        public List<ClientDetailModel> init()
        {
            List<ClientDetailModel> cdmodel = new List<ClientDetailModel>();
            ClientDetailModel model = new ClientDetailModel();

            try
            {
                model.CP_WCAddress1 = editTxt_cp_WC_addrsLine1.Text ?? "";
                model.CP_WCAddress2 = editTxt_cp_WC_addrsLine2.Text ?? "";
                model.CP_WCAddress3 = editTxt_cp_WC_addrsLine3.Text ?? "";
                model.CP_WCPincode = editTxt_cp_WC_addressPincode.Text ?? "";
                model.CP_WCState = editTxt_cp_WC_addressState.Text ?? "";
                model.CP_CTY_WCCity = wcCity_List[spnr_WC_city.SelectedItemPosition].CTY_ID;
                model.CP_WCCountry = editTxt_cp_WC_addressCountry.Text ?? "";
                model.CP_WCPhone1 = editTxt_cp_WC_Phone1.Text ?? "";
                model.CP_WCPhone2 = editTxt_cp_WC_Phone2.Text ?? "";
                model.CP_WSAccountsInCharge = editTxt_cp_WC_namAcctInchrge.Text ?? "";
                model.CP_WSAccountContantNo = editTxt_cp_WC_namAcctInchrgeContNo.Text ?? "";
                model.CP_WSPurchaseInCharge = editTxt_cp_WC_namPurchInchrge.Text ?? "";
                model.CP_WSPurchaseContantNo = editTxt_cp_WC_namPurchInchrgeContNo.Text ?? "";
                model.CP_WSHKInCharge = editTxt_cp_WC_namHKInchrge.Text ?? "";
                model.CP_WSHKContantNo = editTxt_cp_WC_namHKInchrgeContNo.Text ?? "";
                cdmodel.Add(model);

                return cdmodel;
            }
            catch (Exception ex)
            {
            }

            return cdmodel;
        }

        /// <summary>
        /// Clears whatever items the menu already holds, then inflates this fragment's own menu
        /// resource.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);

            try
            {
                menu.Clear();
                inflater.Inflate(Resource.Menu.CP_WC_ActionMenu, menu);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Back asks the host to handle a back press. Save copies the fields into the host model
        /// and starts the upload only when Validation reports nothing missing. true is returned for
        /// every item, including ones not handled here.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.itemMenu_CP_WSBack:
                    try
                    {
                        ((ClientProfileFragmentTab)this.Activity).BackPressEventFire();
                    }
                    catch (Exception ex)
                    {
                    }
                    break;
                case Resource.Id.itemMenu_CP_WSCSave:
                    try
                    {
                        // Validation returns true when it found missing fields and showed them, so
                        // false means the save can go ahead.
                        if (Validation() == false)
                        {
                            // Must run before the task starts, because OnLineSAVEData reads its
                            // values from the same host model that saveListData writes.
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
        /// Collects one line per missing field into a single message, shows it in one dialog and
        /// returns true. When a dialog from an earlier call is still showing, no field is checked
        /// and false is returned. An exception, such as a null Text, also gives false.
        /// </summary>
        public Boolean Validation()
        {
            String InputErrMsg = string.Empty;

            try
            {
                if ((Dialog == null) || (!Dialog.IsShowing))
                {
                    //Wastes Collection
                    if (editTxt_cp_WC_Phone1.Text.Trim() == string.Empty)
                    {
                        InputErrMsg = InputErrMsg + GetString(Resource.String.mand_WC_phone) + "\n";
                    }
                    // Uses & rather than &&, so all three lines are trimmed in every case. The
                    // combined message appears only when all three address lines are blank.
                    if (((editTxt_cp_WC_addrsLine1.Text.Trim() == string.Empty) & (editTxt_cp_WC_addrsLine2.Text.Trim() == string.Empty) & (editTxt_cp_WC_addrsLine3.Text.Trim() == string.Empty)))
                    {
                        InputErrMsg = InputErrMsg + "Waste Collection " + GetString(Resource.String.mand_WC_addr) + "\n";
                    }
                    if (editTxt_cp_WC_addrsLine1.Text.Trim() == string.Empty)
                        InputErrMsg = InputErrMsg + "Waste Collection Address 1 is required" + "\n";

                    if (editTxt_cp_WC_addrsLine2.Text.Trim() == string.Empty)
                        InputErrMsg = InputErrMsg + "Waste Collection Address 2 is required" + "\n";

                    if (editTxt_cp_WC_addressPincode.Text.Trim() == string.Empty)
                    {
                        InputErrMsg = InputErrMsg + "Waste Collection " + GetString(Resource.String.mand_WC_pincode) + "\n";
                    }
                    if (editTxt_cp_WC_addressState.Text.Trim() == string.Empty)
                    {
                        InputErrMsg = InputErrMsg + "Waste Collection " + GetString(Resource.String.mand_WC_state) + "\n";
                    }
                    if (editTxt_cp_WC_addressCountry.Text.Trim() == string.Empty)
                    {
                        InputErrMsg = InputErrMsg + "Waste Collection " + GetString(Resource.String.mand_WC_country) + "\n";
                    }
                    if (editTxt_cp_WC_Phone1.Text.Trim() == string.Empty)
                    {
                        InputErrMsg = InputErrMsg + "Waste Collection " + GetString(Resource.String.mand_WC_phone) + "\n";
                    }
                    if (editTxt_cp_WC_namAcctInchrge.Text.Trim() == string.Empty)
                    {
                        InputErrMsg = InputErrMsg + "Waste Collection " + GetString(Resource.String.mand_WC_accountName) + "\n";
                    }
                    if (editTxt_cp_WC_namAcctInchrgeContNo.Text.Trim() == string.Empty)
                    {
                        InputErrMsg = InputErrMsg + "Waste Collection " + GetString(Resource.String.mand_WC_accountName) + " " + GetString(Resource.String.mand_WC_contactNo) + "\n";
                    }
                    if (editTxt_cp_WC_namPurchInchrge.Text.Trim() == string.Empty)
                    {
                        InputErrMsg = InputErrMsg + "Waste Collection " + GetString(Resource.String.mand_WC_purchName) + "\n";
                    }
                    if (editTxt_cp_WC_namPurchInchrgeContNo.Text.Trim() == string.Empty)
                    {
                        InputErrMsg = InputErrMsg + "Waste Collection " + GetString(Resource.String.mand_WC_purchName) + " " + GetString(Resource.String.mand_WC_contactNo) + "\n";
                    }
                    if (editTxt_cp_WC_namHKInchrge.Text.Trim() == string.Empty)
                    {
                        InputErrMsg = InputErrMsg + "Waste Collection " + GetString(Resource.String.mand_WC_hkName) + "\n";
                    }
                    if (editTxt_cp_WC_namHKInchrgeContNo.Text.Trim() == string.Empty)
                    {
                        InputErrMsg = InputErrMsg + "Waste Collection " + GetString(Resource.String.mand_WC_hkName) + " " + GetString(Resource.String.mand_WC_contactNo) + "\n";
                    }

                    // The free-text city is required only when the selected city's CTY_ID is "2",
                    // the same ID that makes its row visible. With no city list nothing is
                    // selected, and the messages above are still shown.
                    if (spnr_WC_city.SelectedItemPosition > -1 && (wcCity_List[spnr_WC_city.SelectedItemPosition].CTY_ID ?? "") == "2" && editTxt_cp_WC_addressCityOther.Text.Trim() == string.Empty)
                        InputErrMsg = InputErrMsg + "Waste Collection City is required" + "\n";

                    // Example: a blank state and a blank country give two lines, each starting
                    // with "Waste Collection ", under the fixed heading.
                    if (!string.IsNullOrEmpty(InputErrMsg))
                    {
                        AlertDialog.Builder builder = new AlertDialog.Builder(this.Activity);
                        builder.SetTitle(GetString(Resource.String.commonAlert_title));
                        builder.SetMessage("Please select/enter the following mandatory field(s):\n" + InputErrMsg);
                        // The button only disposes the builder; as with any Android alert button,
                        // the tap also closes the dialog.
                        builder.SetPositiveButton(GetString(Resource.String.commonAlert_deleteBTN_YES), delegate (object s, DialogClickEventArgs args)
                        {
                            builder.Dispose();
                        });

                        // Kept in the field so that the next call can see whether it is still
                        // showing.
                        Dialog = builder.Create();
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
        /// Shows a one-button alert. When serviceErr is true, the passed message is replaced by
        /// "Unknown Exception", so the server's error text is not displayed.
        /// </summary>
        private void UnknownExceptionAlertSave(string Message, string Title, bool serviceErr)
        {
            try
            {
                if (serviceErr == true)
                    Message = "Unknown Exception";

                AlertDialog.Builder builder = new AlertDialog.Builder(this.Activity);
                builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                builder.SetTitle(Title);
                builder.SetMessage(Message);
                builder.SetPositiveButton(GetString(Resource.String.commonAlert_deleteBTN_YES), delegate (object s, DialogClickEventArgs args)
                {
                    builder.Dispose();
                });
                builder.Create().Show();
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Starts the upload directly, without Validation or saveListData, so it sends whatever the
        /// host model already holds.
        /// </summary>
        public void callSaveAsyntack()
        {
            try
            {
                new OnLineSAVEData(this).Execute();
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Parses DateTimeVal with the fixed pattern MM/dd/yyyy hh:mm aa, whatever format is passed
        /// in. Returns null when parsing throws.
        /// </summary>
        private Java.Util.Date Convert24hrStringTo12hrFormatDate(ClientProfile_Fragment_WasCol act, string DateTimeVal, string DateTimeFormat = "")
        {
            try
            {
                DateTimeFormat = "MM/dd/yyyy hh:mm aa";

                // Locale.Us keeps the AM/PM markers in English, so a "PM" from UpdateDisplay_Time
                // parses whatever the device language is.
                return new SimpleDateFormat(DateTimeFormat, Locale.Us).Parse(DateTimeVal);
            }
            catch (Exception ex)
            { }
            return null;
        }

        /// <summary>
        /// Formats the current date from the device's default time zone. An empty str gives
        /// day/month/year; any other value gives month/day/year, which is the order the save task
        /// gets by passing "Param". Calendar months count from 0, hence the +1: month index 2 is
        /// written as 3. No field is zero-padded.
        /// </summary>
        private string UpdateDisplay_Date(string str)
        {
            try
            {
                cal = Calendar.GetInstance(Locale.Us);

                if (str == "")
                {
                    return new StringBuilder()
                    .Append(cal.Get(CalendarField.DayOfMonth)).Append("/")
                    .Append((cal.Get(CalendarField.Month) + 1)).Append("/")
                    .Append(cal.Get(CalendarField.Year))
                    .ToString();
                }
                else
                {
                    return new StringBuilder()
                    .Append((cal.Get(CalendarField.Month) + 1)).Append("/")
                    .Append(cal.Get(CalendarField.DayOfMonth)).Append("/")
                    .Append(cal.Get(CalendarField.Year))
                    .ToString();
                }
            }
            catch (Exception ex)
            { }
            return "";
        }

        /// <summary>
        /// Current year as text.
        /// </summary>
        private string get_year()
        {
            try
            {
                cal = Calendar.GetInstance(Locale.Us);
                return new StringBuilder().Append(cal.Get(CalendarField.Year)).ToString();
            }
            catch (Exception ex)
            { }
            return "";
        }

        /// <summary>
        /// Current month as text, from 1 to 12, because the zero-based Calendar month is shifted by
        /// one.
        /// </summary>
        private string get_month()
        {
            try
            {
                cal = Calendar.GetInstance(Locale.Us);
                return new StringBuilder().Append((cal.Get(CalendarField.Month) + 1)).ToString();
            }
            catch (Exception ex)
            { }
            return "";
        }

        /// <summary>
        /// Produces the current time on a 12-hour clock with a two-digit minute and leaves the
        /// values in hour, minute and am_Pm. Examples: 14:05 gives "2:05 PM", 12:30 gives "12:30
        /// PM", 9:07 gives "9:07 AM", and 0:15 keeps hour 0, giving "0:15 AM".
        /// </summary>
        private string UpdateDisplay_Time(string Controlnameforampm)
        {
            try
            {
                cal = Calendar.GetInstance(Locale.Us);

                hour = cal.Get(CalendarField.HourOfDay);
                minute = cal.Get(CalendarField.Minute);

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
            { }
            return "";
        }

        /// <summary>
        /// Writes the trimmed field values into the first model of the host's SaveClientDetailList,
        /// which OnLineSAVEData later reads. An exception partway through leaves the fields before
        /// it updated and the rest unchanged.
        /// </summary>
        public void saveListData()
        {
            try
            {
                ClientDetailModel saveModel = ((ClientProfileFragmentTab)this.Activity).SaveClientDetailList()[0];

                saveModel.CP_WCAddress1 = editTxt_cp_WC_addrsLine1.Text.Trim();
                saveModel.CP_WCAddress2 = editTxt_cp_WC_addrsLine2.Text.Trim();
                saveModel.CP_WCAddress3 = editTxt_cp_WC_addrsLine3.Text.Trim();
                saveModel.CP_WCPincode = editTxt_cp_WC_addressPincode.Text.Trim();
                saveModel.CP_WCState = editTxt_cp_WC_addressState.Text.Trim();
                saveModel.CP_WCCountry = editTxt_cp_WC_addressCountry.Text.Trim();
                saveModel.CP_WCPhone1 = editTxt_cp_WC_Phone1.Text.Trim();
                saveModel.CP_WCPhone2 = editTxt_cp_WC_Phone2.Text.Trim();
                saveModel.CP_WSAccountsInCharge = editTxt_cp_WC_namAcctInchrge.Text.Trim();
                saveModel.CP_WSAccountContantNo = editTxt_cp_WC_namAcctInchrgeContNo.Text.Trim();
                saveModel.CP_WSPurchaseInCharge = editTxt_cp_WC_namPurchInchrge.Text.Trim();
                saveModel.CP_WSPurchaseContantNo = editTxt_cp_WC_namPurchInchrgeContNo.Text.Trim();
                saveModel.CP_WSHKInCharge = editTxt_cp_WC_namHKInchrge.Text.Trim();
                saveModel.CP_WSHKContantNo = editTxt_cp_WC_namHKInchrgeContNo.Text.Trim();
                // Both the chosen city ID and the free-text city are stored, whichever city is
                // selected; with no city list the stored ID is kept.
                if (spnr_WC_city.SelectedItemPosition > -1)
                    saveModel.CP_CTY_WCCity = wcCity_List[spnr_WC_city.SelectedItemPosition].CTY_ID;
                saveModel.CP_WCCity = editTxt_cp_WC_addressCityOther.Text.Trim();
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Background upload of the client record. OnPreExecute shows a cancelable progress dialog,
        /// RunInBackground sends the host's first model and records the outcome in fields, and
        /// OnPostExecute, on the UI thread, turns those fields into a dialog.
        /// </summary>
        public class OnLineSAVEData : AsyncTask<Java.Lang.Void, Java.Lang.Void, Java.Lang.Void>
        {
            private ProgressDialog _progressDialog;
            private ClientProfile_Fragment_WasCol _Activity;
            /// <summary>
            /// Outcome fields set in the background and read in OnPostExecute. commonError holds an
            /// exception message, serviceReturnError and serviceError hold a server-reported error,
            /// and ResultString holds the raw reply.
            /// </summary>
            private bool serviceReturnError;
            private string commonError = string.Empty;
            private string serviceError = string.Empty;
            private string insertionString = string.Empty;
            private string ResultString = string.Empty;
            private CallLogModel PrModel = new CallLogModel();
            private String callNo = string.Empty;

            public OnLineSAVEData(ClientProfile_Fragment_WasCol Activty)
            {
                try
                {
                    this._Activity = Activty;
                }
                catch (Exception ex)
                { }
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                try
                {
                    // The back key can cancel this dialog, but a touch outside it cannot.
                    // Cancelling runs ServerOnLineSAVECancelListener.
                    _progressDialog = new ProgressDialog(_Activity.Activity, Resource.Style.test);
                    _progressDialog.SetCancelable(true);
                    _progressDialog.SetCanceledOnTouchOutside(false);
                    _progressDialog.SetOnCancelListener(new ServerOnLineSAVECancelListener(this, _Activity));
                    _progressDialog.Show();
                }
                catch (Exception ex)
                { }
            }

            protected override Java.Lang.Void RunInBackground(params Java.Lang.Void[] @params)
            {
                try
                {
                    // Parameter names sent to the service. Each name pairs with the entry at the
                    // same index in param_values, so the two arrays must change together and keep
                    // the same order.
                    string[] param_names = new string[]{
                        "CP_ID","CP_ClientID","CP_CLientOldID","CP_OrganisationName" ,
                       "CP_CCY_ID","CP_Address1","CP_Address2","CP_Address3","CP_CTY_City"
                        ,"CP_Pincode", "CP_State","CP_Country"
                        ,"CP_Email1","CP_Email2","CP_Website","CP_Phone1","CP_Phone2"
                        ,"CP_Phone3" ,"CP_Fax"
                        ,"CP_WCAddress1","CP_WCAddress2","CP_WCAddress3","CP_CTY_WCCity","CP_WCPincode", "CP_WCState","CP_WCCountry"
                        ,"CP_WCPhone1","CP_WCPhone2"

                        ,"CP_AuthorizedName"
                        ,"CP_Designation","CP_BedsInstalled"
                        ,"CP_AccountsInCharge","CP_AccountContantNo","CP_PurchaseInCharge","CP_PurchaseContantNo"
                        ,"CP_HKInCharge","CP_HKContantNo"
                        ,"CP_Longitude"
                        ,"CP_Latitude"
                        ,"CP_WSAccountsInCharge","CP_WSAccountContantNo","CP_WSPurchaseInCharge","CP_WSPurchaseContantNo"
                        ,"CP_WSHKInCharge","CP_WSHKContantNo","CP_ModifiedOn","CP_ModifiedBy","CP_City","CP_WCCity"
                     };


                    object[] param_values;

                    // Builds the current local time as month/day/year plus a 12-hour time such as
                    // "2:05 PM", matching the parse pattern of Convert24hrStringTo12hrFormatDate.
                    string dateTime = _Activity.UpdateDisplay_Date("Param") + " " + _Activity.UpdateDisplay_Time("");
                    Java.Util.Date modifiedDate = _Activity.Convert24hrStringTo12hrFormatDate(_Activity, dateTime);
                    // The output uses HH, the 24-hour field, so 2:05 PM is sent as 14:05 after
                    // the date.
                    string modifiedOn = new SimpleDateFormat("yyyy-MM-dd HH:mm", Locale.English).Format(modifiedDate);

                    // Every value comes from the first model of the host's SaveClientDetailList,
                    // whose waste-collection fields saveListData has just updated. The last four
                    // entries are the timestamp, the "US_Name" preference as the modifier, and the
                    // two city texts.
                    param_values = new object[] { ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_ID,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_ClientID ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CLientOldID ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_OrganisationName ,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CCY_ID ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address1 ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address2 ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Address3 ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CTY_City ,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Pincode ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_State ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Country ,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Email1 ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Email2 ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Website ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Phone1 ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Phone2,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Phone3 ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Fax,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCAddress1 ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCAddress2 ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCAddress3 ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_CTY_WCCity ,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCPincode ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCState ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCCountry ,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCPhone1 ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCPhone2,

                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_AuthorizedName ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Designation ,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_BedsInstalled ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_AccountsInCharge ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_AccountContantNo ,
                     ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_PurchaseInCharge ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_PurchaseContantNo,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_HKInCharge ,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_HKContantNo ,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Longitude ,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_Latitude ,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSAccountsInCharge,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSAccountContantNo,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSPurchaseInCharge,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSPurchaseContantNo,
                    ((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSHKInCharge,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WSHKContantNo,modifiedOn,_Activity.spData.GetString("US_Name",""),((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_City,((ClientProfileFragmentTab)_Activity.Activity).SaveClientDetailList()[0].CP_WCCity};

                    // Sends the named values to the "SaveCLientProfile" operation at
                    // serviceAddress and gets the reply back as a string.
                    ResultString = _Activity.wcfService.GetStringDeserializedParms(_Activity.serviceAddress, "SaveCLientProfile", param_names, param_values);
                    // A reply containing "ErrorMsg" counts as a server error. The marker is
                    // removed and the rest is kept in serviceError.
                    if (ResultString.Contains("ErrorMsg"))
                    {
                        serviceError = ResultString.Replace("ErrorMsg", "");
                        serviceReturnError = true;
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, such as a null reply reaching Contains, is recorded here and
                    // turns into a generic alert in OnPostExecute.
                    commonError = ex.Message ?? "";
                }
                return null;
            }

            /// <summary>
            /// Runs on the UI thread. An empty reply means success and shows a dialog whose button
            /// also sends the host a back press. A server error shows the "Unknown Exception"
            /// alert, and a recorded exception shows a generic alert. A non-empty reply without
            /// "ErrorMsg" shows no dialog. The progress dialog is dismissed after the try block,
            /// whether or not a dialog was shown.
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
                            _Activity.UnknownExceptionAlertSave(serviceError, _Activity.GetString(Resource.String.commonAlert_title), true);
                            serviceReturnError = false;
                        }
                        else if (ResultString == "")
                        {
                            AlertDialog.Builder builder = new AlertDialog.Builder(this._Activity.Activity);
                            builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                            builder.SetTitle(_Activity.GetString(Resource.String.commonAlert_title));
                            builder.SetMessage(" Records are saved successfully");
                            builder.SetPositiveButton(_Activity.GetString(Resource.String.commonAlert_deleteBTN_YES), delegate (object s, DialogClickEventArgs args)
                            {
                                ((ClientProfileFragmentTab)_Activity.Activity).BackPressEventFire();
                                builder.Dispose();
                            });
                            builder.Create().Show();
                        }
                    }
                    else
                    {
                        new AlertMessage(_Activity.Activity, "", "UnKnown Exception", _Activity.GetString(Resource.String.commonAlert_title));
                    }
                }
                catch (Exception ex)
                { }

                _progressDialog.Dismiss();
            }
        }

        /// <summary>
        /// Runs when the progress dialog is cancelled. It stops the save task and closes the host
        /// activity, so the user leaves the profile screen.
        /// </summary>
        public class ServerOnLineSAVECancelListener : Java.Lang.Object, IDialogInterfaceOnCancelListener
        {
            private OnLineSAVEData onLineLoadListData;
            private ClientProfile_Fragment_WasCol _activity;

            public ServerOnLineSAVECancelListener(OnLineSAVEData onLineLoadListData, ClientProfile_Fragment_WasCol _activity)
            {
                try
                {
                    this.onLineLoadListData = onLineLoadListData;
                    this._activity = _activity;
                }
                catch (Exception ex)
                { }
            }

            public void OnCancel(IDialogInterface dialog)
            {
                try
                {
                    // Cancel(true) may interrupt RunInBackground. Once the task is cancelled,
                    // AsyncTask skips OnPostExecute, so neither the result dialogs nor its Dismiss
                    // call run; the cancel has already closed the progress dialog.
                    onLineLoadListData.Cancel(true);
                    _activity.Activity.Finish();
                }
                catch (Exception ex)
                { }
            }
        }
    }
}
