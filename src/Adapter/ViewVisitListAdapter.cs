/*
 * Binds visit records to list rows that show the visit date, a remark and a missed reason. The
 * background colour and arrow image for each row are taken directly from the record. GetView
 * inflates a fresh row on every call and attaches a ViewHolder to its Tag. Date parsing is handed
 * to the hosting activity when that activity is a BaseActivity. The remark and reason lines
 * collapse when empty. Exceptions during binding are caught, and the row is returned as far as it
 * was filled.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using NorveTec.BusinessLayer;

namespace AlraRia.Adapter
{
    public class ViewVisitListAdapter : BaseAdapter<ViewVisitModel>
    {
        /// <summary>
        /// Groups the row's child views. Here a new holder is built for every row rather than read
        /// back from a recycled one.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public TextView txtViewVistDate { get; set; }
            public TextView txtViewRemark { get; set; }
            public TextView txtViereason { get; set; }
            public ImageView img_arrow { get; set; }
            public RelativeLayout relativeLayoutBG { get; set; }
        }
        private List<string> menu_title;
        private Activity activity;
        private List<ViewVisitModel> _items;

        public ViewVisitListAdapter(Activity activity, List<ViewVisitModel> items)
        {
            this.activity = activity;
            _items = items;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                LayoutInflater inflator = this.activity.LayoutInflater;

                // The incoming convertView is replaced, so each call creates a new row view.
                convertView = inflator.Inflate(Resource.Layout.ViewDistWiseVisitsSummaryRow, null);
                ViewHolder holder = new ViewHolder();
                holder.relativeLayoutBG = convertView.FindViewById<RelativeLayout>(Resource.Id.relativeLayoutBG);
                holder.txtViewVistDate = convertView.FindViewById<TextView>(Resource.Id.txtViewVistDate);
                holder.txtViewRemark = convertView.FindViewById<TextView>(Resource.Id.txtViewRemark);
                holder.txtViereason = convertView.FindViewById<TextView>(Resource.Id.txtViereason);
                holder.img_arrow = convertView.FindViewById<ImageView>(Resource.Id.img_arrow);

                convertView.Tag = holder;
                // Only the empty string skips parsing. An empty date is shown as is.
                if (_items[position].CV_VISITDATE!="")
                {
                    // This default is kept when the activity is not a BaseActivity, so the row
                    // then shows today's date instead of the stored one.
                    System.DateTime visitDate = System.DateTime.Now.Date;
                    var baseActivity = this.activity as BaseActivity;
                    if (baseActivity != null)
                    {
                        visitDate = baseActivity.ParseDate(_items[position].CV_VISITDATE);
                    }
                                       
                    holder.txtViewVistDate.Text = visitDate.ToString("dd/MM/yyyy");
                }
                else
                {
                    holder.txtViewVistDate.Text = _items[position].CV_VISITDATE;
                }
                
                if ((_items[position].CV_REMARK??"") != "")
                {
                    holder.txtViewRemark.Visibility = ViewStates.Visible;
                    holder.txtViewRemark.Text = _items[position].CV_REMARK;
                }
                else
                {
                    // Gone removes the line from the layout so the row shrinks, rather than
                    // leaving a blank gap.
                    holder.txtViewRemark.Visibility = ViewStates.Gone;
                    holder.txtViewRemark.Text = "";
                }
                if ((_items[position].CVD_MISSEDREASON??"") != "")
                {
                    holder.txtViereason.Visibility = ViewStates.Visible;
                    holder.txtViereason.Text =_items[position].CVD_MISSEDREASON;
                }
                else
                {
                    holder.txtViereason.Text = "";
                    holder.txtViereason.Visibility= ViewStates.Gone;
                }
                // BackGround must be a string Color.ParseColor accepts, such as "#RRGGBB".
                // Anything else throws, and the catch leaves the arrow image unset.
                convertView.SetBackgroundColor(Android.Graphics.Color.ParseColor(_items[position].BackGround));

                // The arrow's Tag holds the row position, so code reading that view's Tag can
                // index back into the records.
                holder.img_arrow.Tag = position;
                // ArrowColor is used as a drawable resource id.
                holder.img_arrow.SetImageResource(_items[position].ArrowColor);
            }
            catch (System.Exception)
            {
                
            }
            return convertView;
        }

        public override ViewVisitModel this[int position]
        {
            get { return _items[position]; }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override long GetItemId(int position)
        {
            try
            {
                return position;
            }
            catch (System.Exception)
            {
            }
            return 0;
        }
        public void add(ViewVisitModel item)
        {
            try
            {
                // Appends to the caller's list and asks the list view to redraw.
                _items.Add(item);
                NotifyDataSetChanged();
            }
            catch (System.Exception)
            {
            }
        }
        public void clear()
        {
            // Empties the shared list without notifying the list view.
            try
            {
                _items.Clear();
            }
            catch (System.Exception)
            {
            }
        }
    }
}
