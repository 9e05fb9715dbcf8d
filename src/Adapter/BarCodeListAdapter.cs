/*
 * Two adapters turn caller-held lists into list rows. BarCodeListAdapter builds a new equipment
 * row for each position and picks which date to show from the barcode status. It sends taps on the
 * row image and the scan button back to the VisitDetail screen that owns it.
 * CallLogDownloadAdapter reuses rows through a ViewHolder kept in the view's Tag and shows each
 * call-log note with its date and attachment. It reports taps on the download icon to a listener
 * set with setCustomButtonListner. Both adapters keep the list reference they are given, so their
 * rows follow that list once the view is redrawn.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using NorveTec.BusinessLayer;
using System;
using System.Collections.Generic;

namespace AlraRia.Adapter
{
    /// <summary>
    /// The context must be the VisitDetail screen, because GetView calls its ParseDate,
    /// OnCancelItemClick and ScanDialog methods.
    /// </summary>
    public class BarCodeListAdapter : BaseAdapter
    {
        VisitDetail context;
        /// <summary>
        /// This is the caller's own list, not a copy, so rows and Count follow whatever it holds
        /// when the list view redraws.
        /// </summary>
        List<BarCodeInformationModel> list;
        public BarCodeListAdapter(VisitDetail context, List<BarCodeInformationModel> list)
        {
            this.context = context;
            this.list = list;
        }
        /// <summary>
        /// Returns the position rather than the record; anything needing the record reads list at
        /// that index, as the click handlers below do.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new row is inflated on every call and convertView is ignored, so the handlers
            // attached below belong to this row alone and never pile up on a reused view.
            View row = LayoutInflater.From(context).Inflate(Resource.Layout.list_row_Equipment, parent, false);
            TextView txt_Description = row.FindViewById<TextView>(Resource.Id.list_row_txt_description);
            EditText Qty = row.FindViewById<EditText>(Resource.Id.txtview_quantity);
            TextView date = row.FindViewById<TextView>(Resource.Id.list_row_txt_Date);
            ImageView list_row_img1 = row.FindViewById<ImageView>(Resource.Id.list_row_img1);
            Button Scanbtn = row.FindViewById<Button>(Resource.Id.Scanbtn);

            txt_Description.Text = list[position].BCDI_BarcodeText;
            txt_Description.Selected = true;
            // The weight is placed in an editable buffer so the quantity field can be edited in
            // place.
            Qty.SetText(list[position].BCDI_Weight, TextView.BufferType.Editable);
            // Status "R" shows the collection time, and "G" shows the generation time when it is
            // not empty. Every other case, including "G" with an empty generation time, falls back
            // to BCD_Date. All three are parsed by VisitDetail.ParseDate and printed day first as
            // dd-MM-yyyy.
            if (list[position].BCDI_Status == "R")
            {
                date.Text = context.ParseDate(list[position].BCDI_CollectionDateTime).ToString("dd-MM-yyyy");
            }
            else if (list[position].BCDI_Status == "G" && list[position].BCDI_GenerationDateTime != "")
            {
                date.Text = context.ParseDate(list[position].BCDI_GenerationDateTime).ToString("dd-MM-yyyy");
            }
            else
                date.Text = context.ParseDate(list[position].BCD_Date).ToString("dd-MM-yyyy");

            // Keeping the image unfocusable stops it taking focus from the row, so the list can
            // still deliver item clicks while the image handles its own tap.
            list_row_img1.Focusable = false;
            list_row_img1.FocusableInTouchMode = false;
            list_row_img1.Clickable = true;
            // The captured position stays correct because this row is never reused. Any exception
            // from OnCancelItemClick is swallowed, so a failed call leaves the row unchanged.
            list_row_img1.Click += delegate
            {
                try
                {
                    context.OnCancelItemClick(list[position], position);
                }
                catch (Exception)
                { }
            };

            Scanbtn.Click += delegate
            {
                // Opens the scan dialog in "VIEW" mode with this row's record and its position.
                context.ScanDialog("VIEW", list[position], position);
            };
            return row;
        }

        public override int Count
        {
            get
            {
                return list.Count;
            }
        }

    }
    /// <summary>
    /// Call Log Adapter...
    /// </summary>
    public class CallLogDownloadAdapter : BaseAdapter<CallLogModel>
    {
        Activity activity;
        List<CallLogModel> _items;

        public CallLogDownloadAdapter(Activity activity, List<CallLogModel> items)
        {
            this.activity = activity;
            this._items = items;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder view;
            try
            {
                LayoutInflater inflater = activity.LayoutInflater;
                // A row is inflated and its views looked up only when convertView is null;
                // otherwise the holder in Tag supplies them. Because of this, every field below
                // must be set or cleared on each bind.
                if (convertView == null)
                {
                    convertView = inflater.Inflate(Resource.Layout.list_calllog_row, null);
                    view = new ViewHolder();
                    view.txtViewDate = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_time);
                    view.txtViewNotes = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_Subject);
                    view.downLoadimg = convertView.FindViewById<ImageView>(Resource.Id.list_row_img1);
                    view.txtViewAttachment = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_att);

                    convertView.Tag = view;
                }
                else
                {
                    view = (ViewHolder)convertView.Tag;
                }

                // A null or empty update time clears the date text, so a recycled row does not
                // keep the previous record's date.
                if ((_items[position].CLN_UpdatedOn ?? "") != "")
                {
                    // The update time is read as dd/MM/yyyy and written back in the same format.
                    // The text size is set in pixels from the textSizeXSmall dimension.
                    view.txtViewDate.Text = _items[position].CLN_UpdatedOn.ToDate("dd/MM/yyyy").ToString("dd/MM/yyyy");
                    view.txtViewDate.SetTextSize(Android.Util.ComplexUnitType.Px, activity.Resources.GetDimensionPixelSize(Resource.Dimension.textSizeXSmall));
                }
                else
                {
                    view.txtViewDate.Text = "";
                }
                view.txtViewNotes.Text = _items[position].CLN_Notes;
                view.txtViewNotes.SetTextColor(activity.Resources.GetColor(Resource.Color.colorBlack));

                // A present attachment name enables the download icon and shows the name. A
                // missing one greys and disables the icon and sets the name view to Gone. Both
                // branches set the icon, its enabled state and the visibility, so a reused row
                // never keeps the previous record's state.
                if ((_items[position].CLN_AttachmentName ?? "") != "")
                {
                    view.downLoadimg.SetImageResource(Resource.Drawable.download);
                    view.downLoadimg.Enabled = true;
                    view.txtViewAttachment.Visibility = ViewStates.Visible;
                    view.txtViewAttachment.Text = _items[position].CLN_AttachmentName ?? "";
                }
                else
                {
                    view.downLoadimg.SetImageResource(Resource.Drawable.download_unable);
                    view.downLoadimg.Enabled = false;
                    view.txtViewAttachment.Visibility = ViewStates.Gone;
                }

                // Odd rows get a translucent grey stripe; even rows are cleared, so a recycled
                // odd-row view does not keep the stripe.
                if (position % 2 != 0)
                {
                    convertView.SetBackgroundColor(Color.ParseColor("#1A848484"));
                }
                else
                {
                    convertView.SetBackgroundColor(Color.Transparent);
                }

                // The handler is added once per view and reads the position of the latest bind
                // from the holder, so a recycled view fires once, for the row it shows.
                view.position = position;
                if (!view.downLoadimg.HasOnClickListeners)
                {
                    view.downLoadimg.Click += delegate
                    {
                        try
                        {
                            if (customListner != null)
                            {
                                // Called only when a listener has been set. It receives the bound
                                // position, the attachment name as shown and that record's
                                // CLN_Attachment value, and any exception it throws is swallowed.
                                customListner.onButtonClickListner(view.position, view.txtViewAttachment.Text??"", _items[view.position].CLN_Attachment);
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    };
                }






            }
            catch (Exception ex)
            {

            }
            // Any exception during binding is swallowed, and the row is returned with whatever had
            // been filled in by then.
            return convertView;
        }
        public override CallLogModel this[int position]
        {
            // Unlike GetItem in BarCodeListAdapter, this indexer returns the model itself.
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
            catch (Exception ex)
            {

            }
            return 0;
        }

        /// <summary>
        /// Appends to the shared list and calls NotifyDataSetChanged, so the list view redraws with
        /// the new row.
        /// </summary>
        public void add(CallLogModel item)
        {
            try
            {
                this._items.Add(item);
                this.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Empties the shared list without calling NotifyDataSetChanged, so rows already on screen
        /// stay until some later notification.
        /// </summary>
        public void clear()
        {
            try
            {
                this._items.Clear();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Stored in a row's Tag, which takes a Java object, hence the Java.Lang.Object base. Its
        /// position is rewritten on every bind for the click handler to read.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public TextView txtViewDate { get; set; }
            public TextView txtViewNotes { get; set; }
            public TextView txtViewAttachment { get; set; }
            public ImageView downLoadimg { get; set; }
            public LinearLayout innerLinearLayout { get; set; }
            public int position { get; set; }
        }
        /// <summary>
        /// Implemented by the screen that handles download taps. Until setCustomButtonListner is
        /// called, taps do nothing.
        /// </summary>
        public interface CustomButtonListener
        {
            void onButtonClickListner(int position, string FileName, string ImageString);
        }
        private CustomButtonListener customListner;
        public void setCustomButtonListner(CustomButtonListener listener)
        {
            this.customListner = listener;
        }
    }
}
