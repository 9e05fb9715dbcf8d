/*
 * Shows a list of barcode readings, one row per BarCodeInformationModel with its barcode text, its
 * weight, a cancel icon and a save button. GetView builds a new row on every call and picks which
 * weight field is visible from the type of the host activity. It wires the row's controls to call
 * back into that host with the row's position, and the host decides what removing or opening an
 * entry means.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using NorveTec.BusinessLayer;

namespace AlraRia.Adapter
{
    public class BarcodeWeightListAdapter : BaseAdapter
    {
        Activity context;
        List<BarCodeInformationModel> list;
        public BarcodeWeightListAdapter(Activity context, List<BarCodeInformationModel> list)
        {
            this.context = context;
            this.list = list;
        }

        /// <summary>
        /// Returns the position itself wrapped as a Java object, not the BarCodeInformationModel at
        /// that position.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// No convertView reuse: a fresh row is inflated each call, so the click handlers below are
        /// attached once per row view and never pile up.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.item_barcode_weight, parent, false);
            // etCount is an EditText, which is a TextView, so it fits the TextView variable.
            TextView txtBarcode = view.FindViewById<TextView>(Resource.Id.txtnumber),
txtQuantity = view.FindViewById<EditText>(Resource.Id.etCount),
             txtQuantityList = view.FindViewById<TextView>(Resource.Id.txtCount);

            ImageView cancel = view.FindViewById<ImageView>(Resource.Id.cancel);
            Button save = view.FindViewById<Button>(Resource.Id.save);
            // In BarcodeWeightActivity the weight shows read-only in the countlist section; any
            // other host gets the editable etCount field. Both paths fix the row height at 300
            // pixels.
            if (context is BarcodeWeightActivity)
            {
                view.FindViewById(Resource.Id.count).Visibility = ViewStates.Gone;
                view.FindViewById(Resource.Id.countlist).Visibility = ViewStates.Visible;
                var layoutParams = view.LayoutParameters;
                layoutParams.Height = 300;
                view.LayoutParameters = layoutParams;
            }
            else
            {
                view.FindViewById(Resource.Id.countlist).Visibility = ViewStates.Gone;
                view.FindViewById(Resource.Id.count).Visibility = ViewStates.Visible;
                var layoutParams = view.LayoutParameters;
                layoutParams.Height = 300;
                view.LayoutParameters = layoutParams;
            }
            txtBarcode.Text = list[position].BCDI_BarcodeText;
            txtBarcode.Selected = true;
            // Both weight fields get the same value; only one of them is visible.
            txtQuantity.Text = list[position].BCDI_Weight;
            txtQuantity.Selected = true;
            txtQuantityList.Text = list[position].BCDI_Weight;
            txtQuantityList.Selected = true;


            // Keeping the cancel icon unfocusable lets the list row still take item clicks while
            // the icon handles its own taps.
            cancel.Focusable = false;
            cancel.FocusableInTouchMode = false;
            cancel.Clickable = true;

            // position is captured for this row, and the host activity removes or handles the
            // entry at that index.
            cancel.Click += (a, b) =>
            {
                try
                {
                    if(context is BarcodeWeightActivity)
                        ((BarcodeWeightActivity)context).OnCancelItemClick(position);
                    if(context is BarcodeWeightListActivity)
                        ((BarcodeWeightListActivity)context).OnCancelItemClick(position);
                }
                catch (Exception ex)
                {
                    
                }
            };
            // In BarcodeWeightActivity, save opens the entry dialog in "VIEW" mode with the model
            // and its index; in BarcodeWeightListActivity the tap is passed on as an item click.
            save.Click += (a, b) =>
            {
                if (context is BarcodeWeightActivity)
                    ((BarcodeWeightActivity)context).BarcodeDialog("VIEW", list[position],position);
                if (context is BarcodeWeightListActivity)
                    ((BarcodeWeightListActivity)context).OnItemClick(position);
            };

            return view;
        }

        public override int Count
        {
            get
            {
                return list.Count;
            }
        }
    }
}
