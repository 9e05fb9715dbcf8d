/*
 * Gives the barcode screens a shared load-and-edit flow. OnCreate shows the subclass's layout,
 * finds its ListView and starts OnLineLoadBarcodeData. That task's background step fetches the
 * client's barcodes, and its UI step replaces barcodeList and builds the adapter through
 * CreateAdapter. ConfirmCancel and SaveWeight change rows in barcodeList and refresh through the
 * adapter field, which stays null until a load succeeds, so they rely on the list having loaded.
 * SaveWeight also starts OnLineSaveWeight, which only reports a failed save.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using NorveTec.BusinessLayer;

namespace AlraRia
{
    /// <summary>
    /// What the three barcode screens share: the logged-in client's barcodes loaded off the UI
    /// thread into a ListView, cancelling a row, the barcode's details and saving a weight.
    /// </summary>
    public abstract class BarcodeListActivity : BaseActivity
    {
        /// <summary>
        /// Replaced, not filled, when a load succeeds, so the adapter is created after the swap to
        /// see the new list.
        /// </summary>
        protected List<BarCodeInformationModel> barcodeList = new List<BarCodeInformationModel>();
        protected ListView listView;
        /// <summary>
        /// Null until a load succeeds; on an error reply it keeps its earlier value.
        /// </summary>
        private BaseAdapter adapter;

        protected abstract int LayoutId { get; }
        protected abstract int ListViewId { get; }
        protected abstract BaseAdapter CreateAdapter();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The layout must be in place before the ListView can be found by ListViewId.
            SetContentView(LayoutId);
            listView = FindViewById<ListView>(ListViewId);
            new OnLineLoadBarcodeData(this).Execute();
        }

        /// <summary>
        /// Asks first; the row leaves the list only when the user confirms.
        /// </summary>
        protected void ConfirmCancel(BarCodeInformationModel model)
        {
            ShowDoubleActionAlert("Do you want to cancel the barcode " + model.BCDI_BarcodeText + "?", (s, args) =>
            {
                // List.Remove drops the first element equal to the model, then the adapter redraws
                // from the same list.
                barcodeList.Remove(model);
                adapter.NotifyDataSetChanged();
            });
        }

        protected string BarcodeDetails(BarCodeInformationModel model)
        {
            // The date shown depends on the status. R uses the collection time, and G uses the
            // generation time unless it is empty. Anything else, including G with an empty
            // generation time, uses BCD_Date.
            return "Barcode: " + model.BCDI_BarcodeText + "\nStatus: " + model.BCDI_Status + "\nWeight: " + model.BCDI_Weight
                + "\nDate: " + ParseDate(model.BCDI_Status == "R" ? model.BCDI_CollectionDateTime
                    : model.BCDI_Status == "G" && model.BCDI_GenerationDateTime != "" ? model.BCDI_GenerationDateTime : model.BCD_Date).ToString("dd-MM-yyyy");
        }

        /// <summary>
        /// Puts the weight in the row, sends it with SaveBarcodeWeight and shows the list again.
        /// </summary>
        protected void SaveWeight(BarCodeInformationModel model, string weight)
        {
            // The row keeps the parsed number's ToString rather than the typed text, and that same
            // string is what gets sent.
            model.BCDI_Weight = weight.ToDouble2().ToString();
            adapter.NotifyDataSetChanged();
            // The row already shows the new weight when the save starts; a failed save raises an
            // alert but leaves the row changed.
            new OnLineSaveWeight(this, model.BCDI_ID, model.BCDI_Weight).Execute();
        }

        public class OnLineLoadBarcodeData : AsyncTask<Java.Lang.Void, Java.Lang.Void, Java.Lang.Void>
        {
            private BarcodeListActivity _Activity;
            private ProgressDialog _progressDialog;
            private List<BarCodeInformationModel> result;

            public OnLineLoadBarcodeData(BarcodeListActivity activity)
            {
                _Activity = activity;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                _progressDialog = new ProgressDialog(_Activity);
                _progressDialog.SetMessage("Loading...");
                _progressDialog.SetCancelable(false);
                _progressDialog.Show();
            }

            protected override Java.Lang.Void RunInBackground(params Java.Lang.Void[] @params)
            {
                // The client id comes from the AppData key that Login writes, spelled
                // GloablClientID; when it is missing, an empty id is sent.
                result = _Activity.Service.GetBarCodeDatasetParam(_Activity.ServiceAddress, "GetBarcodeList", new[] { "CP_ClientID" }, new object[] { _Activity.spData.GetString("GloablClientID", "") });
                return null;
            }

            protected override void OnPostExecute(Java.Lang.Void unused)
            {
                base.OnPostExecute(unused);
                _progressDialog.Dismiss();
                // BCI_ERROR starts empty, not null, so emptiness is what marks a good row.
                if (result != null && result.Count > 0 && !string.IsNullOrEmpty(result[0].BCI_ERROR))
                {
                    string error = result[0].BCI_ERROR.Replace("ErrorMsg", "");
                    new AlertMessage(_Activity, error, error, _Activity.GetString(Resource.String.ErrorTitle));
                    // Returning here leaves barcodeList and adapter as they were, so a failed
                    // first load leaves the list empty with no adapter.
                    return;
                }
                // A null result is treated as no rows rather than as an error.
                _Activity.barcodeList = result ?? new List<BarCodeInformationModel>();
                _Activity.adapter = _Activity.CreateAdapter();
                _Activity.listView.Adapter = _Activity.adapter;
            }
        }

        public class OnLineSaveWeight : AsyncTask<Java.Lang.Void, Java.Lang.Void, Java.Lang.Void>
        {
            private BarcodeListActivity _Activity;
            private string barcodeId, weight, resultString;

            public OnLineSaveWeight(BarcodeListActivity activity, string barcodeId, string weight)
            {
                _Activity = activity;
                this.barcodeId = barcodeId;
                this.weight = weight;
            }

            protected override Java.Lang.Void RunInBackground(params Java.Lang.Void[] @params)
            {
                resultString = _Activity.Service.GetStringDeserializedParms(_Activity.ServiceAddress, "SaveBarcodeWeight", new[] { "BCDI_ID", "BCDI_Weight" }, new object[] { barcodeId, weight });
                return null;
            }

            protected override void OnPostExecute(Java.Lang.Void unused)
            {
                base.OnPostExecute(unused);
                // Any reply containing ErrorMsg is shown with that marker removed; any other reply
                // is taken as success with nothing shown.
                if (resultString.Contains("ErrorMsg"))
                {
                    string error = resultString.Replace("ErrorMsg", "");
                    new AlertMessage(_Activity, error, error, _Activity.GetString(Resource.String.ErrorTitle));
                }
            }
        }
    }
}
