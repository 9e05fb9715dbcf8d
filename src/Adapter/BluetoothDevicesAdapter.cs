/*
 * Shows a list of Bluetooth devices in an Android list view, one row per device with its name and
 * address. Add keeps only the first device seen for each hardware address, and Clear empties the
 * list. Count, GetItem and GetView all read that list in insertion order. Neither Add nor Clear
 * calls NotifyDataSetChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AlraRia.Adapter
{
    class BluetoothDevicesAdapter : BaseAdapter
    {
        private Context context;
        /// <summary>
        /// Order in this list is display order, so a device's index is its row position.
        /// </summary>
        private List<BluetoothDevice> list = new List<BluetoothDevice>();

        public BluetoothDevicesAdapter(Context _context)
        {
            context = _context;
        }

        public override int Count
        {
            get { return list.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return list[position];
        }

        public override long GetItemId(int position)
        {
            // The id is the row position, so ids shift after Clear and re-adding.
            return position;
        }

        public long GetPosition(BluetoothDevice device)
        {
            // Returns -1 when the device is not in the list.
            return list.IndexOf(device);
        }

        public void Add(BluetoothDevice device)
        {
            // Duplicates are found by address string. A second scan result with an address already
            // listed is dropped, and the first entry stays.
            var d = list.Where(m => m.Address == device.Address).FirstOrDefault();
            if (d != null)
            {
                return;
            }
            list.Add(device);
        }

        public void Clear()
        {
            list.Clear();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var device = (BluetoothDevice)GetItem(position);
            // A new row is inflated on every call and convertView is not reused. Passing false
            // keeps the row detached while still letting it take its layout parameters from
            // parent.
            convertView = LayoutInflater.From(context).Inflate(Resource.Layout.bluetooth_cell, parent, false);
            try
            {
                // A device with no name shows an empty label.
                convertView.FindViewById<TextView>(Resource.Id.btListViewRowTxtView).Text = device.Name ?? "";
                convertView.FindViewById<TextView>(Resource.Id.btTextViewAddress).Text = device.Address ?? "";
            }
            catch (Exception)
            {
            }
            return convertView;
        }
    }
}
