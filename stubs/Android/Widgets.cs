// Stand-in for Android.Widget: text views and buttons that keep their state, list, grid and spinner
// views that ask their adapter for each row, the adapters and the filter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Text;
using Android.Views;
using AndroidStandIn;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class FrameLayout : ViewGroup { }

    public class LinearLayout : ViewGroup { }

    public class RelativeLayout : ViewGroup { }

    public class ScrollView : FrameLayout { }

    public class TextView : View
    {
        private string text = "";
        private IInputFilter[] filters = new IInputFilter[0];
        internal Color? TextColor;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>The text; setting it runs the input filters, then TextChanged with the whole new text.</summary>
        public string Text
        {
            get => text;
            set
            {
                Java.Lang.ICharSequence source = new Java.Lang.String(value ?? "");
                foreach (var filter in filters)
                    source = filter.FilterFormatted(source, 0, source.Length(), new SpannedString(""), 0, 0) ?? source;
                var before = text;
                text = source.ToString();
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before.Length, text.Length));
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new Java.Lang.String(text);
            set => Text = value?.ToString();
        }

        public Typeface Typeface { get; set; }

        public float TextSize { get; private set; }

        public void SetText(string text, BufferType type) => Text = text;

        public void SetTextColor(Color color) => TextColor = color;

        public void SetTextSize(Util.ComplexUnitType unit, float size) => TextSize = size;

        public void SetFilters(IInputFilter[] filters) => this.filters = filters ?? new IInputFilter[0];

        public sealed class BufferType : Java.Lang.Object
        {
            private BufferType() { }

            public static BufferType Normal { get; } = new BufferType();
            public static BufferType Editable { get; } = new BufferType();
        }
    }

    public class EditText : TextView
    {
        public int SelectionStart { get; private set; }

        public void SetSelection(int index)
        {
            // Throws IndexOutOfRangeException here, where Android throws
            // Java.Lang.IndexOutOfBoundsException.
            if (index < 0 || index > Text.Length) throw new IndexOutOfRangeException("setSelection " + index + " out of range");
            SelectionStart = index;
        }
    }

    public class Button : TextView { }

    public class CheckBox : Button
    {
        public bool Checked { get; set; }
    }

    public class ImageView : View
    {
        internal int ImageResource;
        internal Color? ColorFilter;

        /// <summary>0 clears the image, as on Android.</summary>
        public void SetImageResource(int resId)
        {
            // Resolving the file throws NotFoundException for an unknown id, where Android's
            // ImageView only logs a warning and shows no image.
            if (resId != 0) Phone.Current.Res.File("Drawable", resId);
            ImageResource = resId;
        }

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = color;

        public void ClearColorFilter() => ColorFilter = null;
    }

    public interface IAdapter : Android.Runtime.IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter { }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public interface IFilterable : Android.Runtime.IJavaObject
    {
        Filter Filter { get; }
    }

    public abstract class AdapterView : ViewGroup
    {
        private sealed class Observer : DataSetObserver
        {
            private readonly AdapterView view;

            public Observer(AdapterView view) { this.view = view; }

            public override void OnChanged() => view.Dirty = true;
        }

        private IAdapter adapter;
        private readonly Observer observer;
        internal volatile bool Dirty = true;

        protected AdapterView() { observer = new Observer(this); }

        internal IAdapter RawAdapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                Dirty = true;
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>The device shows every row, so the first row is always the first visible one.</summary>
        public int FirstVisiblePosition => 0;

        /// <summary>The layout pass: asks the adapter for every row again when its data changed.</summary>
        internal virtual bool Layout()
        {
            if (!Dirty) return false;
            Dirty = false;
            RemoveAllViews();
            // Every row is built fresh with a null convertView, so adapters never get a view to
            // reuse, unlike Android's list views, which recycle rows.
            for (int i = 0; adapter != null && i < adapter.Count; i++) AddView(adapter.GetView(i, null, this));
            return true;
        }

        internal void PerformItemClick(int position)
        {
            Layout();
            if (position < 0 || position >= ChildCount) throw new ArgumentOutOfRangeException(nameof(position), "no row " + position);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, GetChildAt(position), position, adapter.GetItemId(position)));
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent; View = view; Position = position; Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent; View = view; Position = position; Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public IListAdapter Adapter { get => (IListAdapter)RawAdapter; set => RawAdapter = value; }

        public int DividerHeight { get; set; } = 1;
    }

    public class GridView : AdapterView
    {
        public IListAdapter Adapter { get => (IListAdapter)RawAdapter; set => RawAdapter = value; }
    }

    public class Spinner : AdapterView
    {
        private int selected = -1;
        private int reported = -1;

        public ISpinnerAdapter Adapter
        {
            get => (ISpinnerAdapter)RawAdapter;
            set
            {
                RawAdapter = value;
                selected = value != null && value.Count > 0 ? 0 : -1;
            }
        }

        public int SelectedItemPosition => selected;

        public Java.Lang.Object SelectedItem => selected >= 0 ? Adapter.GetItem(selected) : null;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public void SetSelection(int position)
        {
            if (Adapter != null && position >= 0 && position < Adapter.Count) selected = position;
        }

        /// <summary>As Android does on layout: reports a selection that differs from the last one reported.</summary>
        internal override bool Layout()
        {
            bool changed = base.Layout();
            if (selected == reported) return changed;
            reported = selected;
            if (selected >= 0)
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(selected), selected, selected));
            return true;
        }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        private readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public void NotifyDataSetChanged()
        {
            lock (observers) foreach (var observer in observers) observer.OnChanged();
        }

        public void RegisterDataSetObserver(DataSetObserver observer) { lock (observers) observers.Add(observer); }

        public void UnregisterDataSetObserver(DataSetObserver observer) { lock (observers) observers.Remove(observer); }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Box(this[position]);
    }

    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        private readonly Context context;
        private readonly int resource;
        private readonly int textViewResourceId;
        private readonly IList objects;
        private int dropDownResource;

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            this.context = context;
            this.resource = dropDownResource = resource;
            this.textViewResourceId = textViewResourceId;
            this.objects = objects;
        }

        public override int Count => objects.Count;

        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Box(objects[position]);

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent) => Bind(resource, position, parent);

        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Bind(dropDownResource, position, parent);

        public void SetDropDownViewResource(int resource) => dropDownResource = resource;

        /// <summary>Only the subclasses' filters exist in this stand-in.</summary>
        public virtual Filter Filter => throw new NotSupportedException("ArrayAdapter's own filter is not in the stand-in");

        private View Bind(int layout, int position, ViewGroup parent)
        {
            // A new row view is inflated on every call and convertView is ignored, whereas
            // Android's ArrayAdapter reuses a convertView it is given.
            var view = LayoutInflater.From(context).Inflate(layout, parent, false);
            var text = textViewResourceId == 0 ? (TextView)view : view.FindViewById<TextView>(textViewResourceId);
            text.Text = GetItem(position)?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
            : base(context, textViewResourceId, 0, (IList)objects) { }
    }

    public abstract class Filter : Java.Lang.Object
    {
        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);

        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);

        /// <summary>Filters on a worker thread and publishes the results on the UI thread.</summary>
        public void InvokeFilter(string constraint)
        {
            var phone = Phone.Current;
            var text = new Java.Lang.String(constraint ?? "");
            // Each call filters on its own worker thread, so the results of two quick calls can be
            // published in either order; Android's Filter queues requests on one thread and drops
            // pending ones when a new constraint arrives.
            phone.RunInBackground(() =>
            {
                var results = PerformFiltering(text);
                phone.Post(() => PublishResults(text, results));
            });
        }

        public class FilterResults : Java.Lang.Object
        {
            public Java.Lang.Object Values { get; set; }
            public int Count { get; set; }
        }
    }
}
