/*
 * Finds nearby Bluetooth devices and connects to one chosen as a weighing scale over an RFCOMM
 * socket. It shows the weight the scale sends and returns that weight to the caller when the user
 * confirms. OnStart registers BtReceiver and runs a chain of permission checks before classic
 * discovery starts. The receiver fills the device list, and when an address was saved from an
 * earlier session it reconnects to that device by itself. A Connecting task runs
 * BeginListenForData on a background thread, which opens the socket and stays in Run's read loop,
 * posting each chunk to the UI thread, where complete lines are parsed into a two-decimal weight.
 * The loop ends when Refresh or OnStop clears RunThread, when the socket is closed, or when the
 * stream ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Java.IO;
using Java.Util;
using AlraRia.Adapter;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Orientation = Android.Widget.Orientation;

namespace AlraRia.Bluetooth
{
    /// <summary>
    /// Handling screen size and orientation changes in the activity keeps it alive across rotation,
    /// so the open socket and the background read loop are not torn down.
    /// </summary>
    [Activity(Exported = false, Label = "Select Weighing Scale",
        Theme = "@style/CustomActionBarTheme", WindowSoftInputMode = SoftInput.StateHidden,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class BluetoothActivity : AppCompatActivity, BluetoothAdapter.ILeScanCallback
    {
        private BluetoothAdapter bluetoothAdapter;
        private BluetoothDevicesAdapter bluetoothDevicesAdapter;
        /// <summary>
        /// Created once in OnCreate, registered in OnStart and unregistered in OnStop, so
        /// broadcasts reach it only while the activity is started.
        /// </summary>
        private BtReceiver mReceiver;
        private ListView DevicesListView;
        private TextView WeightTextView;
        private TextView StatusTextView;
        private ProgressDialog scanningDialog;
        private ProgressDialog connectingDialog;
        /// <summary>
        /// The socket and its streams are set on the Connecting task's thread in BeginListenForData
        /// and closed from the UI thread by Refresh and OnStop.
        /// </summary>
        private System.IO.Stream mmInputStream;
        private System.IO.Stream mmOutputStream;
        private BluetoothSocket mmSocket;
        private byte[] readBuffer = new byte[1024];
        /// <summary>
        /// Collects text across reads until a chunk containing a newline arrives; it is touched
        /// only inside Run's RunOnUiThread callback.
        /// </summary>
        private StringBuilder readMessage = new StringBuilder();
        private List<BluetoothDevice> list = new List<BluetoothDevice>();
        private Button BtnRefresh;
        private Button BtnOkay;
        private ISharedPreferences preferences;
        private ISharedPreferencesEditor preferencesEditor;
        /// <summary>
        /// True means discovery only lists devices; false lets BtReceiver connect by itself to the
        /// saved address when that device is found. OnStart clears it when an address is saved, and
        /// Refresh sets it again.
        /// </summary>
        private bool LoadAll = true;
        /// <summary>
        /// Device picked by the automatic reconnection; BtReceiver puts it back into the list
        /// whenever it is missing.
        /// </summary>
        private BluetoothDevice connecteddevice;

        /// <summary>
        /// Request code shared by every single-permission request in StartSearching and
        /// EnableLocationPermission, so all their answers arrive in the same branch of
        /// OnRequestPermissionsResult.
        /// </summary>
        private const int ENABLE_LOCATION = 111;
        private const string BluetoothPermission = Manifest.Permission.Bluetooth;
        private const string BluetoothAdminPermission = Manifest.Permission.BluetoothAdmin;
        private const string BluetoothConnectPermission = Manifest.Permission.BluetoothConnect;
        private const string BluetoothScanPermission = Manifest.Permission.BluetoothScan;
        /// <summary>
        /// Condition of the read loop in Run. Refresh and OnStop set it false; each new connection
        /// sets it true again in BeginListenForData.
        /// </summary>
        private bool RunThread = true;

        [global::Android.Content.BroadcastReceiver(Enabled = true, Exported = false)]
        private class BtReceiver : BroadcastReceiver
        {
            private BluetoothActivity activity;

            /// <summary>
            /// A parameterless constructor lets the platform create the receiver; the activity
            /// field stays null in that case, and OnReceive would throw. The receiver is not
            /// exported, so other apps cannot make the platform create it.
            /// </summary>
            public BtReceiver()
            {
            }

            public BtReceiver(BluetoothActivity activity)
            {
                this.activity = activity;
            }

            /// <summary>
            /// Handles the four actions that OnStart registers. Discovery start shows the scanning
            /// dialog, each found device is added once, discovery end hides the dialog, and
            /// Bluetooth turning off asks for it to be enabled again.
            /// </summary>
            public override void OnReceive(Context context, Intent intent)
            {
                String action = intent.Action;
                if (BluetoothAdapter.ActionDiscoveryStarted.Equals(action))
                {
                    if (!activity.scanningDialog.IsShowing)
                    {
                        activity.scanningDialog.SetMessage("Scanning Devices");
                        activity.scanningDialog.Show();
                    }
                }
                else if (BluetoothDevice.ActionFound.Equals(action))
                {
                    // FetchUuidsWithSdp only starts an asynchronous service lookup on the device;
                    // nothing here waits for it.
                    var device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                    device.FetchUuidsWithSdp();
                    // GetPosition returns -1 for a device not yet listed; BluetoothDevice equality
                    // is by address, so repeated ActionFound broadcasts for one device add it only
                    // once.
                    if (activity.bluetoothDevicesAdapter.GetPosition(device) == -1)
                    {
                        activity.bluetoothDevicesAdapter.Add(device);
                        activity.bluetoothDevicesAdapter.NotifyDataSetChanged();
                        if (!string.IsNullOrEmpty(activity.preferences.GetString(Constants.CONNECTED_BT_DEVICE, "")))
                        {
                            // Automatic reconnection happens only when LoadAll is false and this
                            // address matches the saved one. Discovery is cancelled first because
                            // a running scan slows down an RFCOMM connection.
                            if (!activity.LoadAll && device.Address.Equals(activity.preferences.GetString(Constants.CONNECTED_BT_DEVICE, "")))
                            {
                                activity.connecteddevice = device;
                                activity.bluetoothAdapter.CancelDiscovery();
                                new Connecting(activity, device).Execute();
                            }
                        }
                    }
                    // After Refresh clears the list, the remembered device is added back on the
                    // next found broadcast even if it is not itself rediscovered.
                    if (activity.connecteddevice != null && activity.bluetoothDevicesAdapter.GetPosition(activity.connecteddevice) == -1)//NOT FOUND IN LIST
                    {
                        activity.bluetoothDevicesAdapter.Add(activity.connecteddevice);
                        activity.bluetoothDevicesAdapter.NotifyDataSetChanged();
                    }
                    // Refresh stays disabled from OnCreate until at least one device has been
                    // found.
                    activity.BtnRefresh.Enabled = true;
                }
                else if (BluetoothAdapter.ActionDiscoveryFinished.Equals(action))
                {
                    if (activity.scanningDialog.IsShowing)
                        activity.scanningDialog.Dismiss();
                }
                else if (action.Equals(BluetoothAdapter.ActionStateChanged))
                {
                    // int.MinValue is the fallback when the extra is missing; it matches no state
                    // and is ignored.
                    int state = intent.GetIntExtra(BluetoothAdapter.ExtraState, int.MinValue);
                    if (state == (int)State.Off)
                        activity.EnableBluetooth();
                }
            }
        }

        /// <summary>
        /// Sets up the views, the default Bluetooth adapter, two non-cancelable progress dialogs
        /// and the receiver; discovery itself waits for OnStart.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.activity_bluetooth);
                DevicesListView = FindViewById<ListView>(Resource.Id.DevicesListView);
                WeightTextView = FindViewById<TextView>(Resource.Id.WeightTextView);
                StatusTextView = FindViewById<TextView>(Resource.Id.StatusTextView);
                BtnRefresh = FindViewById<Button>(Resource.Id.BtnRefresh);
                BtnOkay = FindViewById<Button>(Resource.Id.BtnOkay);
                BtnRefresh.Enabled = false;

                bluetoothAdapter = BluetoothAdapter.DefaultAdapter;
                bluetoothDevicesAdapter = new BluetoothDevicesAdapter(this);
                DevicesListView.Adapter = bluetoothDevicesAdapter;

                scanningDialog = new ProgressDialog(this);
                connectingDialog = new ProgressDialog(this);
                scanningDialog.SetCancelable(false);
                connectingDialog.SetCancelable(false);
                // A device without Bluetooth only logs here; bluetoothAdapter stays null for the
                // later calls that use it.
                if (bluetoothAdapter == null)
                {
                    Android.Util.Log.Error(Constants.TAG, "Device has no bluetooth");
                }
                mReceiver = new BtReceiver(this);
                BtnRefresh.Click += OnRefreshClicked;
                BtnOkay.Click += OnOkayClicked;
                DevicesListView.ItemClick += OnItemClick;

                WeightTextView.Typeface = Typeface.CreateFromAsset(Assets, "digital_7.ttf");
                StatusTextView.Text = "Connecting...";
                StatusTextView.Visibility = ViewStates.Gone;

                // The "AppData" preferences hold the address of the last used scale under
                // Constants.CONNECTED_BT_DEVICE, written by BeginListenForData.
                preferences = GetSharedPreferences("AppData", FileCreationMode.Private);
                preferencesEditor = preferences.Edit();

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sends the shown weight back as the "result" extra with Result.Ok, and an empty display
        /// counts as "0". The text is parsed with the current culture and reformatted with "0.##",
        /// so "12.50" becomes "12.5" and "0" stays "0". If parsing throws, the activity stays open.
        /// </summary>
        private void OnOkayClicked(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(WeightTextView.Text))
                    WeightTextView.Text = "0";
                Intent i = new Intent();
                i.PutExtra("result", Convert.ToDouble(WeightTextView.Text).ToString("0.##"));
                SetResult(Result.Ok, i);
                Finish();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Asks before connecting: Connect starts a Connecting task for the tapped device, and
        /// Close does nothing.
        /// </summary>
        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var device = (BluetoothDevice)bluetoothDevicesAdapter.GetItem(e.Position);
            var builder = new AlertDialog.Builder(this);
            builder.SetCancelable(false);
            builder.SetTitle("Connect");
            builder.SetMessage("Do you want to connect to: " + device.Name + " - " + device.Address);
            builder.SetPositiveButton("Connect", (c, ev) =>
            {
                new Connecting(this, device).Execute();
            });
            builder.SetNegativeButton("Close", (c, ev) =>
            {
            });
            builder.Show();
        }

        /// <summary>
        /// Drops the current connection and lists devices from scratch. LoadAll is set true so the
        /// saved scale is not reconnected automatically during this scan.
        /// </summary>
        private void OnRefreshClicked(object sender, EventArgs e)
        {
            try
            {
                LoadAll = true;
                try
                { RunThread = false;

                    if (mmSocket != null && mmSocket.IsConnected)
                    {
                        mmSocket.Close();
                        mmInputStream.Close();
                        mmOutputStream.Close();
                    }
                }
                catch (Java.IO.IOException ex)
                {
                }
                bluetoothDevicesAdapter.Clear();
                bluetoothDevicesAdapter.NotifyDataSetChanged();
                // With Bluetooth off, enabling is requested first, and OnActivityResult restarts
                // the search once the user agrees.
                if (bluetoothAdapter.IsEnabled)
                    StartSearching();
                else
                    EnableBluetooth();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Registers the receiver on each start to pair with the unregister in OnStop. It then arms
        /// automatic reconnection if a scale address was saved, and starts the permission chain and
        /// discovery.
        /// </summary>
        protected override void OnStart()
        {
            try
            {
                base.OnStart();
                var filter = new IntentFilter();
#pragma warning disable CS0618 // Type or member is obsolete
                filter.AddAction(BluetoothDevice.ActionFound);
                filter.AddAction(BluetoothAdapter.ActionStateChanged);
                filter.AddAction(BluetoothAdapter.ActionDiscoveryStarted);
                filter.AddAction(BluetoothAdapter.ActionDiscoveryFinished);
                RegisterReceiver(mReceiver, filter);
                if (!string.IsNullOrEmpty(preferences.GetString(Constants.CONNECTED_BT_DEVICE, "")))
                {
                    LoadAll = false;
                }
                if (bluetoothAdapter.IsEnabled)
                    StartSearching();
                else
                    EnableBluetooth();
            }
            catch (Exception ex) { }
        }

        protected override void OnStop()
        {
            
            // Closing the socket ends the blocked read in Run. A connect still in progress is
            // closed by BeginListenForData once Run sees RunThread cleared below.
            if (mmSocket != null && mmSocket.IsConnected)
            {
                mmSocket.Close();
                mmInputStream.Close();
                mmOutputStream.Close();
            }
            UnregisterReceiver(mReceiver);
            RunThread = false;
            base.OnStop();
        }

        /// <summary>
        /// True only when all four Bluetooth permissions are granted, including BluetoothConnect
        /// and BluetoothScan.
        /// </summary>
        private bool CheckBluetoothPermissions()
        {
            return ContextCompat.CheckSelfPermission(this,
                       BluetoothPermission) == (int)Permission.Granted
                   && ContextCompat.CheckSelfPermission(this,
                       BluetoothAdminPermission) == (int)Permission.Granted
                   && ContextCompat.CheckSelfPermission(this,
                       BluetoothConnectPermission) == (int)Permission.Granted &&
                   ContextCompat.CheckSelfPermission(this,
                       BluetoothScanPermission) == (int)Permission.Granted;
        }

        /// <summary>
        /// Requests all four Bluetooth permissions at once under request code 1; the rationale
        /// check has an empty body, so the request is made either way.
        /// </summary>
        private void RequestBluetoothPermissions()
        {
            if (ActivityCompat.ShouldShowRequestPermissionRationale(this,
                    BluetoothPermission) && ActivityCompat
                    .ShouldShowRequestPermissionRationale(
                        this, BluetoothAdminPermission))
            {
            }

            //newer 12 devices uses new bluetooth permisssions BluetoothScan & BluetoothConnect
            ActivityCompat.RequestPermissions(this, new[] { BluetoothPermission, BluetoothAdminPermission, BluetoothConnectPermission, BluetoothScanPermission },
                1);
        }

        /// <summary>
        /// Request code 1 leads to StartSearching whether or not the permissions were granted,
        /// because StartSearching checks each permission again and asks for whatever is still
        /// missing.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode,
            string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (requestCode == 1)
                if (grantResults[0] == Permission.Granted
                    && grantResults[1] == Permission.Granted && grantResults[2] == Permission.Granted && grantResults[3] == Permission.Granted)
                                { StartSearching(); }
                else
                {
                    StartSearching();
                }

            // Answers to the single requests from StartSearching arrive here. For example, when
            // Bluetooth is granted, StartSearching runs again, finds BluetoothAdmin missing and
            // asks for it, so the chain advances one permission per answer.
            if (requestCode == ENABLE_LOCATION)
            {
                for (int i = 0; i < permissions.Length; i++)
                {
                    var permission = permissions[i];
                    var grantResult = grantResults[i];

                    // A granted permission continues the chain. A coarse location denial brings
                    // back the location request, unless the user has told it not to ask again.
                    if (permission.Equals(Manifest.Permission.AccessCoarseLocation))
                    {
                        if (grantResult == Permission.Granted)
                        {
                            if (permission.Equals(Manifest.Permission.AccessCoarseLocation))
                            {
                                if (grantResult == Permission.Granted)
                                {
                                    StartSearching();
                                }
                                else
                                {
                                    EnableLocationPermission();
                                }
                            }
                        }
                        else if (ActivityCompat.ShouldShowRequestPermissionRationale(this, permission))
                        {
                            EnableLocationPermission();
                        }
                    }
                    else if (grantResult == Permission.Granted)
                        StartSearching();
                }
            }
        }


        /// <summary>
        /// Checks permissions in a fixed order and requests only the first missing one before
        /// returning: Bluetooth, BluetoothAdmin, then on Android 12 and newer BluetoothConnect and
        /// BluetoothScan, then coarse and fine location. Discovery starts only when every one is
        /// granted.
        /// </summary>
        private void StartSearching()
        {
            try
            {
                if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.Bluetooth) != (int)Android.Content.PM.Permission.Granted)
                {
                    ActivityCompat.RequestPermissions(this,
                        new string[] { Manifest.Permission.Bluetooth  }, ENABLE_LOCATION);
                    return;
                }
                if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.BluetoothAdmin) != (int)Android.Content.PM.Permission.Granted)
                {
                    ActivityCompat.RequestPermissions(this,
                        new string[] { Manifest.Permission.BluetoothAdmin }, ENABLE_LOCATION);
                    return;
                }
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.S)
                {
                    if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.BluetoothConnect) != (int)Android.Content.PM.Permission.Granted)
                    {
                        ActivityCompat.RequestPermissions(this,
                            new string[] { Manifest.Permission.BluetoothConnect }, ENABLE_LOCATION);
                        return;
                    }
                    if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.BluetoothScan) != (int)Android.Content.PM.Permission.Granted)
                    {
                        ActivityCompat.RequestPermissions(this,
                            new string[] { Manifest.Permission.BluetoothScan }, ENABLE_LOCATION);
                        return;
                    }
                }
                if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessCoarseLocation) != (int)Android.Content.PM.Permission.Granted)
                {
                    ActivityCompat.RequestPermissions(this,
                        new string[] { Manifest.Permission.AccessCoarseLocation }, ENABLE_LOCATION);
                    return;
                }
                if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) != (int)Android.Content.PM.Permission.Granted)
                {
                    ActivityCompat.RequestPermissions(this,
                        new string[] { Manifest.Permission.AccessFineLocation }, ENABLE_LOCATION);
                    return;
                }

                // The location dialog does not wait for the user; discovery below starts either
                // way.
                CheckLocationProviderEnabled();

                // A scan already running is cancelled, so StartDiscovery begins a fresh one; its
                // start broadcast shows the scanning dialog.
                if (bluetoothAdapter.IsDiscovering)
                    bluetoothAdapter.CancelDiscovery();
                bluetoothAdapter.StartDiscovery();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Can issue two requests in a row, coarse then fine location, each with ENABLE_LOCATION.
        /// </summary>
        private void EnableLocationPermission()
        {
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessCoarseLocation)
                    != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this,
                    new string[] { Manifest.Permission.AccessCoarseLocation },
                    ENABLE_LOCATION);
            }
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation)
                    != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this,
                    new string[] { Manifest.Permission.AccessFineLocation },
                    ENABLE_LOCATION);
                return;
            }
        }

        /// <summary>
        /// Asks the system to turn Bluetooth on, and the answer comes back in OnActivityResult with
        /// Constants.REQUEST_ENABLE_BT. If starting that request throws, a dialog offers this app's
        /// settings page instead.
        /// </summary>
        private void EnableBluetooth()
        {
            try
            {
                Intent turnOn = new Intent(BluetoothAdapter.ActionRequestEnable);
                StartActivityForResult(turnOn, Constants.REQUEST_ENABLE_BT);
            }
            catch (Exception ex)
            {
                var builder = new AlertDialog.Builder(this);
                builder.SetCancelable(false);
                builder.SetTitle(GetString(Resource.String.app_name));
                builder.SetMessage("Enable Bluetooth Permissions");
                builder.SetPositiveButton("Ok", (c, ev) =>
                {
                    StartActivity(new Intent("android.settings.APPLICATION_DETAILS_SETTINGS", Android.Net.Uri.Parse("package:" + this.PackageName)));
                });
                builder.Show();
            }
        }

        protected override void OnActivityResult(int requestCode,
            [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only an accepted enable request resumes the search; a refusal leaves the screen idle
            // until Refresh.
            if (requestCode == Constants.REQUEST_ENABLE_BT)
                if (resultCode == Result.Ok)
                    StartSearching();
        }

        /// <summary>
        /// Checks only the GPS provider; when it is off, a dialog offers the location settings
        /// screen. That screen is started from the application context, which needs the NewTask
        /// flag.
        /// </summary>
        private void CheckLocationProviderEnabled()
        {
            var manager = ApplicationContext.GetSystemService(LocationService)
                as LocationManager;

            if ((manager != null) && (!manager.IsProviderEnabled(LocationManager.GpsProvider)))
            {
                var builder = new AlertDialog.Builder(this);
                builder.SetCancelable(false);
                builder.SetTitle(GetString(Resource.String.app_name));
                builder.SetMessage("Please enable Location Services/Location Access");
                builder.SetPositiveButton("Ok", (c, ev) =>
                {
                    // Launch settings, allowing user to make a change
                    var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                    intent.AddFlags(ActivityFlags.NewTask);
                    ApplicationContext.StartActivity(intent);
                });
                builder.Show();
            }
        }

        /// <summary>
        /// Runs on the Connecting task's background thread and blocks for the whole session: it
        /// connects, then stays in Run until the loop ends. RunThread is set true first so a new
        /// session can start after Refresh or OnStop cleared it.
        /// </summary>
        private void BeginListenForData(BluetoothDevice mmDevice)
        {
            RunThread = true;
            try
            {
                try
                {
                    // The socket targets the service record identified by Constants.myUUID on the
                    // device.
                    mmSocket = mmDevice.CreateRfcommSocketToServiceRecord(Constants.myUUID);
                    if (mmSocket.IsConnected)
                    {
                        mmSocket.Close();
                    }
                    mmSocket.Connect();
                }
                catch (Java.IO.IOException ioe)
                {
                    // One retry with a fresh socket, after closing the failed one. If the retry
                    // also fails, the outer catch finishes the activity.
                    mmSocket?.Close();
                    mmSocket = mmDevice.CreateRfcommSocketToServiceRecord(Constants.myUUID);
                    mmSocket.Connect();
                }


                mmOutputStream = mmSocket.OutputStream;
                mmInputStream = mmSocket.InputStream;

                Run();
                // The address is only saved once Run returns, which happens after RunThread is
                // cleared or the stream ends.
                preferencesEditor.PutString(Constants.CONNECTED_BT_DEVICE, mmDevice.Address);
                preferencesEditor.Apply();
            }
            catch (Exception ex)
            {
                // A failed retry, or any other error here, closes the activity without setting a
                // result.
                Finish();
            }
            finally
            {
                // The loop is over, so the socket is released whichever way it ended.
                mmSocket?.Close();
                if (connectingDialog.IsShowing)
                    connectingDialog.Dismiss();
            }
        }

        public void Run()
        {
            // The scanning dialog is closed once the connection is up.
            scanningDialog.Dismiss();

            while (RunThread)
            {

                try
                {
                        byte[] buffer = new byte[1024];
                        // Read returns 0 or -1 at end of stream, and throws once the socket is
                        // closed; either ends the loop.
                        int bytesRead = mmInputStream.Read(buffer, 0, buffer.Length);
                        if (bytesRead <= 0)
                            break;
                        // Java's String(byte[], int, int) decodes the bytes read with the platform
                        // default charset.
                        var result= new Java.Lang.String(buffer, 0, bytesRead);

                        if (result != null)
                        {
                            // Each chunk goes to the UI thread in its own callback, and the
                            // callbacks run in the order they were posted, so readMessage is built
                            // in arrival order.
                            RunOnUiThread(() =>
                            {
                                if (connectingDialog.IsShowing)
                                    connectingDialog.Dismiss();

                                readMessage.Append(result);

                            // Parsing waits for a chunk containing a newline; until then text only
                            // accumulates.
                            if (result.Contains("\n"))
                            {
                                Android.Util.Log.Verbose("DATA", readMessage.ToString());

                                // Carriage returns and spaces are removed, the text is split into
                                // lines with empty ones dropped, and the last line is read as an
                                // invariant-culture decimal rounded to two places. For example, "
                                // 12.345\r\n" becomes "12.345" and then 12.35. Zero, negative or
                                // unparsable values display "0.00".
                                var str = readMessage.ToString().Replace("\r", "").Replace(" ","").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                                    str = str.Where(x => (x ?? "") != "").ToArray();
                                    try
                                    {
                                        if (str.Count() > 0)
                                        {
                                            decimal amount = Convert.ToDecimal(str[str.Count() - 1], System.Globalization.CultureInfo.InvariantCulture);
                                            amount = decimal.Round(amount, 2, MidpointRounding.AwayFromZero);
                                            if (amount > 0)
                                                WeightTextView.Text = amount.ToString();
                                            else
                                                WeightTextView.Text = "0.00";
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        WeightTextView.Text = "0.00";
                                    }
                                // The whole buffer is cleared, so any text after the newline in
                                // the same chunk is discarded rather than carried to the next
                                // line.
                                readMessage.Length = 0;


                            }
                        });
                        }
                }
                catch (Exception ex)
                {
                    // Any read error ends the loop, including the one raised by a socket that
                    // Refresh or OnStop closed.
                    break;
                }

            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            try
            {
                base.OnCreateOptionsMenu(menu);
                MenuInflater.Inflate(Resource.Menu.menu_back, menu);
            }
            catch (Exception ex)
            {

            }
            return true;
        }

        /// <summary>
        /// The back menu item behaves like the back key, which finishes without a result; base
        /// handling still runs afterwards.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_back)
            {
                try
                {
                    OnBackPressed();
                }
                catch (Exception ex)
                {
                }
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Empty; devices arrive through BtReceiver's ActionFound broadcasts from classic
        /// discovery.
        /// </summary>
        public void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord)
        {

        }

        /// <summary>
        /// Shows the connecting dialog on the UI thread, runs the whole connection session in
        /// DoInBackground, and dismisses the dialog when it returns. AsyncTask.Execute runs tasks
        /// one at a time on a shared serial executor, so a second Connecting started during a
        /// session waits until the first one's Run returns.
        /// </summary>
        public class Connecting : AsyncTask
        {
            BluetoothActivity activity;
            BluetoothDevice device;
            public Connecting(BluetoothActivity activity, BluetoothDevice device)
            {
                this.activity = activity;
                this.device = device;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                activity.connectingDialog.SetMessage("Connecting...");
                activity.connectingDialog.Show();
            }

            protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
            {
                activity.BeginListenForData(device);
                return "";
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                activity.connectingDialog.Dismiss();
                base.OnPostExecute(result);
            }
        }


    }
}
