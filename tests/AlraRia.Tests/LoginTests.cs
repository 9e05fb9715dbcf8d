/*
 * Drives the login screen through Session. A good login reaches the client's menu and writes the
 * client to the local SQLite store. Wrong credentials, empty fields, no network and a stopped
 * service each show an alert, and the tests that check the screen stay on Login. The tests that
 * must make no request create the session with login: false and check that Service.Calls stays
 * empty.
 */
using AlraRia.Screens.SQLite;
using Xunit;

namespace AlraRia.Tests
{
    public class LoginTests
    {
        [Fact]
        public void GoodLoginOpensTheMenuAndStoresTheClient()
        {
            using var s = new Session();
            var screen = s.Run("screen");
            Assert.Contains("== Green Valley Hospital ==", screen);
            Assert.Contains("TextView txtView_title \"Receipt of Bags Report\"", screen);
            Assert.Contains("bg=#B8860B", screen);
            System.Collections.Generic.List<NorveTec.BusinessLayer.LoginModel> stored = null;
            // The database helper is built inside phone.Invoke with the top activity as its
            // context. Client CL0001 must have been stored by the login itself.
            s.Device.Phone.Invoke(() => stored = new SqliteDatabseHelper(s.Device.Phone.Top).LoadClientDetail("CL0001"));
            Assert.Equal("Green Valley Hospital", stored[0].CP_OrganisationName);
            Assert.Equal("EN01001", stored[0].CP_EntrollmentNo);
        }

        [Fact]
        public void WrongPasswordShowsTheServiceError()
        {
            using var s = new Session(password: "wrong");
            var screen = s.Run("screen");
            Assert.Contains("Invalid user name or password", screen);
            Assert.Contains("== Login ==", screen);
        }

        [Fact]
        public void EmptyFieldsAreNamedAndMakeNoCall()
        {
            using var s = new Session(login: false);
            // Only the server is filled, so the first click stops at the missing user name.
            s.Run("type editTxt_login_server " + s.Address);
            Assert.Contains("Please enter the user name", s.Run("click btn_login"));
            // The user-name alert is dismissed before the next field is typed.
            s.Run("dialog positive");
            s.Run("type editTxt_login_userName greenvalley");
            Assert.Contains("Please enter the password", s.Run("click btn_login"));
            // Neither validation failure may reach the service.
            Assert.Empty(s.Service.Calls);
        }

        [Fact]
        public void NoNetworkShowsAnAlertAndMakesNoCall()
        {
            using var s = new Session(login: false);
            s.Run("network off");
            Assert.Contains("No network connection", s.Login("greenvalley", "gv@123"));
            Assert.Empty(s.Service.Calls);
        }

        [Fact]
        public void ServiceDownShowsTheMappedError()
        {
            using var s = new Session(login: false);
            // Stopping the web app makes the login request fail. The alert then offers Retry and
            // the screen stays on Login.
            s.App.StopAsync().GetAwaiter().GetResult();
            var screen = s.Login("greenvalley", "gv@123");
            Assert.Contains("[positive: Retry]", screen);
            Assert.Contains("== Login ==", screen);
        }
    }
}
