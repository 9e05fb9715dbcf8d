/*
 * Plugs the visit layout, list and BarCodeListAdapter into BarcodeListActivity. A cancel request
 * goes to ConfirmCancel with the row's model. A VIEW request shows BarcodeDetails in a dialog with
 * only a close button, and any other mode does nothing.
 */
using Android.App;
using Android.Widget;
using AlraRia.Adapter;
using NorveTec.BusinessLayer;

namespace AlraRia
{
    /// <summary>
    /// The client's barcodes with their dates; each row can be viewed or cancelled.
    /// </summary>
    [Activity(Exported = false, Label = "View Visit Details", Theme = "@style/CustomActionBarTheme")]
    public class VisitDetail : BarcodeListActivity
    {
        protected override int LayoutId => Resource.Layout.activity_visit_detail;
        protected override int ListViewId => Resource.Id.listView_visitBarcodes;
        protected override BaseAdapter CreateAdapter() => new BarCodeListAdapter(this, barcodeList);

        public void OnCancelItemClick(BarCodeInformationModel model, int position)
        {
            ConfirmCancel(model);
        }

        public void ScanDialog(string mode, BarCodeInformationModel model, int position)
        {
            if (mode == "VIEW")
            {
                new Android.Support.V7.App.AlertDialog.Builder(this)
                    .SetTitle("Barcode")
                    .SetMessage(BarcodeDetails(model))
                    .SetPositiveButton(GetString(Resource.String.close), (s, args) => { })
                    .Show();
            }
        }
    }
}
