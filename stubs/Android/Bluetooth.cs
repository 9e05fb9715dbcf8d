// Stand-in for Android.Bluetooth. The radio and the remote devices (the weighing scale) are played by
// the device's commands: `bt add` brings a device into range, `bt send` makes it write to its socket,
// `bluetooth on|off` switches the radio.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using AndroidStandIn;

namespace Android.Bluetooth
{
    /// <summary>
    /// Simulates the Bluetooth radio, device discovery and RFCOMM sockets. BluetoothHub holds the
    /// on/off flag, the known and in-range devices and the open sockets, and the public adapter,
    /// device and socket classes pass their work to it. Bytes given to Send wait in the connected
    /// socket's input stream until a read takes them.
    /// </summary>
    public enum State { Off = 10, TurningOn = 11, On = 12, TurningOff = 13 }

    /// <summary>The radio and what is in range of it.</summary>
    internal sealed class BluetoothHub
    {
        private readonly Phone phone;
        private readonly Dictionary<string, BluetoothDevice> devices = new Dictionary<string, BluetoothDevice>();
        private readonly HashSet<string> inRange = new HashSet<string>();
        private readonly List<BluetoothSocket> sockets = new List<BluetoothSocket>();
        private Timer inquiry;
        private int inquiries;
        internal readonly BluetoothAdapter Adapter;
        internal bool Enabled = true;
        internal bool Discovering;

        public BluetoothHub(Phone phone)
        {
            this.phone = phone;
            Adapter = new BluetoothAdapter(this);
        }

        /// <summary>One object per address, as the platform gives.</summary>
        internal BluetoothDevice Device(string address, string name = null)
        {
            lock (devices)
            {
                if (!devices.TryGetValue(address, out var device)) devices[address] = device = new BluetoothDevice(address);
                if (name != null) device.Name = name;
                return device;
            }
        }

        internal bool InRange(string address) { lock (devices) return inRange.Contains(address); }

        /// <summary>A device comes into range; a running inquiry reports it.</summary>
        public void Add(string name, string address)
        {
            var device = Device(address, name);
            lock (devices) inRange.Add(address);
            if (Discovering) Found(device);
        }

        /// <summary>The device writes bytes to the socket connected to it.</summary>
        public void Send(string address, byte[] bytes)
        {
            BluetoothSocket socket;
            lock (sockets) socket = sockets.LastOrDefault(s => s.Device.Address == address && s.IsConnected);
            if (socket == null) throw new InvalidOperationException("no connection to " + address);
            socket.Input.Deliver(bytes);
        }

        internal void Connected(BluetoothSocket socket) { lock (sockets) sockets.Add(socket); }

        internal void Closed(BluetoothSocket socket) { lock (sockets) sockets.Remove(socket); }

        public void Switch(bool on)
        {
            if (Enabled == on) return;
            Enabled = on;
            if (!on)
            {
                StopInquiry(false);
                List<BluetoothSocket> open;
                lock (sockets) open = sockets.ToList();
                foreach (var socket in open) socket.Close();
            }
            // Android broadcasts TurningOn or TurningOff before the final state and adds the
            // previous state as an extra; this stub sends one intent that carries only the final
            // state.
            Broadcast(new Intent(BluetoothAdapter.ActionStateChanged).PutExtra(BluetoothAdapter.ExtraState, (int)(on ? State.On : State.Off)));
        }

        internal void StartInquiry()
        {
            StopInquiry(false);
            Discovering = true;
            Broadcast(new Intent(BluetoothAdapter.ActionDiscoveryStarted));
            List<string> found;
            lock (devices) found = inRange.ToList();
            foreach (var address in found) Found(Device(address));
            int run = ++inquiries;
            inquiry = new Timer(_ => phone.Post(() => { if (run == inquiries) StopInquiry(true); }), null, phone.DiscoveryTime, Timeout.InfiniteTimeSpan);
        }

        internal void StopInquiry(bool broadcast)
        {
            inquiry?.Dispose();
            inquiry = null;
            if (!Discovering) return;
            Discovering = false;
            if (broadcast) Broadcast(new Intent(BluetoothAdapter.ActionDiscoveryFinished));
        }

        /// <summary>
        /// Android's found intent also carries the device class and, when known, the signal
        /// strength and name; here only the device is attached.
        /// </summary>
        private void Found(BluetoothDevice device) => Broadcast(new Intent(BluetoothDevice.ActionFound).PutExtra(BluetoothDevice.ExtraDevice, device));

        private void Broadcast(Intent intent) => phone.Post(() => phone.Broadcast(intent));

        /// <summary>The system's dialog for ActionRequestEnable: Allow turns Bluetooth on and answers Ok.</summary>
        internal void AskToEnable(Activity caller, int requestCode)
        {
            var dialog = new AlertDialog.Builder(caller)
                .SetTitle("Bluetooth permission request")
                .SetMessage(phone.AppLabel + " wants to turn on Bluetooth.")
                .SetPositiveButton("Allow", (s, e) => { Switch(true); Answer(caller, requestCode, Result.Ok); })
                .SetNegativeButton("Deny", (s, e) => Answer(caller, requestCode, Result.Canceled))
                .Create();
            dialog.Show();
        }

        private static void Answer(Activity caller, int requestCode, Result result)
        {
            if (caller != null && requestCode >= 0) caller.PerformActivityResult(requestCode, result, null);
        }

        internal void PowerOff()
        {
            inquiry?.Dispose();
            List<BluetoothSocket> open;
            lock (sockets) open = sockets.ToList();
            foreach (var socket in open) socket.Close();
        }
    }

    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionDiscoveryStarted = "android.bluetooth.adapter.action.DISCOVERY_STARTED";
        public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";
        public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
        public const string ExtraState = "android.bluetooth.adapter.extra.STATE";

        private readonly BluetoothHub hub;

        internal BluetoothAdapter(BluetoothHub hub) { this.hub = hub; }

        public static BluetoothAdapter DefaultAdapter => Phone.Current.Bluetooth.Adapter;

        public bool IsEnabled => hub.Enabled;

        public bool IsDiscovering => hub.Discovering;

        public bool StartDiscovery()
        {
            if (!hub.Enabled) return false;
            hub.StartInquiry();
            return true;
        }

        public bool CancelDiscovery()
        {
            if (!hub.Enabled) return false;
            hub.StopInquiry(true);
            return true;
        }

        public interface ILeScanCallback : Android.Runtime.IJavaObject
        {
            void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord);
        }
    }

    public sealed class BluetoothDevice : Java.Lang.Object, OS.IParcelable
    {
        public const string ActionFound = "android.bluetooth.device.action.FOUND";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";

        internal BluetoothDevice(string address) { Address = address; }

        public string Address { get; }

        public string Name { get; internal set; }

        /// <summary>
        /// Android also starts a service discovery that later broadcasts the device's UUIDs; this
        /// stub broadcasts nothing and only reports whether the radio is on.
        /// </summary>
        public bool FetchUuidsWithSdp() => Phone.Current.Bluetooth.Enabled;

        /// <summary>
        /// The UUID is ignored here, whereas Android uses it to find the service's channel on the
        /// remote device.
        /// </summary>
        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);
    }

    public sealed class BluetoothSocket : Java.Lang.Object
    {
        private readonly BluetoothHub hub = Phone.Current.Bluetooth;
        internal readonly BluetoothDevice Device;
        internal readonly SocketInputStream Input;
        private readonly SocketOutputStream output = new SocketOutputStream();

        internal BluetoothSocket(BluetoothDevice device)
        {
            Device = device;
            Input = new SocketInputStream(Phone.Current);
        }

        public bool IsConnected { get; private set; }

        public Stream InputStream => Input;

        public Stream OutputStream => output;

        /// <summary>Fails as Android does when the radio is off or the device is out of range.</summary>
        public void Connect()
        {
            // Android's Connect blocks while the link is set up; here it succeeds or throws at
            // once.
            if (!hub.Enabled || !hub.InRange(Device.Address))
                throw new Java.IO.IOException("read failed, socket might closed or timeout, read ret: -1");
            IsConnected = true;
            hub.Connected(this);
        }

        public void Close()
        {
            IsConnected = false;
            hub.Closed(this);
            Input.Close();
            output.Close();
        }
    }

    /// <summary>A read blocks until the remote device sends bytes; Close ends a blocked read with an IOException.</summary>
    internal sealed class SocketInputStream : Stream
    {
        private readonly Phone phone;
        private readonly Queue<byte> buffer = new Queue<byte>();
        private bool closed, waiting, handedBack;

        public SocketInputStream(Phone phone) { this.phone = phone; }

        public void Deliver(byte[] bytes)
        {
            lock (buffer)
            {
                foreach (var b in bytes) buffer.Enqueue(b);
                Wake();
            }
        }

        // The waker hands the reader its busy mark back before it runs, so the phone never looks idle in between.
        private void Wake()
        {
            if (waiting && !handedBack) { handedBack = true; phone.BeginWork(); }
            Monitor.PulseAll(buffer);
        }

        public override int Read(byte[] array, int offset, int count)
        {
            lock (buffer)
            {
                while (buffer.Count == 0 && !closed)
                {
                    if (!waiting) { waiting = true; handedBack = false; phone.EndWork(); }
                    Monitor.Wait(buffer);
                }
                if (waiting)
                {
                    if (!handedBack) phone.BeginWork();
                    waiting = false;
                }
                if (buffer.Count == 0) throw new Java.IO.IOException("bt socket closed, read return: -1");
                int n = 0;
                while (n < count && buffer.Count > 0) array[offset + n++] = buffer.Dequeue();
                return n;
            }
        }

        public override void Close()
        {
            lock (buffer)
            {
                closed = true;
                Wake();
            }
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] array, int offset, int count) => throw new NotSupportedException();
    }

    /// <summary>What the app writes to the scale; the scale stand-in does not read it.</summary>
    internal sealed class SocketOutputStream : Stream
    {
        private bool closed;

        public override void Write(byte[] array, int offset, int count)
        {
            if (closed) throw new Java.IO.IOException("socket closed");
        }

        public override void Close() => closed = true;

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override int Read(byte[] array, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
