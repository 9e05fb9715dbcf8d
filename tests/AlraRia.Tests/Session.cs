/*
 * Gives each test its own HTTP service, started from data.json on port 0 so a free loopback port
 * is picked, and its own phone running the app's assembly over a new temporary data folder. The
 * session logs in by default. Tests drive the phone only through Run commands and read service
 * state through Field. Dispose stops the phone, then the service, then deletes the folder. Test
 * parallelization is off for the assembly, which keeps tests that set static state such as
 * ListsActivity.DownloadFolder or the current culture from running at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlraRia.Service;
using AndroidStandIn;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlraRia.Tests
{
    /// <summary>A fresh service stand-in and a fresh phone running the app, optionally logged in.</summary>
    public sealed class Session : IDisposable
    {
        public readonly WebApplication App;
        public readonly string Address;
        public readonly ServiceHost Service;
        public readonly TextDevice Device;
        /// <summary>
        /// The GUID keeps each session's local data in its own folder.
        /// </summary>
        private readonly string dataDir = Path.Combine(Path.GetTempPath(), "alraria-test-" + Guid.NewGuid().ToString("N"));

        public Session(string user = "greenvalley", string password = "gv@123", bool login = true)
        {
            (App, Address, Service) = ServiceHost.StartAsync(Path.Combine(AppContext.BaseDirectory, "data.json"), "http://127.0.0.1:0").GetAwaiter().GetResult();
            Device = new TextDevice(typeof(Login).Assembly, dataDir);
            Device.Phone.DiscoveryTime = TimeSpan.FromSeconds(30);
            if (login) Login(user, password);
        }

        /// <summary>
        /// Returns the screen after the click, so callers can assert on an error alert or the menu.
        /// </summary>
        public string Login(string user, string password)
        {
            Run("type editTxt_login_server " + Address);
            Run("type editTxt_login_userName " + user);
            Run("type editTxt_login_password " + password);
            return Run("click btn_login");
        }

        public string Run(string command) => Device.Run(command);

        /// <summary>The first row the service now holds for a list call.</summary>
        public string Field(string function, string clientId, string field, int row = 0)
        {
            // Only CP_ClientID is passed. The cast throws if the function returns anything other
            // than a list of JSON objects.
            var rows = (List<System.Text.Json.Nodes.JsonObject>)Service.Call(function, new Dictionary<string, string> { ["CP_ClientID"] = clientId });
            // The node is cast to string, so a field holding a JSON number throws, and a missing
            // field gives null.
            return (string)rows[row][field];
        }

        /// <summary>Opens the weighing scale screen from a row of Barcode Weight Entry.</summary>
        public string OpenScale(int row = 0)
        {
            Run("item gridView_menu 2");
            // The row's save action must open the dialog that holds btn_dialog_weigh.
            Run("row listView_barcodeWeight " + row + " save");
            return Run("click btn_dialog_weigh");
        }

        public void Dispose()
        {
            Device.Dispose();
            App.StopAsync().GetAwaiter().GetResult();
            // An IOException while deleting the folder is ignored, so cleanup cannot fail a test.
            try { Directory.Delete(dataDir, true); } catch (IOException) { }
        }
    }
}
