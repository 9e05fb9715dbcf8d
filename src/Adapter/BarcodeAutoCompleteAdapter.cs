/*
 * Offers suggestions to an auto-complete text view from a fixed list of strings, and keeps both
 * the full list and a filtered copy. The filter runs on a worker thread and collects every entry
 * that contains the typed text, ignoring case. It queues the swap of the filtered list to the UI
 * thread, then notifies the list. Count, GetItem and GetView all read the filtered list, so the
 * drop-down shows only matches.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlraRia.Adapter
{
    public class BarcodeAutoCompleteAdapter : ArrayAdapter, IFilterable
    {
        /// <summary>
        /// Full source list; every filter pass starts from it, so widening the typed text brings
        /// entries back.
        /// </summary>
        private IList<string> _objectsdisplay;
        /// <summary>
        /// Starts as the same list object as _objectsdisplay, so every entry shows until the first
        /// filter pass replaces it.
        /// </summary>
        private IList<string> _filterdisplay;
        private int _textViewResourceId;
        private int _textViewLayoutId;
        private Activity _context;
        private Filter _filter;

        public BarcodeAutoCompleteAdapter(Activity context, int textViewLayoutId, int textViewResourceId,
        List<string> objectsdisplay)
            : base(context, textViewLayoutId, textViewResourceId, objectsdisplay)
        {
            _objectsdisplay = objectsdisplay;
            _filterdisplay = objectsdisplay;
            // A single filter instance is kept and returned by Filter on each call.
            _filter = new SuggestionsFilter(this);
            _textViewResourceId = textViewResourceId;
            _textViewLayoutId = textViewLayoutId;
            _context = context;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return _filterdisplay[position];
        }

        public override int Count
        {
            get
            {
                return _filterdisplay.Count;
            }
        }

        /// <summary>
        /// Reuses convertView when one is given and inflates the row layout otherwise, then writes
        /// the entry at position into the text view with id _textViewResourceId; any exception is
        /// swallowed and the view is returned as it stands.
        /// </summary>
        public override Android.Views.View GetView(int position, Android.Views.View convertView,
            Android.Views.ViewGroup parent)
        {
            try
            {
                if (convertView == null)
                {
                    convertView = _context.LayoutInflater.Inflate(_textViewLayoutId,
                        parent, false);
                }
                var textView = (TextView)convertView.FindViewById(_textViewResourceId);
                textView.Text = _filterdisplay[position];
            }
            catch (System.Exception ex)
            {

            }
            return convertView;
        }

        public override Filter Filter
        {
            get { return _filter; }
        }

        private class SuggestionsFilter : Filter
        {
            BarcodeAutoCompleteAdapter barcodeAutoCompleteAdapter;
            public SuggestionsFilter(BarcodeAutoCompleteAdapter adapter)
            {
                this.barcodeAutoCompleteAdapter = adapter;
            }
            protected override FilterResults PerformFiltering
                (Java.Lang.ICharSequence constraint)
            {
                var results = new FilterResults();
                try
                {
                    // A null constraint leaves results empty and _filterdisplay unchanged, so the
                    // previous suggestions stay.
                    if (constraint != null)
                    {
                        var constraintString = constraint.ToString();
                        var suggestions = new List<string>();
                        // Both sides are lowercased before Contains, so typing "ab" keeps "XAB-12"
                        // and "abc" but drops "a-b".
                        foreach (string p in barcodeAutoCompleteAdapter._objectsdisplay)
                            if ((p.ToLower()).Contains(constraintString.ToLower()))
                                suggestions.Add(p);

                        // Replaced on the UI thread, where Count and GetItem read it; the swap is
                        // queued ahead of PublishResults, which then notifies the list.
                        barcodeAutoCompleteAdapter._context.RunOnUiThread(() => barcodeAutoCompleteAdapter._filterdisplay = suggestions);

                        // Copied into Java strings so FilterResults can carry them; PublishResults
                        // does not read them.
                        var values = new Java.Lang.Object[suggestions.Count];

                        for (int i = 0; i < suggestions.Count; i++)
                            values[i] = new Java.Lang.String(suggestions[i]);

                        results.Values = values;
                        results.Count = suggestions.Count;
                    }
                }
                catch (System.Exception ex)
                {
                }
                return results;
            }

            protected override void PublishResults
                (Java.Lang.ICharSequence constraint, FilterResults results)
            {
                // Count and GetItem then report the list swapped in by the queued UI-thread
                // action.
                barcodeAutoCompleteAdapter.NotifyDataSetChanged();
            }
        }
    }
}
