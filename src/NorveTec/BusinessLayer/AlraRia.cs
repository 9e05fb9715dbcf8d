/*
 * Defines the data models that carry screen and web-service records as plain properties, two
 * identical sets of Bluetooth-related constants, a grid adapter for the main menu tiles, a popup
 * helper that shows an error dialog as soon as it is built, and BaseActivity, an AppCompat
 * activity base class. BaseActivity.OnCreate reads the private "AppData" preferences, opens the
 * SQLite helper and loads the stored client's LoginModel rows. Subclasses must therefore call
 * base.OnCreate before touching spData, LocalDb, ServiceAddress or ClientDetail. Its dialog
 * helpers build a fresh Android dialog on every call. Several UI helpers catch and discard their
 * own exceptions, which leaves the screen unchanged when they fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Net;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using Android.OS;
using Java.Text;
using System.Globalization;
using Android.Util;
using AlraRia;
using AlraRia.Screens.WebService;
using NorveTec.BusinessLayer;

namespace NorveTec.BusinessLayer
{
    /// <summary>
    /// Has no members beyond its empty constructor, so instances carry no data.
    /// </summary>
    public class ModelObjectClass
    {
        public ModelObjectClass()
        {
        }
    }

    /// <summary>
    /// SOD_TITLE is typed object, so any value can be stored, and readers must cast it or call
    /// ToString themselves.
    /// </summary>
    public class SOD
    {
        public object SOD_TITLE { get; set; }

        public SOD()
        {
        }
    }

    /// <summary>
    /// Holds no properties, so instances carry no data.
    /// </summary>
    public class EOD
    {
        public EOD()
        {
        }
    }

    /// <summary>
    /// All three properties are typed object rather than string, so a caller reading them back must
    /// know what was stored. Status_Completed in particular is not limited to a bool.
    /// </summary>
    public class VisitdetailModel
    {
        public object VD_TITLE { get; set; }
        public object VD_SUB_TITLE { get; set; }
        public object Status_Completed { get; set; }

        public VisitdetailModel()
        {
        }
    }

    /// <summary>
    /// Every property is a string, including CL_CallNo and CLN_UpdatedOn, so numeric and date
    /// values arrive as text and are parsed, if at all, by the caller. Unset properties are null.
    /// </summary>
    public class CallLogModel
    {
        public string CL_CallNo { get; set; }
        public string CP_OrganisationName { get; set; }
        public string QRT_Name { get; set; }
        public string QRT_Code { get; set; }
        public string QRT_ID { get; set; }
        public string CL_STS_ID { get; set; }
        public string STS_Name { get; set; }
        public string STS_ID { get; set; }
        public string CL_Subject { get; set; }
        public string CL_Reference { get; set; }
        public string CL_PersonLoggedBy { get; set; }
        public string CL_PersonDesignation { get; set; }
        public string CL_PersonContacto { get; set; }
        public string CL_Reason { get; set; }
        public string CLN_UpdatedOn { get; set; }
        public string CLN_Notes { get; set; }
        public string CLN_AttachmentName { get; set; }
        public string CLN_Attachment { get; set; }

        public string CL_ERROR { get; set; }

        public CallLogModel()
        {
        }

    }

    /// <summary>
    /// Instances of this type fill BaseActivity.ClientDetail, which LocalDb.LoadClientDetail
    /// returns for the stored client ID.
    /// </summary>
    public class LoginModel
    {

        public string CP_ClientID { get; set; }
        public string CP_OrganisationName { get; set; }
        public string CP_AuthorizedName { get; set; }
        public string CP_Designation { get; set; }
        public string US_Photo { get; set; }
        public string US_PasswordType { get; set; }
        public string LM_ERROR { get; set; }
        public string CP_EntrollmentNo { get; set; }
        public string CP_ID { get; set; }
        public string US_Name { get; set; }
        public string US_ID { get; set; }
        public LoginModel()
        {
        }

    }

    /// <summary>
    /// ArrowColor is the only non-string property. Every other value is text, counts and weights
    /// included, such as CVD_TOTALBAGS or the per-colour weight fields, and must be parsed before
    /// any arithmetic.
    /// </summary>
    public class ViewVisitModel
    {
        public string CV_VISITDATE { get; set; }
        public string VHL_ID { get; set; }
        public string VHL_REGISTRATIONNO { get; set; }
        public string DRIVER { get; set; }
        public string PICKER { get; set; }
        public string CP_CLIENTID { get; set; }
        public string CP_ORGANISATIONNAME { get; set; }
        public string CVD_VISITED { get; set; }
        public string CVD_ENTERTIME { get; set; }
        public string CVD_OUTTIME { get; set; }
        public string CVD_CONTACTPERSON { get; set; }
        public string CVD_YELLOWBAGS { get; set; }
        public string CVD_REDBAGS { get; set; }
        public string CVD_BAGSOTHER1 { get; set; }
        public string CVD_BAGSOTHER2 { get; set; }
        public string CVD_TOTALBAGS { get; set; }
        public string CVD_TOTALWEIGHT { get; set; }
        public string CVD_REMARKS { get; set; }
        public string CVD_MISSEDREASON { get; set; }
        public string CV_REMARK { get; set; }
        public string VVM_ERROR { get; set; }
        public string RT_NAME { get; set; }
        public string CV_VISITID { get; set; }
        public string CVD_RouteType { get; set; }
        public string CVD_US_ID_DRIVER { get; set; }
        public string CVD_US_ID_PICKER { get; set; }
        public string CVD_Driver { get; set; }
        public string CVD_Picker { get; set; }
        public string YellowBagsWeight { get; set; }
        public string RedBagsWeight { get; set; }
        public string BagsOther1Weight { get; set; }
        public string BagsOther2Weight { get; set; }
        public string BackGround { get; set; }
        public int ArrowColor { get; set; }
        public string VIEWOREDIT { get; set; }
        public string CVD_ID { get; set; }
        public string CP_PricingType { get; set; }
        public ViewVisitModel()
        {
        }

    }

    /// <summary>
    /// Amounts, dates and flags such as CB_IsPaid are all kept as strings. Totals like
    /// CB_GRANDTOTAL are not recomputed here from CB_TOTALVALUE, CB_SERVICETAX or the other parts;
    /// whatever was stored is returned unchanged.
    /// </summary>
    public class ViewMonthlyBillModel
    {
        public string CB_BILLNO { get; set; }
        public string CB_BILLDATE { get; set; }
        public string CP_CLIENTID { get; set; }
        public string CP_CLIENTOLDID { get; set; }
        public string CP_ORGANISATIONNAME { get; set; }
        public string CCY_NAME { get; set; }
        public string CB_BILLDUE { get; set; }
        public string CB_BILLDESCRIPTION { get; set; }
        public string CB_BEDS { get; set; }
        public string CB_PRICE { get; set; }
        public string CB_SERVICETAXPERCENTAGE { get; set; }
        public string CB_TOTALVALUE { get; set; }
        public string CB_BANKCHARGE { get; set; }
        public string CB_SERVICETAX { get; set; }
        public string CB_DEBIT { get; set; }
        public string CB_GRANDTOTAL { get; set; }
        public string CB_LATEFEE { get; set; }
        public string CB_ROUNDOFF { get; set; }
        public string CB_OPENINGBALANCE { get; set; }
        public string CB_BILLED { get; set; }
        public string CB_RECEIVED { get; set; }
        public string CB_CLOSINGBALANCE { get; set; }
        public string CB_CURRENTBILL { get; set; }
        public string CB_PAYABLE { get; set; }
        public string CB_AFTERDUEDATE { get; set; }
        public string CB_ADMINCONFORMATION { get; set; }
        public string CB_CLIENTCONFORMATION { get; set; }
        public string CB_ID { get; set; }
        public string VMB_ERROR { get; set; }
        public string CB_IsPaid { get; set; }
        public string CB_PaidDate { get; set; }
        public string CB_PaidAmount { get; set; }
        public string CB_PaidChequeDate { get; set; }
        public string CB_PaidChequeNo { get; set; }
        public string CB_BankName { get; set; }
        public string CB_PricingTypeMode { get; set; }
        public string PT_ID { get; set; }
        public string PT_Name { get; set; }
        public string CTO_ID { get; set; }
        public string CTO_Name { get; set; }
        public string CB_PricingType { get; set; }
        public string PD_PaidDate { get; set; }
        public string PD_PaidAmount { get; set; }
        public string CB_PaymentMode_CTO_ID { get; set; }
        public string PD_PaidChequeDate { get; set; }
        public string PD_PaidChequeNo { get; set; }
        public string PD_BankName { get; set; }
        public string CB_IsChqeueClear { get; set; }
        public string CB_PaidRemark { get; set; }
        public ViewMonthlyBillModel()
        {
        }
    }

    /// <summary>
    /// PUD_RequiredQTY and PUD_DespatchQTY are strings, so comparing them as numbers needs parsing
    /// first. Plain string comparison orders "10" before "9".
    /// </summary>
    public class PurchaseReqModel
    {
        public string PU_PURCHASENO { get; set; }
        public string CP_ORGANISATIONNAME { get; set; }
        public string PU_PURCHASDATE { get; set; }
        public string STS_NAME { get; set; }
        public string CP_EntrollmentNo { get; set; }
        public string PU_Remarks { get; set; }
        public string PU_ID { get; set; }
        public string IT_ID { get; set; }
        public string IT_Name { get; set; }
        public string STS_ID { get; set; }
        public string STS_Name { get; set; }
        public string PUD_RequiredQTY { get; set; }
        public string PUD_DespatchQTY { get; set; }
        public string PRM_ERROR { get; set; }
        public PurchaseReqModel()
        {
        }
    }

    /// <summary>
    /// A plain property bag: no property validates or formats its value, so coordinates in
    /// CP_Longitude and CP_Latitude and the MOUDocument content are stored exactly as set.
    /// </summary>
    public class ClientDetailModel
    {
        public string CP_ID { get; set; }
        public string CP_ClientID { get; set; }
        public string CP_CLientOldID { get; set; }
        public string CP_OrganisationName { get; set; }
        public string CYO_Name { get; set; }
        public string CP_CCY_ID { get; set; }
        public string CP_Address1 { get; set; }
        public string CP_Address2 { get; set; }
        public string CP_Address3 { get; set; }
        public string CP_CTY_City { get; set; }
        public string CP_Pincode { get; set; }
        public string CP_State { get; set; }
        public string CP_Country { get; set; }
        public string CP_Email1 { get; set; }
        public string CP_Email2 { get; set; }
        public string CP_Website { get; set; }
        public string CP_Phone1 { get; set; }
        public string CP_Phone2 { get; set; }
        public string CP_Phone3 { get; set; }
        public string CP_Fax { get; set; }
        public string CP_WCAddress1 { get; set; }
        public string CP_WCAddress2 { get; set; }
        public string CP_WCAddress3 { get; set; }
        public string CP_CTY_WCCity { get; set; }
        public string CP_WCPincode { get; set; }
        public string CP_WCState { get; set; }
        public string CP_WCCountry { get; set; }
        public string CP_WCPhone1 { get; set; }
        public string CP_WCPhone2 { get; set; }
        public string CP_AuthorizedName { get; set; }
        public string CP_Designation { get; set; }
        public string CP_BedsInstalled { get; set; }
        public string CP_AccountsInCharge { get; set; }
        public string CP_AccountContantNo { get; set; }
        public string CP_PurchaseInCharge { get; set; }
        public string CP_PurchaseContantNo { get; set; }
        public string CP_HKInCharge { get; set; }
        public string CP_HKContantNo { get; set; }
        public string CP_Longitude { get; set; }
        public string CP_Latitude { get; set; }
        public string CP_WSAccountsInCharge { get; set; }
        public string CP_WSAccountContantNo { get; set; }
        public string CP_WSPurchaseInCharge { get; set; }
        public string CP_WSPurchaseContantNo { get; set; }
        public string CP_WSHKInCharge { get; set; }
        public string CP_WSHKContantNo { get; set; }
        public string CTY_ID { get; set; }
        public string CTY_Code { get; set; }
        public string CTY_Name { get; set; }
        public string CCY_ID { get; set; }
        public string CCY_Code { get; set; }
        public string CCY_Name { get; set; }
        public string CP_City { get; set; }
        public string CP_WCCity { get; set; }
        public string MOUDocument { get; set; }
        public string MOUDocumentName { get; set; }

        public string CDM_ERROR { get; set; }

        public ClientDetailModel()
        {
        }

    }

    /// <summary>
    /// Unlike the other models, its error property starts as an empty string rather than null. On a
    /// fresh instance, string.IsNullOrEmpty and a plain == "" check therefore agree.
    /// </summary>
    public class BarCodeInformationModel
    {

        public string BCDI_ID { get; set; }
        public string BCD_Client_ID { get; set; }
        public string BCD_ID { get; set; }
        public string BCDB_ID { get; set; }
        public string BCDB_ColorCodeID { get; set; }
        public string BCDI_BarcodeText { get; set; }
        public string BCDI_Status { get; set; }
        public string BCDI_PreviousStatus { get; set; }
        public string BCDI_Weight { get; set; }
        public string BCDI_CollectionSystemDate { get; set; }
        public string BCDI_CollectionDateTime { get; set; }
        public string BCDI_CVD_ID { get; set; }
        public string BCD_Date { get; set; }
        public string BCDI_GenerationDateTime { get; set; }
        public string BCI_ERROR { get; set; } = string.Empty;
        public BarCodeInformationModel()
        {
        }

    }
}
namespace NorveTec.Screens.Bluetooth
{
    /// <summary>
    /// Holds the same names and values as AlraRia.Constants. Code in each namespace picks up its
    /// own copy, so a change must be made in both.
    /// </summary>
    class Constants
    {
        public Constants()
        {
        }

        /// <summary>
        /// TAG is a static field, not const, so code anywhere can reassign it at run time. The same
        /// holds for every value in this class.
        /// </summary>
        public static string TAG = "Arduino - Android";

        /// <summary>
        /// Values from different groups overlap: REQUEST_ENABLE_BT, MESSAGE_STATE_CHANGE and
        /// STATE_ERROR are all 1. A value is only meaningful when compared against members of its
        /// own group.
        /// </summary>
        public static int REQUEST_ENABLE_BT = 1;

        /// <summary>
        /// Message kinds run from 1 to 4 and are distinct from each other.
        /// </summary>
        public static int MESSAGE_STATE_CHANGE = 1;
        public static int MESSAGE_READ = 2;
        public static int MESSAGE_WRITE = 3;
        public static int MESSAGE_SNACKBAR = 4;

        /// <summary>
        /// Connection states run from 0 to 3, with STATE_ERROR at 1, between none and connecting. A
        /// check like state &gt;= STATE_CONNECTING therefore excludes both the initial and the
        /// error states.
        /// </summary>
        public static int STATE_NONE = 0; //Initial State
        public static int STATE_ERROR = 1; //Error
        public static int STATE_CONNECTING = 2; // Now initiating an outgoing connection
        public static int STATE_CONNECTED = 3; // Now connected

        /// <summary>
        /// Bluetooth SPP UUID
        /// </summary>
        public static Java.Util.UUID myUUID =
            Java.Util.UUID.FromString("00001101-0000-1000-8000-00805f9b34fb");

        /// <summary>
        /// EXTRA_DEVICE and CONNECTED_BT_DEVICE are key strings. SNACKBAR's value is "toast", not
        /// its own name, so a lookup must use the constant rather than the word snackbar.
        /// </summary>
        public static string EXTRA_DEVICE = "EXTRA_DEVICE";
        public static string SNACKBAR = "toast";

        /// <summary>
        /// REQUEST_SCAN is 11, distinct from REQUEST_ENABLE_BT (1), so one result handler can tell
        /// the two request codes apart.
        /// </summary>
        public static int REQUEST_SCAN = 11;
        public static string CONNECTED_BT_DEVICE = "ConnectedBTDevice";

    }
}
namespace NorveTec.Adapter
{
    /// <summary>
    /// Supplies one tile per entry of menu_title, pairs it with the image resource at the same
    /// index in menu_image, and tints the tile according to its title.
    /// </summary>
    public class MenuGridAdapter : BaseAdapter
    {
        /// <summary>
        /// menu_title drives Count, so menu_image must hold at least as many entries. Otherwise
        /// GetView's indexing throws for the extra positions, and GetView's own catch absorbs the
        /// exception.
        /// </summary>
        private List<String> menu_title;
        private Activity activity;
        private List<int> menu_image;
        public MenuGridAdapter(Activity activity, List<String> menu_title, List<int> menu_image)
        {
            this.activity = activity;
            this.menu_title = menu_title;
            this.menu_image = menu_image;
        }

        /// <summary>
        /// Uses the position as the ID, so IDs stay stable only while the list order does not
        /// change.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        /// <summary>
        /// Reuses a recycled convertView when one is given and reads its ViewHolder from Tag.
        /// Otherwise it inflates layout_menu_grid and caches the three child views in a new holder,
        /// which saves FindViewById calls on later binds.
        /// </summary>
        public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, global::Android.Views.ViewGroup parent)
        {
            try
            {
                ViewHolder holder;
                var inflater = activity.LayoutInflater;

                if (convertView == null)
                {
                    convertView = inflater.Inflate(Resource.Layout.layout_menu_grid, null);
                    holder = new ViewHolder();
                    holder.innerLinearLayout = (LinearLayout)convertView.FindViewById(Resource.Id.innerLinearLayout);
                    holder.txtViewTitle = (TextView)convertView.FindViewById(Resource.Id.txtView_title);
                    holder.imgViewFlag = (ImageView)convertView.FindViewById(Resource.Id.imgView_gridIcon);
                    // Storing the holder in Tag works because ViewHolder derives from
                    // Java.Lang.Object, the type View.Tag holds.
                    convertView.Tag = holder;
                }
                else
                {
                    holder = (ViewHolder)convertView.Tag;
                }
                holder.imgViewFlag.SetImageResource(menu_image[position]);
                holder.txtViewTitle.Text = menu_title[position];
                // Turns a null text into an empty string, which matches no case below.
                string titleName = holder.txtViewTitle.Text ?? "";

                // Matching is exact and case-sensitive: "Call Log" gets purple_portion, but "call
                // log" or a title with trailing spaces gets no background change. Several titles
                // share a color; for example, visit details and client profile both use
                // teal_portion.
                switch (titleName)
                {
                    case "View Visit Details":
                        holder.innerLinearLayout.SetBackgroundColor(this.activity.Resources.GetColor(Resource.Color.teal_portion));
                        break;
                    case "End of Day":
                        holder.innerLinearLayout.SetBackgroundColor(this.activity.Resources.GetColor(Resource.Color.soft_purple));
                        break;
                    case "Client Profile":
                        holder.innerLinearLayout.SetBackgroundColor(this.activity.Resources.GetColor(Resource.Color.teal_portion));
                        break;
                    case "Purchase Request":
                        holder.innerLinearLayout.SetBackgroundColor(this.activity.Resources.GetColor(Resource.Color.skype));
                        break;
                    case "Call Log":
                        holder.innerLinearLayout.SetBackgroundColor(this.activity.Resources.GetColor(Resource.Color.purple_portion));
                        break;
                    case "Adhoc-De tour":
                        holder.innerLinearLayout.SetBackgroundColor(this.activity.Resources.GetColor(Resource.Color.skype));
                        break;
                    case "View Monthly Bill":
                        holder.innerLinearLayout.SetBackgroundColor(this.activity.Resources.GetColor(Resource.Color.orange));
                        break;
                    case "Client Consolidated Report":
                        holder.innerLinearLayout.SetBackgroundColor(this.activity.Resources.GetColor(Resource.Color.soft_purple));
                        break;
                    case "Receipt of Bags Report":
                        holder.innerLinearLayout.SetBackgroundColor(this.activity.Resources.GetColor(Resource.Color.golden_soil));
                        break;
                    case "Barcode Weight Entry":
                        holder.innerLinearLayout.SetBackgroundColor(this.activity.Resources.GetColor(Resource.Color.orange));
                        break;
                }

            }
            catch (Exception ex)
            {
            }
            return convertView;
        }
        /// <summary>
        /// Caches the three child views of one tile and stays in that tile's Tag for as long as the
        /// view is recycled.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public ImageView imgViewFlag { get; set; }
            public TextView txtViewTitle { get; set; }
            public LinearLayout innerLinearLayout { get; set; }
        }

        /// <summary>
        /// The count comes from menu_title only.
        /// </summary>
        public override int Count
        {
            get
            {
                return menu_title.Count;
            }


        }

        /// <summary>
        /// Returns the position converted to a Java object, not the title or image.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }
    }
}
namespace AlraRia
{
    /// <summary>
    /// Shows a blocking error dialog as a side effect of construction; there is no separate Show
    /// call. Both the constructor and the dialog method catch every exception, so a failure to show
    /// the dialog produces no error.
    /// </summary>
    public class AlertMessage
    {
        private Context _context;
        private string _message;
        private string _exceptionTitle;
        private string _excetionDescription;
        private Type _className;
        private Activity _activity;
        /// <summary>
        /// Parameter order is description, message, title. The description decides the button label
        /// and may replace the message.
        /// </summary>
        public AlertMessage(Context context, string ExcetionDescription, string Message, string ExceptionTitle)
        {
            try
            {
                _context = context;
                _message = Message;
                _exceptionTitle = ExceptionTitle;
                _excetionDescription = ExcetionDescription;
                UnknownExceptionAlert(_context, _excetionDescription, _message, _exceptionTitle);
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Chooses the button label and message text, then builds and shows a non-cancelable
        /// platform AlertDialog. The title is used exactly as given.
        /// </summary>
        private void UnknownExceptionAlert(Context context, string ExcetionDescription, string _message, string _exceptionTitle)
        {
            try
            {
                string okBtn = string.Empty;
                #region Alert Message Content

                if (!string.IsNullOrEmpty(ExcetionDescription))
                {
                    // Each check upper-cases the description before looking for a fixed phrase, so
                    // matching ignores case. Example: "Server is busy, try later" contains SERVER
                    // IS BUSY, so the dialog shows that description as its text with the retry
                    // label. "Invalid input" matches nothing, so the passed message stays and the
                    // button reads close.
                    if (ExcetionDescription.ToUpper().Contains("UNABLE TO CONNECT REMOTE SERVER")
                        || ExcetionDescription.ToUpper().Contains("SERVER IS BUSY")
                        || ExcetionDescription.ToUpper().Contains("DATABASE CONNECTION FAILED")
                        || ExcetionDescription.ToUpper().Contains("TIMED-OUT EXPIRED")
                        || ExcetionDescription.ToUpper().Contains("DATABASE CONNECTION TIMED-OUT EXPIRED")
                        || ExcetionDescription.ToUpper().Contains("PLEASE RELOAD THE PAGE AGAIN")
                        || ExcetionDescription.ToUpper().Contains("UNKNOWN EXCEPTION"))
                    {
                        _message = ExcetionDescription;
                        okBtn = context.GetString(Resource.String.retry);
                    }
                    else
                    {
                        okBtn = context.GetString(Resource.String.close);
                    }
                }
                else
                {
                    // A null or empty description also gets the close label and keeps the passed
                    // message.
                    okBtn = context.GetString(Resource.String.close);
                }

                #endregion

                #region Alert Setting
                var builder = new Android.App.AlertDialog.Builder(context);
                builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                builder.SetTitle(_exceptionTitle);
                builder.SetMessage(_message);
                // Whatever its label, the button only disposes the builder. The dialog closes
                // because a button press dismisses it, and no retry action runs here.
                builder.SetPositiveButton(okBtn, (s, args) =>
                {
                    builder.Dispose();
                });
                var dialog = builder.Create();
                // With both cancel options off, tapping outside the dialog or pressing Back leaves
                // it open, so the button is the only way to close it.
                dialog.SetCanceledOnTouchOutside(false);
                dialog.SetCancelable(false);
                dialog.Show();
                #endregion
            }
            catch (Exception ex)
            {
            }
        }

    }


    /// <summary>
    /// Sets up preferences, connectivity, the web-service client and the local database in
    /// OnCreate. It also offers dialog, enable-state, layout and date helpers that use this
    /// activity as their Context.
    /// </summary>
    public class BaseActivity : AppCompatActivity
    {

        /// <summary>
        /// spData and spEditor point at the same private "AppData" preferences. Edits made through
        /// spEditor take effect only after they are committed or applied.
        /// </summary>
        public ISharedPreferences spData;
        public ISharedPreferencesEditor spEditor;
        /// <summary>
        /// Read once in OnCreate from "ServerconfigUrl", defaulting to an empty string. A later
        /// change in preferences is not seen until the field is reassigned.
        /// </summary>
        public string ServiceAddress;
        public ConnectivityManager ConnectivityManager;
        /// <summary>
        /// A snapshot taken in OnCreate. IsNetworkConnected refreshes it, so read it after that
        /// call to get a current value.
        /// </summary>
        public NetworkInfo ActiveConnection;
        /// <summary>
        /// Created at field initialization, before OnCreate runs, so it exists even before setup
        /// completes.
        /// </summary>
        public WebserviceSync Service = new WebserviceSync();
        public AlraRia.Screens.SQLite.SqliteDatabseHelper LocalDb;
        /// <summary>
        /// Starts as an empty list and is replaced in OnCreate by whatever LoadClientDetail
        /// returns.
        /// </summary>
        public List<LoginModel> ClientDetail = new List<LoginModel>();
        /// <summary>
        /// Order matters here. base.OnCreate runs first. ConnectivityManager must be set before
        /// ActiveConnection reads from it, spData before ServiceAddress and ClientDetail read
        /// preferences, and LocalDb before ClientDetail is loaded.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ConnectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
            spData = GetSharedPreferences("AppData", FileCreationMode.Private);
            spEditor = spData.Edit();
            ServiceAddress = spData.GetString("ServerconfigUrl", "");
            ActiveConnection = ConnectivityManager.ActiveNetworkInfo;
            LocalDb = new AlraRia.Screens.SQLite.SqliteDatabseHelper(this);
            // The key is read as "GloablClientID". When nothing is stored under it, an empty ID is
            // passed to LoadClientDetail.
            ClientDetail = LocalDb.LoadClientDetail(spData.GetString("GloablClientID", ""));
        }

        /// <summary>
        /// Re-queries the active network on every call and updates ActiveConnection. Returns false
        /// when there is no active network or it is not connected.
        /// </summary>
        public bool IsNetworkConnected()
        {
            ActiveConnection = ConnectivityManager.ActiveNetworkInfo;

            return (ActiveConnection != null && ActiveConnection.IsConnected);
        }

        /// <summary>
        /// Sets the field mandatory.
        /// as asterisk sign.
        /// </summary>
        /// <param name="textView">Text view.</param>
        public void SetMandatory(TextView textView)
        {
            try
            {
                // Appends a red asterisk through HTML, and the existing text becomes part of the
                // HTML source. Calling this twice on the same view adds a second asterisk.
                textView.TextFormatted = Android.Text.Html.FromHtml(textView.Text + " <font color=#FF0000>*</font>");
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sets Enabled on the view. Any TextView subclass, such as Button or EditText, also
        /// switches its text to black or to grey (#C2BFC1); other views only change Enabled.
        /// </summary>
        public void SetEnabled(View view, bool enabled = true)
        {
            try
            {
                view.Enabled = enabled;
                if (view is TextView)
                {
                    ((TextView)view).SetTextColor(Android.Graphics.Color.ParseColor(enabled ? "#000000" : "#C2BFC1"));
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Only recolors; Enabled is not changed on the layout or its children. It scans direct
        /// children in order and stops at the first TextView, so later and nested TextViews keep
        /// their color. With no TextView child, nothing happens.
        /// </summary>
        public void SetEnabled(RelativeLayout relativeLayout, bool enabled)
        {
            try
            {
                for (int i = 0; i < relativeLayout.ChildCount; i++)
                {
                    var textViewItem = relativeLayout.GetChildAt(i);
                    if (textViewItem is TextView)
                    {
                        ((TextView)textViewItem).SetTextColor(Android.Graphics.Color.ParseColor(enabled ? "#000000" : "#C2BFC1"));
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
            }

        }
        /// <summary>
        /// An int is taken as a string resource ID, and anything else is cast to string, so another
        /// type throws InvalidCastException, which is not caught here. The title comes from
        /// SupportActionBar, so the activity needs a support action bar.
        /// </summary>
        public void ShowAlert(object message)
        {
            var alert = new Android.Support.V7.App.AlertDialog.Builder(this);
            alert.SetTitle(this.SupportActionBar.Title);
            if (message is int)
            {
                alert.SetMessage((int)message);
            }
            else
            {
                alert.SetMessage((string)message);
            }
            // The OK handler is empty; pressing OK just dismisses the dialog.
            alert.SetPositiveButton(Resource.String.Ok, (senderAlert, arg) => { });
            alert.Create().Show();
        }

        /// <summary>
        /// The positive button is labeled RetryEngage and runs postiveAction, which defaults to
        /// disposing the builder. The Cancel button is added only when hasCancel is true.
        /// </summary>
        public void ShowActionAlert(string message, EventHandler<DialogClickEventArgs> postiveAction = null, bool hasCancel = true)
        {
            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
            builder.SetTitle(GetString(Resource.String.ErrorTitle));
            builder.SetMessage(message);

            if (postiveAction == null)
            {
                postiveAction = (s, args) =>
                {
                    builder.Dispose();
                };
            }
            builder.SetPositiveButton(GetString(Resource.String.RetryEngage), postiveAction);
            if (hasCancel)
            {
                builder.SetNegativeButton(GetString(Resource.String.Cancel), (s, args) =>
                {
                    builder.Dispose();
                });
            }
            builder.Create().Show();
        }

        /// <summary>
        /// Like ShowActionAlert, but both buttons always appear, each running a caller action or a
        /// default that disposes the builder.
        /// </summary>
        public void ShowDoubleActionAlert(string message, EventHandler<DialogClickEventArgs> postiveAction = null, EventHandler<DialogClickEventArgs> negativeAction = null)
        {
            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
            builder.SetTitle(GetString(Resource.String.ErrorTitle));
            builder.SetMessage(message);

            if (postiveAction == null)
            {
                postiveAction = (s, args) =>
                {
                    builder.Dispose();
                };
            }
            if (negativeAction == null)
            {
                negativeAction = (s, args) =>
                {
                    builder.Dispose();
                };
            }
            builder.SetPositiveButton(GetString(Resource.String.RetryEngage), postiveAction);
            builder.SetNegativeButton(GetString(Resource.String.Cancel), negativeAction);
            builder.Create().Show();
        }

        /// <summary>
        /// String overload of GetColor. ParseColor accepts forms like "#RRGGBB" or "#AARRGGBB" and
        /// throws for an unrecognised string, which is not caught here.
        /// </summary>
        public Android.Graphics.Color GetColor(string color)
        {
            return Android.Graphics.Color.ParseColor(color);
        }
        /// <summary>
        /// Sizes the list so every row shows at once. Each row is created fresh from the adapter,
        /// measured against the list's current width, and its height added to the total, so the
        /// cost grows with the row count. A list not yet laid out has width 0, so its rows are
        /// measured with no width to wrap in.
        /// </summary>
        public void SetListViewHeightBasedOnChildren(ListView listView)
        {

            IListAdapter listAdapter = listView.Adapter;
            if (listAdapter == null)
            {
                // pre-condition
                return;
            }


            int totalHeight = 0;
            // AtMost lets a row be narrower than the list. The height spec 0 is the unspecified
            // mode, so each row reports its natural height.
            int desiredWidth = View.MeasureSpec.MakeMeasureSpec(listView.Width, MeasureSpecMode.AtMost);
            for (int i = 0; i < listAdapter.Count; i++)
            {
                View listItem = listAdapter.GetView(i, null, listView);
                listItem.Measure(desiredWidth, 0);
                totalHeight += listItem.MeasuredHeight;
            }

            ViewGroup.LayoutParams parameters = listView.LayoutParameters;
            // Total height is the sum of the row heights plus one divider between each pair of
            // rows. For example, three rows of 100px with a 2px divider give 300 + 2 * 2 = 304px;
            // no rows give 0.
            parameters.Height = totalHeight + (listView.DividerHeight * Math.Max(0, listAdapter.Count - 1));
            listView.LayoutParameters = parameters;
            listView.RequestLayout();

        }
        /// <summary>
        /// Hides the soft keyboard using the focused view's window token; with no focused view it
        /// does nothing.
        /// </summary>
        public void CloseKeyPad()
        {
            try
            {
                var inputManager = (Android.Views.InputMethods.InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService);
                if (CurrentFocus != null)
                {
                    inputManager.HideSoftInputFromWindow(CurrentFocus.WindowToken,
                     Android.Views.InputMethods.HideSoftInputFlags.None);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Shows the message through ShowActionAlert without a Cancel button, and a service error
        /// replaces the text with a fixed network message. The button opens Login only when
        /// serviceErr is false and the message is exactly "Database Successfully Synchronized"; any
        /// other text just closes the dialog.
        /// </summary>
        public void UnknownExceptionAlert(string Message, string Title, bool serviceErr)
        {
            try
            {
                if (serviceErr)
                {
                    Message = "Synchronization Server Error. Please Check your Network Connection and Try again";
                }
                ShowActionAlert(Message, (s, args) =>
                {
                    if (!serviceErr && Message == "Database Successfully Synchronized")
                    {
                        var intent = new Intent(this, typeof(Login));
                        // NoHistory keeps Login out of the back stack once the user leaves it.
                        // Finish then closes this screen, so Back does not return here.
                        intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                        intent.AddFlags(ActivityFlags.NoHistory);
                        StartActivity(intent);
                        Finish();
                    }
                }, false);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Tries each listed pattern with the invariant culture: day-first dates with / or -, a
        /// year-first pattern with milliseconds, and month-first patterns with a 12-hour clock and
        /// AM/PM. The TryParseExact result is ignored, so an empty, null or unmatched string yields
        /// DateTime.MinValue instead of throwing. Callers that must detect failure have to compare
        /// against that value.
        /// </summary>
        public DateTime ParseDate(string date)
        {
            DateTime parsedDate;
            DateTime.TryParseExact(date, new string[] { "d/MM/yyyy", "d/M/yyyy", "dd/MM/yyyy", "dd/M/yyyy", "dd-MM-yyyy",
                "yyyy-MM-dd HH:mm:ss.fff","M/d/yyyy hh:mm:ss tt","MM/d/yyyy hh:mm:ss tt",
                "M/dd/yyyy hh:mm:ss tt","MM/dd/yyyy hh:mm:ss tt","M/dd/yyyy h:mm:ss tt", "dd-MM-yyyy hh:mm:ss", "dd-MM-yyyy HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDate);
            return parsedDate;
        }

        /// <summary>
        /// Returns the full month name in the device's current culture, so the text varies with the
        /// language setting. ParseDate, by contrast, uses the invariant culture.
        /// </summary>
        public String ToMonthName(DateTime dateTime)
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dateTime.Month);
        }
    }

    /// <summary>
    /// Holds the same names and values as NorveTec.Screens.Bluetooth.Constants. Code in each
    /// namespace picks up its own copy, so a change must be made in both.
    /// </summary>
    class Constants
    {
        public Constants()
        {
        }

        public static string TAG = "Arduino - Android";

        public static int REQUEST_ENABLE_BT = 1;

        public static int MESSAGE_STATE_CHANGE = 1;
        public static int MESSAGE_READ = 2;
        public static int MESSAGE_WRITE = 3;
        public static int MESSAGE_SNACKBAR = 4;

        /// <summary>
        /// STATE_NONE is 0, the default of an unassigned int field, so a state variable that was
        /// never set reads as STATE_NONE.
        /// </summary>
        public static int STATE_NONE = 0; //Initial State
        public static int STATE_ERROR = 1; //Error
        public static int STATE_CONNECTING = 2; // Now initiating an outgoing connection
        public static int STATE_CONNECTED = 3; // Now connected

        /// <summary>
        /// Bluetooth SPP UUID
        /// </summary>
        public static Java.Util.UUID myUUID =
            Java.Util.UUID.FromString("00001101-0000-1000-8000-00805f9b34fb");

        public static string EXTRA_DEVICE = "EXTRA_DEVICE";
        public static string SNACKBAR = "toast";

        /// <summary>
        /// REQUEST_SCAN (11) and REQUEST_ENABLE_BT (1) are this class's two request codes and never
        /// collide.
        /// </summary>
        public static int REQUEST_SCAN = 11;
        public static string CONNECTED_BT_DEVICE = "ConnectedBTDevice";

    }
}
