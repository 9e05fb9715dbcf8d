/*
 * Each test opens a fresh Session, drives the app with device commands through s.Run, and checks
 * the printed screen text of the barcode screens opened from gridView_menu entries 0, 2 and 3.
 * Where a save is involved, s.Field reads the stored value back. Expected strings follow
 * TextDevice's rendering: quoted text, an indent that grows by two spaces for each printed level,
 * and dialog lines indented three spaces.
 */
using Xunit;

namespace AlraRia.Tests
{
    public class BarcodeTests
    {
        [Fact]
        public void VisitDetailListsTheBarcodesWithTheDateForTheirStatus()
        {
            using var s = new Session();
            var screen = s.Run("item gridView_menu 0");
            Assert.Contains("== View Visit Details ==", screen);
            // Matching description, quantity and date as one indented block ties each date to its
            // own row. GV-R-0002 carries weight 3.25, while GV-Y-0001 has an empty one.
            Assert.Contains("list_row_txt_description \"GV-R-0002\"\n    EditText txtview_quantity \"3.25\"\n    TextView list_row_txt_Date \"05-12-2026\"", screen);
            Assert.Contains("list_row_txt_description \"GV-Y-0001\"\n    EditText txtview_quantity \"\"\n    TextView list_row_txt_Date \"02-12-2026\"", screen);
            Assert.Contains("list_row_txt_Date \"08-12-2026\"", screen);
            // Scanbtn in row 2 opens a dialog whose message lines are printed with the three-space
            // indent TextDevice adds after each newline, so the status, the empty weight and the
            // date appear as separate lines.
            Assert.Contains("GV-Y-0003\n   Status: G\n   Weight: \n   Date: 08-12-2026", s.Run("row listView_visitBarcodes 2 Scanbtn"));
        }

        [Fact]
        public void CancelRemovesTheRowOnlyAfterConfirming()
        {
            using var s = new Session();
            s.Run("item gridView_menu 0");
            Assert.Contains("Do you want to cancel the barcode GV-Y-0001?", s.Run("row listView_visitBarcodes 0 list_row_img1"));
            // The negative button must leave the barcode in the list.
            Assert.Contains("GV-Y-0001", s.Run("dialog negative"));
            s.Run("row listView_visitBarcodes 0 list_row_img1");
            var screen = s.Run("dialog positive");
            Assert.DoesNotContain("GV-Y-0001", screen);
            // The list held rows 0 to 2 before the confirmed cancel, so exactly rows 0 and 1
            // remain.
            Assert.Contains("row 1:", screen);
            Assert.DoesNotContain("row 2:", screen);
        }

        [Fact]
        public void WeightEntryShowsTheWeightReadOnlyAndCancelsByPosition()
        {
            using var s = new Session();
            var screen = s.Run("item gridView_menu 2");
            // On this screen the weight is a TextView inside countlist, and no editable etCount is
            // present.
            Assert.Contains("LinearLayout countlist\n      TextView txtCount \"3.25\"", screen);
            Assert.DoesNotContain("etCount", screen);
            // Cancelling by position: the cancel button of row 1 must remove GV-R-0002.
            s.Run("row listView_barcodeWeight 1 cancel");
            Assert.DoesNotContain("GV-R-0002", s.Run("dialog positive"));
        }

        [Fact]
        public void TheWeightFieldKeepsFourDigitsAndTwoDecimals()
        {
            using var s = new Session();
            s.Run("item gridView_menu 2");
            s.Run("row listView_barcodeWeight 0 save");
            // The field filter drops input past two decimals (12.345 becomes 12.34) and past four
            // whole digits (12345 becomes 1234); the last accepted value, 1234, is what gets
            // saved.
            Assert.Contains("editTxt_dialog_weight \"12.34\"", s.Run("type editTxt_dialog_weight 12.345"));
            Assert.Contains("editTxt_dialog_weight \"1234\"", s.Run("type editTxt_dialog_weight 12345"));
            s.Run("dialog positive");
            Assert.Equal("1234", s.Field("GetBarcodeList", "CL0001", "BCDI_Weight"));
        }

        [Fact]
        public void ATypedWeightIsSavedFromTheReceiptOfBags()
        {
            using var s = new Session();
            var screen = s.Run("item gridView_menu 3");
            Assert.Contains("LinearLayout count\n      EditText etCount \"3.25\"", screen);
            // Run splits the command into at most three parts, so "2 etCount 2.5" becomes row 2,
            // view etCount and text 2.5, and the enabled EditText is typed into instead of tapped.
            s.Run("row listView_barcodeWeightList 2 etCount 2.5");
            s.Run("row listView_barcodeWeightList 2 save");
            Assert.Equal("2.5", s.Field("GetBarcodeList", "CL0001", "BCDI_Weight", 2));
            // Only row 2 changes; the weight read without a row index stays empty.
            Assert.Equal("", s.Field("GetBarcodeList", "CL0001", "BCDI_Weight"));
        }

        [Fact]
        public void ASaveTheServiceRefusesShowsTheError()
        {
            using var s = new Session();
            s.Run("item gridView_menu 3");
            // Stopping the web application held as s.App makes the save request fail, and the
            // screen must then show the error text.
            s.App.StopAsync().GetAwaiter().GetResult();
            Assert.Contains("Unknown Exception", s.Run("row listView_barcodeWeightList 0 save"));
        }
    }
}
