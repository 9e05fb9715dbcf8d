/*
 * CalLogAdapter binds call-log records to list rows and reuses each row's views through a
 * ViewHolder kept in the view's Tag. Every row shows the organisation, call number, request type,
 * status name and subject, with the date-time block hidden. When the adapter is built for "CL",
 * the row background, call-number text and status label are coloured by the status ID. add appends
 * and notifies the list view, while clear only empties the shared list.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using NorveTec.BusinessLayer;
using System;
using System.Collections.Generic;
using Android.Content;

namespace AlraRia.Adapter
{
    /// <summary>
    /// The listFor string given at construction decides whether rows are coloured by status; only
    /// "CL" turns colouring on.
    /// </summary>
    public class CalLogAdapter : BaseAdapter<CallLogModel>
    {
        List<string> menu_title;
        Activity activity;
        List<CallLogModel> _items;
        string _listFor;

        public CalLogAdapter(Activity activity, List<CallLogModel> items, string listFor)
        {
            this.activity = activity;
            // This is the caller's list itself, so changes made to it show once the adapter is
            // notified.
            this._items = items;
            this._listFor = listFor;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                ViewHolder view;
                LayoutInflater inflater = activity.LayoutInflater;
                // A row is inflated and its views looked up only when convertView is null;
                // otherwise the holder stored in Tag is reused, so each bind must set every field
                // it shows.
                if (convertView == null)
                {
                    convertView = inflater.Inflate(Resource.Layout.list_row_call_log, null);
                    view = new ViewHolder();
                    view.relativeLayoutBG = convertView.FindViewById<RelativeLayout>(Resource.Id.relativeLayoutBG);
                    view.txtViewOrg = convertView.FindViewById<TextView>(Resource.Id.list_stock);
                    view.txtViewBillNo = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_callno);
                    view.txtViewReqsType = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_BillDate);
                    view.txtViewCallStatus = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_BillType);
                    view.ll_lsitrow_dateTime = convertView.FindViewById<RelativeLayout>(Resource.Id.ll_lsitrow_dateTime);
                    view.list_row_txt_Date = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_Date);
                    view.list_row_txt_Time = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_Time);
                    view.txtViewSubject = convertView.FindViewById<TextView>(Resource.Id.list_row_txt_Subject);

                    convertView.Tag = view;
                }
                else
                {
                    view = (ViewHolder)convertView.Tag;
                }

                // The date-time block is hidden on every bind, so its Date and Time text views are
                // looked up but never filled in this adapter.
                view.ll_lsitrow_dateTime.Visibility = ViewStates.Gone;


                // All five texts are set on every bind, so a reused row shows only the new
                // record's values.
                view.txtViewOrg.Text = _items[position].CP_OrganisationName;
                view.txtViewBillNo.Text = _items[position].CL_CallNo;
                view.txtViewReqsType.Text = _items[position].QRT_Name;
                view.txtViewCallStatus.Text = _items[position].STS_Name;
                view.txtViewSubject.Text = _items[position].CL_Subject;

                // Status IDs "1" to "7" map one to one onto callStatusColor1 to callStatusColor7.
                // Each tints the row background, the call-number text and the status label
                // background; for example "3" uses callStatusColor3 for all three. Other IDs set
                // no colour here.
                if (_listFor == "CL")
                {
                    if (_items[position].CL_STS_ID == "1")
                    {

                        view.relativeLayoutBG.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor1));
                        view.txtViewBillNo.SetTextColor(activity.Resources.GetColor(Resource.Color.callStatusColor1));
                        view.txtViewCallStatus.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor1));
                    }
                    else if (_items[position].CL_STS_ID == "2")
                    {

                        view.relativeLayoutBG.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor2));
                        view.txtViewBillNo.SetTextColor(activity.Resources.GetColor(Resource.Color.callStatusColor2));
                        view.txtViewCallStatus.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor2));
                    }
                    else if (_items[position].CL_STS_ID == "3")
                    {
                        view.relativeLayoutBG.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor3));
                        view.txtViewBillNo.SetTextColor(activity.Resources.GetColor(Resource.Color.callStatusColor3));
                        view.txtViewCallStatus.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor3));
                    }
                    else if (_items[position].CL_STS_ID == "4")
                    {
                        view.relativeLayoutBG.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor4));
                        view.txtViewBillNo.SetTextColor(activity.Resources.GetColor(Resource.Color.callStatusColor4));
                        view.txtViewCallStatus.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor4));
                    }
                    else if (_items[position].CL_STS_ID == "5")
                    {
                        view.relativeLayoutBG.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor5));
                        view.txtViewBillNo.SetTextColor(activity.Resources.GetColor(Resource.Color.callStatusColor5));
                        view.txtViewCallStatus.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor5));
                    }
                    else if (_items[position].CL_STS_ID == "6")
                    {
                        view.relativeLayoutBG.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor6));
                        view.txtViewBillNo.SetTextColor(activity.Resources.GetColor(Resource.Color.callStatusColor6));
                        view.txtViewCallStatus.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor6));
                    }
                    else if (_items[position].CL_STS_ID == "7")
                    {
                        view.relativeLayoutBG.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor7));
                        view.txtViewBillNo.SetTextColor(activity.Resources.GetColor(Resource.Color.callStatusColor7));
                        view.txtViewCallStatus.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.callStatusColor7));
                    }
                }

            }
            catch (Exception ex)
            {

            }
            // Exceptions while binding are swallowed, and the row is returned as far as it was
            // bound.
            return convertView;
        }



        public override CallLogModel this[int position]
        {
            // Returns the record itself, read straight from the shared list.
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

        public void add(CallLogModel item)
        {
            try
            {
                // Appends to the shared list and calls NotifyDataSetChanged so the new call
                // appears at once.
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
                // Empties the shared list but does not notify, so the rows shown stay until a
                // later notification.
                this._items.Clear();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Kept in each row's Tag so a reused row skips its FindViewById lookups.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public TextView txtViewOrg { get; set; }
            public TextView txtViewBillNo { get; set; }
            public TextView txtViewReqsType { get; set; }
            public TextView txtViewCallStatus { get; set; }
            public TextView txtViewSubject { get; set; }
            public TextView list_row_txt_Date { get; set; }

            public TextView list_row_txt_Time { get; set; }
            public RelativeLayout relativeLayoutBG { get; set; }
            public RelativeLayout ll_lsitrow_dateTime { get; set; }
        }


    }
}
