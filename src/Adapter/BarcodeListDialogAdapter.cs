/*
 * Four adapters bind model lists to list rows, and each swallows any exception in GetView and
 * returns the row as far as it was bound. BarcodeListDialogAdapter fills a dialog row with barcode
 * text and ID. DownloadListAdapter shows monthly bills as year and month, with a download icon
 * enabled only when the admin confirmation field is "True". PurchaseReqAdapter colours
 * purchase-request rows by status, and PurchaseReqDetailAdapter lists requested items with a
 * remove icon locked for statuses 4 and 5. The last three keep the caller's list, add with a
 * redraw, clear without one, and the download and detail adapters pass taps out through a listener
 * set by setCustomButtonListner.
 */
using Android.App;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using NorveTec.BusinessLayer;
using System;
using System.Collections.Generic;

namespace AlraRia.Adapter
{
    /// <summary>
    /// The base ArrayAdapter gets the same list, but Count and GetView read _objectsdisplay
    /// directly.
    /// </summary>
    public class BarcodeListDialogAdapter : ArrayAdapter
    {
        private IList<BarCodeInformationModel> _objectsdisplay;
        Activity _context;

        public BarcodeListDialogAdapter(Activity context, int textViewLayoutId, int textViewResourceId, List<BarCodeInformationModel> objectsdisplay)
            : base(context, textViewLayoutId, textViewResourceId, objectsdisplay)
        {
            _objectsdisplay = objectsdisplay;
            _context = context;
        }

        /// <summary>
        /// Returns the position, not the record; the record sits at that index of _objectsdisplay.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override int Count
        {
            get
            {
                return _objectsdisplay.Count;
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                // A view is inflated only when none is offered for reuse. No holder is kept, so
                // both text views are looked up again on every call.
                if (convertView == null)
                    convertView = _context.LayoutInflater.Inflate(Resource.Layout.BarcodeListDialogsearch_list, parent, false);

                TextView txtName = convertView.FindViewById<TextView>(Resource.Id.txtitemShortName);
                TextView txtBarcode = convertView.FindViewById<TextView>(Resource.Id.txtBarcode);

                // Each row shows the barcode text above the record's BCDI_ID.
                txtName.Text = _objectsdisplay[position].BCDI_BarcodeText;
                txtBarcode.Text = _objectsdisplay[position].BCDI_ID;
            }
            catch (Exception ex)
            {
            }
            // Exceptions while binding are swallowed, and the view is returned as far as it was
            // filled.
            return convertView;
        }
    }

    /// <summary>
    /// Download attachment files...
    /// </summary>

    public class DownloadListAdapter : BaseAdapter<ViewMonthlyBillModel>
    {
        Activity activity;
        List<ViewMonthlyBillModel> _items;

        public DownloadListAdapter(Activity activity, List<ViewMonthlyBillModel> items)
        {
            this.activity = activity;
            this._items = items;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder view;
            try
            {
                // A new row is inflated on every call and convertView is ignored. The icon's
                // enabled state, the background and the click handler therefore start from the
                // layout defaults each time, and a handler is never added twice.
                convertView = activity.LayoutInflater.Inflate(Resource.Layout.list_calllog_row, null);
                view = new ViewHolder();
                view.txtViewYear = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_time);
                view.txtViewMonth = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_Subject);
                view.downLoadimg = convertView.FindViewById<ImageView>(Resource.Id.list_row_img1);
                view.txtViewAttachment = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_att);

                // Only a non-empty bill date fills the texts. It is parsed by a new BaseActivity's
                // ParseDate, the year is written as four digits and the month as its full en-US
                // name, so a March date shows "March". With an empty date both views keep the
                // layout's own text.
                if (_items[position].CB_BILLDATE != "")
                {
                    System.Globalization.DateTimeFormatInfo dtFormat =
                        new System.Globalization.CultureInfo("en-US", false).DateTimeFormat;
                    BaseActivity baseActivity = new BaseActivity();
                    DateTime date = baseActivity.ParseDate(_items[position].CB_BILLDATE);
                    view.txtViewYear.Text = date.ToString("yyyy");
                    view.txtViewMonth.Text = date.ToString("MMMM", dtFormat);
                }
                // Download is allowed only when CB_ADMINCONFORMATION is exactly "True". Null,
                // "true" or any other value greys and disables the icon, and a disabled view does
                // not deliver clicks.
                if ((_items[position].CB_ADMINCONFORMATION ?? "") == "True")
                {
                    view.downLoadimg.SetImageResource(Resource.Drawable.download);
                }
                else
                {
                    view.downLoadimg.SetImageResource(Resource.Drawable.download_unable);
                    view.downLoadimg.Enabled = false;

                }

                // Called only when a listener is set. It passes the row's position with the year
                // and month texts as displayed, and exceptions from the listener are swallowed.
                view.downLoadimg.Click += delegate
                {
                    try
                    {
                        if (customListner != null)
                        {
                            customListner.onButtonClickListner(position, view.txtViewYear.Text ?? "", view.txtViewMonth.Text ?? "");
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                };
                // Odd positions get the translucent grey stripe; even rows keep the fresh layout's
                // background, which is enough because rows are never reused here.
                if (position % 2 != 0)
                {
                    convertView.SetBackgroundColor(Color.ParseColor("#1A848484"));
                }
            }
            catch (Exception ex)
            {

            }
            return convertView;
        }



        public override ViewMonthlyBillModel this[int position]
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
            catch (Exception ex)
            {

            }
            return 0;
        }

        public void add(ViewMonthlyBillModel item)
        {
            try
            {
                // Appends to the shared list and calls NotifyDataSetChanged so the new bill
                // appears.
                this._items.Add(item);
                this.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {

            }
        }

        public void clear()
        {
            try
            {
                // Empties the shared list without notifying, so the list view redraws only after a
                // later notification.
                this._items.Clear();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Built fresh for each bind and never stored in Tag; it only groups the looked-up views
        /// for the code above.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public TextView txtViewYear { get; set; }
            public TextView txtViewMonth { get; set; }
            public TextView txtViewAttachment { get; set; }
            public ImageView downLoadimg { get; set; }
            public LinearLayout innerLinearLayout { get; set; }
        }
        public interface CustomButtonListener
        {
            /// <summary>
            /// The screen receives the tapped position and the year and month as shown, not the
            /// bill record itself.
            /// </summary>
            void onButtonClickListner(int position, string Year, string Month);
        }
        private CustomButtonListener customListner;
        public void setCustomButtonListner(CustomButtonListener listener)
        {
            this.customListner = listener;
        }
    }
    /// <summary>
    /// Purchase Request adapter...
    /// </summary>
    public class PurchaseReqAdapter : BaseAdapter<PurchaseReqModel>
    {
        List<string> menu_title;
        Activity activity;
        List<PurchaseReqModel> _items;
        string _listFor;

        public PurchaseReqAdapter(Activity activity, List<PurchaseReqModel> items)
        {
            this.activity = activity;
            this._items = items;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                ViewHolder view;
                LayoutInflater inflater = activity.LayoutInflater;
                // A row is inflated and its views looked up only when convertView is null;
                // otherwise the holder in Tag supplies them.
                if (convertView == null)
                {
                    convertView = inflater.Inflate(Resource.Layout.list_row_call_log, null);
                    view = new ViewHolder();
                    view.relativeLayoutBG = convertView.FindViewById<RelativeLayout>(Resource.Id.relativeLayoutBG);
                    view.txtView_PR_No = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_callno);
                    view.txtView_OrgName = convertView.FindViewById<TextView>(Resource.Id.list_stock);
                    view.txtView_PR_Date = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_BillDate);
                    view.txtView_PR_Status = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_BillType);
                    view.txtViewSubject = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_Subject);
                    view.list_row_txt_Date = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_Date);
                    view.list_row_txt_Time = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_Time);
                    view.ll_lsitrow_dateTime = convertView.FindViewById<RelativeLayout>(Resource.Id.ll_lsitrow_dateTime);


                    convertView.Tag = view;
                }
                else
                {
                    view = (ViewHolder)convertView.Tag;
                }
                // The purchase number, organisation name and status name fill the first three text
                // views. On every bind the subject and BillType views are hidden and the date-time
                // block is shown.
                view.txtView_PR_No.Text = _items[position].PU_PURCHASENO;
                view.txtView_OrgName.Text = _items[position].CP_ORGANISATIONNAME;
                view.txtView_PR_Date.Text = _items[position].STS_NAME;
                view.txtViewSubject.Visibility = ViewStates.Gone;
                view.txtView_PR_Status.Visibility = ViewStates.Gone;
                view.ll_lsitrow_dateTime.Visibility = ViewStates.Visible;

                // A non-empty purchase date is read as dd/MM/yyyy through ToDate and shown as
                // dd-MM-yyyy in orange. An empty date clears the text so a reused row loses the
                // earlier date.
                if (_items[position].PU_PURCHASDATE != "")
                {
                    view.list_row_txt_Time.Text = _items[position].PU_PURCHASDATE.ToDate("dd/MM/yyyy").ToString("dd-MM-yyyy");
                }
                else
                {
                    view.list_row_txt_Time.Text = "";
                }
                view.list_row_txt_Time.SetTextColor(activity.Resources.GetColor(Resource.Color.colorOrangeDark));
                Android.Graphics.Drawables.Drawable drawable = activity.Resources.GetDrawable(Resource.Drawable.pagination_border);

                // Status IDs "1", "4" and "5" colour the row background, the purchase-number text
                // and the date label background with callStatusColor1, 4 or 5. Other IDs set no
                // colours here.
                if (_items[position].STS_ID == "1")
                {
                    view.relativeLayoutBG.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor1));
                    view.txtView_PR_No.SetTextColor(activity.Resources.GetColor(Resource.Color.callStatusColor1));
                    view.list_row_txt_Time.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor1));
                }

                else if (_items[position].STS_ID == "4")
                {

                    view.relativeLayoutBG.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor4));
                    view.txtView_PR_No.SetTextColor(activity.Resources.GetColor(Resource.Color.callStatusColor4));
                    view.list_row_txt_Time.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor4));
                }
                else if (_items[position].STS_ID == "5")
                {
                    view.relativeLayoutBG.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor5));
                    view.txtView_PR_No.SetTextColor(activity.Resources.GetColor(Resource.Color.callStatusColor5));
                    view.list_row_txt_Time.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor5));
                }

            }
            catch (Exception ex)
            {

            }
            // Exceptions while binding are swallowed, and the row is returned as far as it was
            // bound.
            return convertView;
        }



        public override PurchaseReqModel this[int position]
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
            catch (Exception ex)
            {

            }
            return 0;
        }

        public void add(PurchaseReqModel item)
        {
            try
            {
                // Appends to the shared list and notifies, so the new request is drawn.
                this._items.Add(item);
                this.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {

            }
        }

        public void clear()
        {
            try
            {
                // Empties the shared list without notifying; the rows shown change only after a
                // later notification.
                this._items.Clear();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Stored in each row's Tag so a reused row skips the FindViewById lookups.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public TextView txtView_PR_No { get; set; }
            public TextView txtView_OrgName { get; set; }
            public TextView txtView_PR_Date { get; set; }
            public TextView txtView_PR_Status { get; set; }
            public TextView txtViewSubject { get; set; }
            public RelativeLayout relativeLayoutBG { get; set; }
            public TextView list_row_txt_Date { get; set; }
            public TextView list_row_txt_Time { get; set; }
            public RelativeLayout ll_lsitrow_dateTime { get; set; }
        }
    }

    /// <summary>
    /// Purchase Detail View adapter...
    /// </summary>
    public class PurchaseReqDetailAdapter : BaseAdapter<PurchaseReqModel>
    {
        Activity activity;
        List<PurchaseReqModel> _items;

        public PurchaseReqDetailAdapter(Activity activity, List<PurchaseReqModel> items)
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
                // A row is inflated and its views looked up only when convertView is null; a
                // reused row takes them from the holder in Tag.
                if (convertView == null)
                {
                    convertView = inflater.Inflate(Resource.Layout.list_row_item_detail, null);
                    view = new ViewHolder();
                    view.txtItemName = convertView.FindViewById<TextView>(Resource.Id.txtitemName);
                    view.txtReqQuantity = convertView.FindViewById<TextView>(Resource.Id.txtreqQty);
                    view.removeImg = convertView.FindViewById<ImageView>(Resource.Id.removeImg);

                    convertView.Tag = view;
                }
                else
                {
                    view = (ViewHolder)convertView.Tag;
                }
                // The item name and required quantity are set on every bind, so a reused row never
                // shows stale text.
                view.txtItemName.Text = _items[position].IT_Name;
                view.txtReqQuantity.Text = _items[position].PUD_RequiredQTY;
                // Status "4" or "5" disables and dims the remove icon; any other status enables
                // it again, so a recycled view follows its new row.
                if ((_items[position].STS_ID ?? "") == "4" || (_items[position].STS_ID ?? "") == "5")
                {
                    view.removeImg.Enabled = false;
                    view.removeImg.SetColorFilter(Color.ParseColor("#33263238"), PorterDuff.Mode.Multiply);
                }
                else
                {
                    view.removeImg.Enabled = true;
                    view.removeImg.ClearColorFilter();
                }
                // The handler is attached only once per view and reads the position of the latest
                // bind from the holder, so a recycled view reports the row it shows.
                view.position = position;
                if (!view.removeImg.HasOnClickListeners)
                {
                    // The icon is kept unfocusable so the list row can still receive its own item
                    // clicks.
                    view.removeImg.Focusable = false;
                    view.removeImg.FocusableInTouchMode = false;
                    view.removeImg.Click += delegate
                    {
                        try
                        {
                            if (customListner != null)
                            {
                                // The listener receives the item name as shown plus that row's
                                // position.
                                customListner.onButtonClickListner(view.position, view.txtItemName.Text ?? "");
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    };
                }
                // Odd positions are striped grey and even ones reset to transparent, which a
                // reused odd row needs.
                if (position % 2 != 0)
                {
                    convertView.SetBackgroundColor(Color.ParseColor("#1A848484"));
                }
                else
                {
                    convertView.SetBackgroundColor(Color.Transparent);
                }




            }
            catch (Exception ex)
            {

            }
            return convertView;
        }



        public override PurchaseReqModel this[int position]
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
            catch (Exception ex)
            {

            }
            return 0;
        }

        public void add(PurchaseReqModel item)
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
        /// Removes the record at the given position, normally the position reported by the remove
        /// listener, and redraws. A position out of range throws inside the try, the exception is
        /// swallowed, and the list stays unchanged.
        /// </summary>
        public void Remove(int position)
        {
            try
            {
                this._items.RemoveAt(position);
                this.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {

            }
        }

        public void clear()
        {
            try
            {
                // Empties the shared list without notifying; the rows on screen stay until a later
                // notification.
                this._items.Clear();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Stored in a row's Tag; position is rewritten on each bind for the remove handler.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public TextView txtItemName { get; set; }
            public TextView txtReqQuantity { get; set; }
            public ImageView removeImg { get; set; }
            public int position { get; set; }
        }
        /// <summary>
        /// The screen receives the position and the item name as shown. The tap itself removes
        /// nothing; a row goes only if the listener calls Remove.
        /// </summary>
        public interface CustomButtonRemoveListener
        {
            void onButtonClickListner(int position, string itemName);
        }
        private CustomButtonRemoveListener customListner;
        public void setCustomButtonListner(CustomButtonRemoveListener listener)
        {
            this.customListner = listener;
        }
    }
}
