/*
 * Plugs the weight layout, list and BarcodeWeightListAdapter into BarcodeListActivity and adds the
 * weight dialog. The dialog's edit box is kept in a field so that OnActivityResult can put the
 * reading returned by BluetoothActivity under REQUEST_WEIGHT into it. Save hands the box's text to
 * SaveWeight.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using AlraRia.Adapter;
using AlraRia.Bluetooth;
using NorveTec.BusinessLayer;

namespace AlraRia
{
    /// <summary>
    /// Weighs the client's bags: a row's dialog takes the weight from the Bluetooth scale or by
    /// hand and saves it.
    /// </summary>
    [Activity(Exported = false, Label = "Barcode Weight Entry", Theme = "@style/CustomActionBarTheme")]
    public class BarcodeWeightActivity : BarcodeListActivity
    {
        private const int REQUEST_WEIGHT = 21;
        /// <summary>
        /// Holds the box of the last dialog opened, so a scale reading lands in the newest dialog;
        /// it is null before any dialog opens.
        /// </summary>
        private EditText editTxt_dialog_weight;

        protected override int LayoutId => Resource.Layout.activity_barcode_weight;
        protected override int ListViewId => Resource.Id.listView_barcodeWeight;
        protected override BaseAdapter CreateAdapter() => new BarcodeWeightListAdapter(this, barcodeList);

        public void OnCancelItemClick(int position)
        {
            // The position indexes barcodeList directly, so it must match the adapter's row order.
            ConfirmCancel(barcodeList[position]);
        }

        public void BarcodeDialog(string mode, BarCodeInformationModel model, int position)
        {
            // Only VIEW opens a dialog; every other mode returns without doing anything.
            if (mode != "VIEW")
            {
                return;
            }
            var view = LayoutInflater.Inflate(Resource.Layout.dialog_barcode_weight, null);
            view.FindViewById<TextView>(Resource.Id.txt_dialog_details).Text = BarcodeDetails(model);
            editTxt_dialog_weight = view.FindViewById<EditText>(Resource.Id.editTxt_dialog_weight);
            editTxt_dialog_weight.Text = model.BCDI_Weight;
            // At most 4 digits before the point and 2 after it.
            editTxt_dialog_weight.TextChanged += (s, e) => editTxt_dialog_weight.ToLimitEditText(4, 2);
            view.FindViewById<Button>(Resource.Id.btn_dialog_weigh).Click += (s, e) =>
                StartActivityForResult(new Intent(this, typeof(BluetoothActivity)), REQUEST_WEIGHT);
            // Save reads the box at press time, so a reading filled in by OnActivityResult is what
            // gets saved. Close only closes the dialog.
            new Android.Support.V7.App.AlertDialog.Builder(this)
                .SetTitle("Barcode Weight")
                .SetView(view)
                .SetPositiveButton("Save", (s, args) => SaveWeight(model, editTxt_dialog_weight.Text))
                .SetNegativeButton(GetString(Resource.String.close), (s, args) => { })
                .Show();
        }

        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A cancelled scan, another request code or no dialog opened yet leaves the box
            // unchanged; otherwise the box gets the result extra.
            if (requestCode == REQUEST_WEIGHT && resultCode == Result.Ok && editTxt_dialog_weight != null)
            {
                editTxt_dialog_weight.Text = data.GetStringExtra("result");
            }
        }
    }
}
