/*
 * Binds a list of monthly bill payment records to list rows. Each row shows the payment date,
 * amount, cheque or transfer details, a cleared flag and alternating shading. GetView inflates a
 * row only when none is given and keeps its child views in a ViewHolder stored in the row's Tag.
 * Every field is therefore written on each call to overwrite what a recycled row last showed. The
 * record list is held by reference, so add and clear change the caller's list. Any exception
 * during binding is caught and the row is returned as far as it was filled.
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
    public class ViewMonthlyBillPaymentAdapter : BaseAdapter<ViewMonthlyBillModel>
    {
        /// <summary>
        /// Caches the row's child views so they are looked up once per inflated row. It derives
        /// from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public CheckBox checkBox_cheque { get; set; }
            public CheckBox checkBox_BankTransfr { get; set; }
            public CheckBox checkBox_isCheckClear { get; set; }
            public EditText editTxt_CB_paymentDate { get; set; }
            public EditText editTxt_CB_paymentAmount { get; set; }
            public EditText editTxt_CB_paymentCheqDate { get; set; }
            public EditText editTxt_CB_paymentCheqNo { get; set; }
            public EditText editTxt_CB_paymentBankName { get; set; }
            public EditText editTxt_CB_paymentPaidRemark { get; set; }
            public TextView txt_CB_paymentCheqDate { get; set; }
            public TextView txt_CB_paymentCheqNo { get; set; }

            
            public ViewHolder()
            {
            }
        }

        private Activity activity;
        /// <summary>
        /// This is the same list object the caller passed in, not a copy.
        /// </summary>
        private List<ViewMonthlyBillModel> _items;

        public ViewMonthlyBillPaymentAdapter(Activity activity, List<ViewMonthlyBillModel> items)
        {
            this.activity = activity;
            _items = items;
        }


   public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                LayoutInflater inflator = this.activity.LayoutInflater;

                // A recycled row already carries its holder in Tag. Only a new row needs inflating
                // and lookups.
                if (convertView == null)
                {
                    convertView = inflator.Inflate(Resource.Layout.ViewMonthlyBillPaymentRow, null);
                    ViewHolder holder = new ViewHolder();
                    holder.editTxt_CB_paymentDate = convertView.FindViewById<EditText>(Resource.Id.editTxt_CB_paymentDate);
                    holder.editTxt_CB_paymentAmount = convertView.FindViewById<EditText>(Resource.Id.editTxt_CB_paymentAmount);
                    holder.editTxt_CB_paymentCheqDate = convertView.FindViewById<EditText>(Resource.Id.editTxt_CB_paymentCheqDate);
                    holder.editTxt_CB_paymentCheqNo = convertView.FindViewById<EditText>(Resource.Id.editTxt_CB_paymentCheqNo);
                    holder.editTxt_CB_paymentBankName = convertView.FindViewById<EditText>(Resource.Id.editTxt_CB_paymentBankName);
                    holder.editTxt_CB_paymentPaidRemark = convertView.FindViewById<EditText>(Resource.Id.editTxt_CB_paymentPaidRemark);
                    holder.checkBox_cheque = convertView.FindViewById<CheckBox>(Resource.Id.chKCB_cheque);
                    holder.checkBox_BankTransfr = convertView.FindViewById<CheckBox>(Resource.Id.chKCB_BankTransfr);
                    holder.checkBox_isCheckClear = convertView.FindViewById<CheckBox>(Resource.Id.chKCB_IsChqeueClear);
                    holder.txt_CB_paymentCheqDate = convertView.FindViewById<TextView>(Resource.Id.txt_CB_paymentCheqDate);
                    holder.txt_CB_paymentCheqNo = convertView.FindViewById<TextView>(Resource.Id.txt_CB_paymentCheqNo);

                    convertView.Tag = holder;
                }
                // Every row reaching this line has a holder, either just created or set when the
                // row was first inflated.
                ViewHolder objViewHolder = (ViewHolder)convertView.Tag;


                // The two date fields are cleared when no value is present, so a recycled row does
                // not keep the date shown by the earlier row that used it.
                if ((_items[position].PD_PaidDate ?? "") != "")
                {
                    // Convert.ToDateTime parses with the current culture. An unparsable value
                    // throws, which the catch below absorbs, so the fields after it keep whatever
                    // the recycled row last held.
                    objViewHolder.editTxt_CB_paymentDate.Text = Convert.ToDateTime(_items[position].PD_PaidDate??"").ToString("dd/MM/yyyy");
                }
                else
                {
                    objViewHolder.editTxt_CB_paymentDate.Text = "";
                }
                // A null amount is treated as "0" and shows "0.00". A value of "1250.5" shows as
                // "1250.50".
                objViewHolder.editTxt_CB_paymentAmount.Text = Convert.ToDecimal(_items[position].PD_PaidAmount ?? "0").ToString("0.00");
                if ((_items[position].PD_PaidChequeDate??"")!="")
                {
                    objViewHolder.editTxt_CB_paymentCheqDate.Text = Convert.ToDateTime(_items[position].PD_PaidChequeDate??"").ToString("dd/MM/yyyy");

                }
                else
                {
                    objViewHolder.editTxt_CB_paymentCheqDate.Text = "";
                }
                objViewHolder.editTxt_CB_paymentCheqNo.Text = _items[position].PD_PaidChequeNo;
                objViewHolder.editTxt_CB_paymentBankName.Text = _items[position].PD_BankName;
                objViewHolder.editTxt_CB_paymentPaidRemark.Text = _items[position].CB_PaidRemark;

                // Only the exact string "True" ticks the box. "true", null or any other text
                // leaves it unticked.
                if ((_items[position].CB_IsChqeueClear ?? "") == "True")
                    objViewHolder.checkBox_isCheckClear.Checked = true;
                else
                    objViewHolder.checkBox_isCheckClear.Checked = false;

                // Mode "2" shows the row as a cheque and "4" as a bank transfer, relabelling the
                // date and number fields to match. Any other mode clears both boxes and labels,
                // so a recycled row does not keep the previous row's state.
                if (_items[position].CB_PaymentMode_CTO_ID == "2")
                {
                    objViewHolder.checkBox_cheque.Checked = true;
                    objViewHolder.checkBox_BankTransfr.Checked = false;
                    objViewHolder.txt_CB_paymentCheqDate.Text = this.activity.GetString(Resource.String.BankCheqDate);
                    objViewHolder.txt_CB_paymentCheqNo.Text = this.activity.GetString(Resource.String.BankCheqNo);
                }
                else if (_items[position].CB_PaymentMode_CTO_ID == "4")
                {
                    objViewHolder.checkBox_cheque.Checked = false;
                    objViewHolder.checkBox_BankTransfr.Checked = true;
                    objViewHolder.txt_CB_paymentCheqDate.Text = this.activity.GetString(Resource.String.BankTransferDate);
                    objViewHolder.txt_CB_paymentCheqNo.Text = this.activity.GetString(Resource.String.BankReferenceNumber);
                }
                else
                {
                    objViewHolder.checkBox_cheque.Checked = false;
                    objViewHolder.checkBox_BankTransfr.Checked = false;
                    objViewHolder.txt_CB_paymentCheqDate.Text = "";
                    objViewHolder.txt_CB_paymentCheqNo.Text = "";
                }

                // Odd rows get a translucent grey. Even rows are cleared, so a recycled odd row
                // does not carry its shading into an even position.
                if (position % 2 != 0)
                {
                    // The colour is written explicitly for every position because the row view may
                    // be reused at a different position.
                    convertView.SetBackgroundColor(Android.Graphics.Color.ParseColor("#1A848484"));
                }
                else
                {
                    convertView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                }
            }
            catch (System.Exception)
            {
            }
            return convertView;
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for positions outside 0 to Count - 1.
        /// </summary>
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
            // The id is simply the row position.
            try
            {
                return position;
            }
            catch (System.Exception)
            {
            }
            return 0;
        }
        /// <summary>
        /// Appends to the shared list and then asks the list view to redraw.
        /// </summary>
        public void add(ViewMonthlyBillModel item)
        {
            try
            {
                _items.Add(item);
                NotifyDataSetChanged();
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Empties the shared list without calling NotifyDataSetChanged. The list view shows the
        /// change only once something else notifies it.
        /// </summary>
        public void clear()
        {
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
