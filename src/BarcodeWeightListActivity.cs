/*
 * Fills the inherited barcode list screen with its own layout, list view and a weight-entry
 * adapter, then acts on clicked rows by position: cancel goes to ConfirmCancel, and save passes
 * the row's typed weight to SaveWeight.
 */
using Android.App;
using Android.Widget;
using AlraRia.Adapter;

namespace AlraRia
{
    /// <summary>
    /// Receipt of bags: each row's weight is typed in the row and saved with its own button.
    /// </summary>
    [Activity(Exported = false, Label = "Receipt of Bags Report", Theme = "@style/CustomActionBarTheme")]
    public class BarcodeWeightListActivity : BarcodeListActivity
    {
        protected override int LayoutId => Resource.Layout.activity_barcode_weight_list;
        protected override int ListViewId => Resource.Id.listView_barcodeWeightList;
        protected override BaseAdapter CreateAdapter() => new BarcodeWeightListAdapter(this, barcodeList);

        public void OnCancelItemClick(int position)
        {
            ConfirmCancel(barcodeList[position]);
        }

        public void OnItemClick(int position)
        {
            // GetChildAt counts only visible rows, so position 12 with row 10 first visible maps
            // to child 2.
            var row = listView.GetChildAt(position - listView.FirstVisiblePosition);
            SaveWeight(barcodeList[position], row.FindViewById<EditText>(Resource.Id.etCount).Text);
        }
    }
}
