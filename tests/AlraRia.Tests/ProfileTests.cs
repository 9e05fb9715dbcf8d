/*
 * Tests the client profile screen, which is opened as menu item 1 after login, across its tabs.
 * Saved values are checked by reading back the service's GetClientProfile row through
 * Session.Field, not the screen. The cases cover saving an edit with its modified stamp, mandatory
 * fields blocking a save, and a city id kept unchanged. Further cases cover GPS input limits,
 * e-mail and web site checks, the waste collection other-city row, and a stopped service.
 */
using AlraRia;
using Xunit;

namespace AlraRia.Tests
{
    public class ProfileTests
    {
        /// <summary>
        /// The default greenvalley account reads back as client CL0001, and sunrise as CL0002.
        /// </summary>
        private static Session OpenProfile(string user = "greenvalley", string password = "gv@123")
        {
            var s = new Session(user, password);
            s.Run("item gridView_menu 1");
            return s;
        }

        /// <summary>
        /// Each row gives a tab, a field with its stored value, that tab's save menu item and the
        /// service column the field maps to. The same text 14.25 goes into every field, so the
        /// read-back proves the save reached that column.
        /// </summary>
        [Theory]
        [InlineData(0, "editTxt_cp_AP_design", "Director", "Savebtn", "CP_Designation")]
        [InlineData(1, "editTxt_cp_addrsLine3", "Near Park", "add_save", "CP_Address3")]
        [InlineData(2, "editTxt_cp_GPS_Latitude", "13.0850", "customerProfile_menu_Save", "CP_Latitude")]
        [InlineData(3, "ClientProfile_IAD_namHKInchrge_Textbox", "Lakshmi V", "App_Save", "CP_HKInCharge")]
        [InlineData(4, "editTxt_cp_WC_addrsLine2", "Anna Nagar", "itemMenu_CP_WSCSave", "CP_WCAddress2")]
        public void EachTabShowsTheProfileAndSavesAnEdit(int tab, string field, string stored, string save, string column)
        {
            using var s = OpenProfile();
            Assert.Contains(field + " \"" + stored + "\"", s.Run("tab " + tab));
            s.Run("type " + field + " 14.25");
            // The time is taken at minute precision before and after the save. The stored stamp
            // must equal one of the two, which still holds if the minute rolls over during the
            // save.
            var before = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            Assert.Contains("Records are saved successfully", s.Run("menu " + save));
            var after = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            Assert.Equal("14.25", s.Field("GetClientProfile", "CL0001", column));
            Assert.Contains(s.Field("GetClientProfile", "CL0001", "CP_ModifiedOn"), new[] { before, after });
            Assert.Equal("greenvalley", s.Field("GetClientProfile", "CL0001", "CP_ModifiedBy"));
            // Dismissing the success alert returns to the client's menu screen.
            Assert.Contains("== Green Valley Hospital ==", s.Run("dialog positive"));
        }

        [Theory]
        [InlineData(0, "editTxt_cp_AP_namOfAuthPerson", "Savebtn", "Name of the authorized person")]
        [InlineData(1, "editTxt_cp_addressPincode", "add_save", "Pincode is required")]
        [InlineData(3, "ClientProfile_IAD_namPurchInchrgeContNo_Textbox", "App_Save", "Purchase in-charge contact number")]
        [InlineData(4, "editTxt_cp_WC_namAcctInchrgeContNo", "itemMenu_CP_WSCSave", "Waste Collection Accounts in-charge name is required contact number is required")]
        public void AnEmptiedMandatoryFieldIsListedAndNothingIsSent(int tab, string field, string save, string message)
        {
            using var s = OpenProfile();
            s.Run("tab " + tab);
            // Nothing follows the field name, so the field is emptied.
            s.Run("type " + field + " ");
            var screen = s.Run("menu " + save);
            Assert.Contains("Please select/enter the following mandatory field(s):", screen);
            Assert.Contains(message, screen);
            // SaveCLientProfile being absent from the call log proves validation stopped before
            // any request.
            Assert.DoesNotContain("SaveCLientProfile", s.Service.Calls);
        }

        [Fact]
        public void ACityIdMatchingNoLoadedCityIsKeptOnSave()
        {
            using var s = OpenProfile("sunrise", "sun@456");
            s.Run("tab 1");
            Assert.Contains("Records are saved successfully", s.Run("menu add_save"));
            // Saving the communication tab without edits must leave sunrise's city id at 5.
            Assert.Equal("5", s.Field("GetClientProfile", "CL0002", "CP_CTY_City"));
        }

        /// <summary>
        /// Latitude 123 is cut to 12 and longitude 181 to 18. Meanwhile 1.5, 80.21, 8.5 and
        /// longitude 123 are kept. So the dot survives, and a digit that would take the value past
        /// its degree limit is refused.
        /// </summary>
        [Fact]
        public void GpsCoordinatesKeepTheirDotAndCapTheDegrees()
        {
            using var s = OpenProfile();
            s.Run("tab 2");
            Assert.Contains("editTxt_cp_GPS_Latitude \"1.5\"", s.Run("type editTxt_cp_GPS_Latitude 1.5"));
            Assert.Contains("editTxt_cp_GPS_Latitude \"12\"", s.Run("type editTxt_cp_GPS_Latitude 123"));
            Assert.Contains("editTxt_cp_GPS_Longitude \"80.21\"", s.Run("type editTxt_cp_GPS_Longitude 80.21"));
            Assert.Contains("editTxt_cp_GPS_Longitude \"8.5\"", s.Run("type editTxt_cp_GPS_Longitude 8.5"));
            Assert.Contains("editTxt_cp_GPS_Longitude \"123\"", s.Run("type editTxt_cp_GPS_Longitude 123"));
            Assert.Contains("editTxt_cp_GPS_Longitude \"18\"", s.Run("type editTxt_cp_GPS_Longitude 181"));
        }

        [Fact]
        public void CommunicationChecksEmailAndWebSite()
        {
            using var s = OpenProfile();
            s.Run("tab 1");
            s.Run("type editTxt_cp_emailID1 info@");
            s.Run("type editTxt_cp_emailID2 accounts.greenvalley.in");
            s.Run("type editTxt_cp_webSite not a site");
            // All three errors appear in a single alert for one save.
            var screen = s.Run("menu add_save");
            Assert.Contains("Invalid email id format for Email ID1", screen);
            Assert.Contains("Invalid email id format for Email ID2", screen);
            Assert.Contains("Invalid web site format", screen);
            s.Run("dialog positive");
            s.Run("type editTxt_cp_emailID1 info@greenvalley.in");
            // An empty second e-mail then passes, so only a filled Email ID2 is checked.
            s.Run("type editTxt_cp_emailID2 ");
            s.Run("type editTxt_cp_webSite https://greenvalley.in/contact");
            Assert.Contains("Records are saved successfully", s.Run("menu add_save"));
        }

        [Fact]
        public void WasteCollectionOtherCityShowsItsRowAndIsSaved()
        {
            using var s = OpenProfile();
            Assert.DoesNotContain("linear_city_other", s.Run("tab 4"));
            // Selecting spinner entry 1 shows the other-city row. Saving with that row empty names
            // the city as required.
            Assert.Contains("LinearLayout linear_city_other", s.Run("select spnr_cp_WC_addressCity 1"));
            Assert.Contains("Waste Collection City is required", s.Run("menu itemMenu_CP_WSCSave"));
            s.Run("dialog positive");
            s.Run("type editTxt_cp_WC_addressCityOther Tambaram");
            ClientProfile_Fragment_WasCol tab = null;
            s.Device.Phone.Invoke(() => tab = (ClientProfile_Fragment_WasCol)((ClientProfileFragmentTab)s.Device.Phone.Top).SupportFragmentManager.FindFragmentByTag("WasCol"));
            // Before the save, the fragment's init() already maps the selection to city id 2, and
            // the typed name is sent along with it.
            Assert.Equal("2", tab.init()[0].CP_CTY_WCCity);
            Assert.Contains("Records are saved successfully", s.Run("menu itemMenu_CP_WSCSave"));
            Assert.Equal("2", s.Field("GetClientProfile", "CL0001", "CP_CTY_WCCity"));
            Assert.Equal("Tambaram", s.Field("GetClientProfile", "CL0001", "CP_WCCity"));
            s.Run("dialog positive");
            // Reopening the profile must show the other-city row again from the saved data, and
            // selecting entry 0 hides it.
            s.Run("item gridView_menu 1");
            Assert.Contains("LinearLayout linear_city_other", s.Run("tab 4"));
            Assert.DoesNotContain("linear_city_other", s.Run("select spnr_cp_WC_addressCity 0"));
        }

        [Fact]
        public void SaveWithTheServiceDownShowsAnErrorNotSuccess()
        {
            using var s = OpenProfile();
            s.App.StopAsync().GetAwaiter().GetResult();
            var screen = s.Run("menu Savebtn");
            // With the service stopped, the save shows the generic Unknown Exception text and no
            // success alert.
            Assert.Contains("Unknown Exception", screen);
            Assert.DoesNotContain("saved successfully", screen);
        }

        [Fact]
        public void AFailedLoadShowsTheErrorAndNoTabs()
        {
            using var s = new Session();
            s.App.StopAsync().GetAwaiter().GetResult();
            // The profile load fails, so no tab strip is rendered.
            var screen = s.Run("item gridView_menu 1");
            Assert.Contains("Unknown Exception", screen);
            Assert.DoesNotContain("tabs:", screen);
        }
    }
}
