/*
 * Builds one screen that stacks a caption and a ListView for each of nine adapters. All of them
 * are fed from five WebserviceSync fetches made in OnCreate for ClientId. Show keeps every
 * ListView in Lists under the adapter's name, which is how the driving program finds rows to
 * click. The activity is also the button listener of three adapters, and each handler adds a line
 * to Events for the caller to print and clear. PurchaseItems and Suggestions stay public so the
 * driver can reach the detail adapter and the auto-complete filter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlraRia;
using AlraRia.Adapter;
using AlraRia.Screens.WebService;
using Android.OS;
using Android.Widget;
using NorveTec.BusinessLayer;

namespace AlraRia.Examples
{
    /// <summary>
    /// One screen with a ListView for each adapter whose own screen is not in this project. The
    /// rows come from the service with the matching WebserviceSync call; the adapters' listeners
    /// are handed in as their screens would.
    /// </summary>
    public class ListsActivity : BaseActivity, CallLogDownloadAdapter.CustomButtonListener, DownloadListAdapter.CustomButtonListener, PurchaseReqDetailAdapter.CustomButtonRemoveListener
    {
        /// <summary>
        /// Static, so a value set before the activity exists, as Program's --client does, reaches
        /// the CP_ClientID parameter of every fetch below.
        /// </summary>
        public static string ClientId = "CL0001";
        /// <summary>
        /// Attachments are written here. Program may replace it with --downloads, and it creates
        /// the folder before any click.
        /// </summary>
        public static string DownloadFolder = Path.GetTempPath();
        public readonly List<string> Events = new List<string>();
        /// <summary>
        /// A repeated name would overwrite the entry while both lists stay on screen, so each Show
        /// call uses its own name.
        /// </summary>
        public readonly Dictionary<string, ListView> Lists = new Dictionary<string, ListView>();
        public PurchaseReqDetailAdapter PurchaseItems;
        public BarcodeAutoCompleteAdapter Suggestions;
        private LinearLayout root;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            root = new LinearLayout();
            SetContentView(root);
            var sync = new WebserviceSync();
            // The same one-name, one-value parameter pair goes to all five calls; only the method
            // name differs.
            string[] client = { "CP_ClientID" };
            object[] id = { ClientId };
            var callLogs = sync.GetCallLogDatasetParam(ServiceAddress, "GetCallLogList", client, id);
            var bills = sync.GetBillDatasetParam(ServiceAddress, "GetBillList", client, id);
            var purchases = sync.GetPurchaseDatasetParam(ServiceAddress, "GetPurchaseRequestList", client, id);
            var visits = sync.GetViewVisitDatasetParam(ServiceAddress, "GetVisitList", client, id);
            var barcodes = sync.GetBarCodeDatasetParam(ServiceAddress, "GetBarcodeList", client, id);

            Show("CalLogAdapter", new CalLogAdapter(this, callLogs, "CL"));
            var attachments = new CallLogDownloadAdapter(this, callLogs);
            attachments.setCustomButtonListner(this);
            Show("CallLogDownloadAdapter", attachments);
            var billDownloads = new DownloadListAdapter(this, bills);
            billDownloads.setCustomButtonListner(this);
            Show("DownloadListAdapter", billDownloads);
            Show("ViewMonthlyBillPaymentAdapter", new ViewMonthlyBillPaymentAdapter(this, bills));
            // One row per purchase request. GroupBy keeps first-seen order and First takes each
            // group's earliest row, so rows with PU_ID A, B, A give A then B. The detail adapter
            // below gets every row.
            Show("PurchaseReqAdapter", new PurchaseReqAdapter(this, purchases.GroupBy(p => p.PU_ID).Select(g => g.First()).ToList()));
            PurchaseItems = new PurchaseReqDetailAdapter(this, purchases);
            PurchaseItems.setCustomButtonListner(this);
            Show("PurchaseReqDetailAdapter", PurchaseItems);
            Show("ViewVisitListAdapter", new ViewVisitListAdapter(this, visits));
            // The auto-complete adapter gets only the barcode texts, while the dialog adapter at
            // the end gets the full models; both use the same row layout and text view id.
            Suggestions = new BarcodeAutoCompleteAdapter(this, Resource.Layout.BarcodeListDialogsearch_list, Resource.Id.txtBarcode, barcodes.Select(b => b.BCDI_BarcodeText).ToList());
            Show("BarcodeAutoCompleteAdapter", Suggestions);
            Show("BarcodeListDialogAdapter", new BarcodeListDialogAdapter(this, Resource.Layout.BarcodeListDialogsearch_list, Resource.Id.txtBarcode, barcodes));
        }

        private void Show(string name, IListAdapter adapter)
        {
            // Program's Section finds a list's text by this exact caption, so the two formats must
            // match.
            root.AddView(new TextView { Text = "-- " + name + " --" });
            var list = new ListView { Adapter = adapter };
            Lists[name] = list;
            root.AddView(list);
        }

        /// <summary>A call log's attachment: the base64 text is written to a file.</summary>
        void CallLogDownloadAdapter.CustomButtonListener.onButtonClickListner(int position, string FileName, string ImageString)
        {
            var path = Path.Combine(DownloadFolder, FileName);
            // FromBase64String throws on text that is not base64, and then nothing is written or
            // logged. An existing file of the same name is overwritten.
            File.WriteAllBytes(path, Convert.FromBase64String(ImageString));
            Events.Add("downloaded " + path);
        }

        void DownloadListAdapter.CustomButtonListener.onButtonClickListner(int position, string Year, string Month)
        {
            // Only the request is logged; no file is fetched for a bill.
            Events.Add("bill download asked for " + Month + " " + Year);
        }

        void PurchaseReqDetailAdapter.CustomButtonRemoveListener.onButtonClickListner(int position, string itemName)
        {
            // The row is removed through the adapter before the event is logged, so the printed
            // event follows the change.
            PurchaseItems.Remove(position);
            Events.Add("removed " + itemName);
        }
    }
}
