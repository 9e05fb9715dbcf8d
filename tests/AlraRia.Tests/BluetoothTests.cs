using System.Globalization;
using Xunit;

namespace AlraRia.Tests
{
    public class BluetoothTests
    {
        private const string Scale = "00:11:22:33:44:55";

        private static Session Connected()
        {
            var s = new Session();
            s.OpenScale();
            s.Run("bt add Scale-1 " + Scale);
            s.Run("item DevicesListView 0");
            s.Run("dialog positive");
            return s;
        }

        [Fact]
        public void DiscoveryListsEachDeviceOnce()
        {
            using var s = new Session();
            s.Run("bt add Scale-1 " + Scale);
            var screen = s.OpenScale();
            Assert.Contains("Scanning Devices", screen);
            s.Run("bt add Scale-2 66:77:88:99:AA:BB");
            // Adding Scale-1 a second time must not add a row: two devices fill rows 0 and 1 only.
            screen = s.Run("bt add Scale-1 " + Scale);
            Assert.Contains("row 1:", screen);
            Assert.DoesNotContain("row 2:", screen);
            Assert.Contains("btTextViewAddress \"66:77:88:99:AA:BB\"", screen);
            // The Refresh button must not be rendered as disabled.
            Assert.DoesNotContain("BtnRefresh \"Refresh\" disabled", screen);
        }

        [Fact]
        public void EachWeightLineIsShownRoundedAndBadLinesShowZero()
        {
            using var s = Connected();
            // 12.456 shows as 12.46 with two decimals; a negative reading and unparsable text both
            // show 0.00.
            Assert.Contains("WeightTextView \"12.46\"", s.Run("bt send " + Scale + " 12.456\\r\\n"));
            Assert.Contains("WeightTextView \"0.00\"", s.Run("bt send " + Scale + " -3.5\\r\\n"));
            s.Run("bt send " + Scale + " 7.");
            // "7." and "5\n" arrive in two sends and must be joined into one line, 7.5, with a
            // bare LF ending it.
            Assert.Contains("WeightTextView \"7.5\"", s.Run("bt send " + Scale + " 5\\n"));
            Assert.Contains("WeightTextView \"0.00\"", s.Run("bt send " + Scale + " abc\\r\\n"));
            // DefaultThreadCurrentCulture is process-wide, so with de-DE the display uses a
            // decimal comma. The finally block restores en-US so that later tests run under the
            // culture TextDevice set.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try { Assert.Contains("WeightTextView \"12,46\"", s.Run("bt send " + Scale + " 12.456\\r\\n")); }
            finally { CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("en-US"); }
        }

        [Fact]
        public void AScaleReconnectedAfterRefreshIsReadAndADroppedLinkEndsTheLoop()
        {
            using var s = Connected();
            s.Run("click BtnRefresh");
            s.Run("item DevicesListView 0");
            s.Run("dialog positive");
            // After Refresh and a new pick, readings must reach the screen again.
            Assert.Contains("WeightTextView \"7.25\"", s.Run("bt send " + Scale + " 7.25\\r\\n"));
            var screen = s.Run("bluetooth off");
            Assert.Contains("Bluetooth permission request", screen);
            // Settle prints "did not settle" when the app never goes idle, so this checks that the
            // reading loop stops once the link drops.
            Assert.DoesNotContain("did not settle", screen);
        }

        [Fact]
        public void OkReturnsTheWeightAndSaveStoresIt()
        {
            using var s = Connected();
            s.Run("bt send " + Scale + " 12.456\\r\\n");
            // BtnOkay carries the 12.46 reading into the weight dialog; the positive button then
            // shows it in the list and stores it.
            Assert.Contains("editTxt_dialog_weight \"12.46\"", s.Run("click BtnOkay"));
            var screen = s.Run("dialog positive");
            Assert.Contains("txtCount \"12.46\"", screen);
            Assert.Equal("12.46", s.Field("GetBarcodeList", "CL0001", "BCDI_Weight"));
        }

        [Fact]
        public void TheLastScaleConnectsByItselfOnTheNextStart()
        {
            using var s = Connected();
            s.Run("click BtnOkay");
            s.Run("dialog negative");
            s.Run("row listView_barcodeWeight 0 save");
            var screen = s.Run("click btn_dialog_weigh");
            // Reopening weighing for row 0 must not ask to connect again, and readings must arrive
            // right away from the last scale used.
            Assert.DoesNotContain("Do you want to connect", screen);
            Assert.Contains("WeightTextView \"4.2\"", s.Run("bt send " + Scale + " 4.2\\n"));
        }

        [Fact]
        public void BluetoothOffAsksToTurnItOn()
        {
            using var s = new Session();
            s.OpenScale();
            var screen = s.Run("bluetooth off");
            Assert.Contains("Bluetooth permission request", screen);
            s.Run("bt add Scale-1 " + Scale);
            // After Bluetooth is turned off on the scale screen, accepting the permission request
            // must lead to the newly added Scale-1 being listed.
            Assert.Contains("btListViewRowTxtView \"Scale-1\"", s.Run("dialog positive"));
        }

        [Fact]
        public void GpsOffPromptsForLocationServices()
        {
            using var s = new Session();
            s.Run("gps off");
            // With GPS off, opening the scale screen must show the location prompt.
            Assert.Contains("Please enable Location Services/Location Access", s.OpenScale());
        }
    }
}
