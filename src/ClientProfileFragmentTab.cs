/*
 * Loads the client's profile and the city list once, then builds five action-bar tabs over them.
 * OnCreate reads the server address from AppData and starts OnLineLoadListData. Its background
 * step calls getLoadListdata, and its UI step adds the tabs only when both lists came back with
 * rows and no error. The tabs get the data through getClientDetailList, getCityDetail and
 * SaveClientDetailList, which return the stored lists themselves and give null before the load
 * ends.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using AlraRia.Screens.WebService;
using NorveTec.BusinessLayer;
using Fragment = Android.Support.V4.App.Fragment;

namespace AlraRia
{
    /// <summary>
    /// Hosts the five client profile tabs. It loads the client's profile and the cities once; the
    /// tabs read and edit element 0 of the same list, and their save tasks send it.
    /// </summary>
    [Activity(Exported = false, Label = "Client Profile", Theme = "@style/CustomActionBarTheme", WindowSoftInputMode = Android.Views.SoftInput.StateHidden | Android.Views.SoftInput.AdjustPan)]
    public class ClientProfileFragmentTab : ActionBarActivity
    {
        private WebserviceSync wcfService = new WebserviceSync();
        private ISharedPreferences spData;
        /// <summary>
        /// Read once in OnCreate; the load uses this value even if AppData changes later.
        /// </summary>
        private string serviceAddress = string.Empty;
        private List<ClientDetailModel> clientDetailList;
        private List<ClientDetailModel> cityDetailList;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            spData = GetSharedPreferences("AppData", FileCreationMode.Private);
            serviceAddress = spData.GetString("ServerconfigUrl", "");
            new OnLineLoadListData(this).Execute();
        }

        /// <summary>
        /// Blocks on the service, so the screen calls it off the UI thread.
        /// </summary>
        public void getLoadListdata()
        {
            // Two blocking calls in turn: first the profile for the stored client id, then all
            // cities with no parameters.
            clientDetailList = wcfService.GetClientProfileDatasetParam(serviceAddress, "GetClientProfile", new[] { "CP_ClientID" }, new object[] { spData.GetString("GloablClientID", "") });
            cityDetailList = wcfService.GetClientProfileDatasetParam(serviceAddress, "GetCityList", new string[0], new object[0]);
        }

        public List<ClientDetailModel> getClientDetailList()
        {
            return clientDetailList;
        }

        public List<ClientDetailModel> getCityDetail()
        {
            return cityDetailList;
        }

        /// <summary>
        /// The same list object that the tabs show, so edits copied into it are what a save sends.
        /// </summary>
        public List<ClientDetailModel> SaveClientDetailList()
        {
            return clientDetailList;
        }

        public void BackPressEventFire()
        {
            Finish();
        }

        private void AddTab<T>(string text, string tag) where T : Fragment
        {
            // Each tab gets a TabListener for its fragment type and tag; the first tab added to
            // the action bar becomes the selected one.
            var tab = SupportActionBar.NewTab();
            tab.SetText(text);
            tab.SetTabListener(new TabListener<T>(this, tag));
            SupportActionBar.AddTab(tab);
        }

        public class OnLineLoadListData : AsyncTask<Java.Lang.Void, Java.Lang.Void, Java.Lang.Void>
        {
            private ClientProfileFragmentTab _Activity;
            private ProgressDialog _progressDialog;

            public OnLineLoadListData(ClientProfileFragmentTab activity)
            {
                _Activity = activity;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                _progressDialog = new ProgressDialog(_Activity);
                _progressDialog.SetMessage("Loading...");
                _progressDialog.SetCancelable(false);
                _progressDialog.Show();
            }

            protected override Java.Lang.Void RunInBackground(params Java.Lang.Void[] @params)
            {
                _Activity.getLoadListdata();
                return null;
            }

            protected override void OnPostExecute(Java.Lang.Void result)
            {
                base.OnPostExecute(result);
                _progressDialog.Dismiss();
                // The profile is checked before the cities, and the first failure stops with a
                // single alert. An empty city list also shows "No client profile found". With any
                // failure the screen gets no tabs.
                foreach (var list in new[] { _Activity.clientDetailList, _Activity.cityDetailList })
                {
                    if (list == null || list.Count == 0 || !string.IsNullOrEmpty(list[0].CDM_ERROR))
                    {
                        string error = list == null || list.Count == 0 ? "No client profile found" : list[0].CDM_ERROR.Replace("ErrorMsg", "");
                        new AlertMessage(_Activity, error, error, _Activity.GetString(Resource.String.ErrorTitle));
                        return;
                    }
                }
                // Tabs are added only after both lists pass, so every tab can read element 0 of
                // the profile list.
                _Activity.SupportActionBar.NavigationMode = ActionBar.NavigationModeTabs;
                _Activity.AddTab<ClientProfile_Fragment_AuthPerson>("Authorized Person", "AuthPerson");
                _Activity.AddTab<ClientProfile_Fragment_Comm>("Communication", "Comm");
                _Activity.AddTab<ClientProfile_Fragment_Gps>("GPS", "GPS");
                _Activity.AddTab<ClientProfile_Fragment_Incharge>("Incharge", "Incharge");
                _Activity.AddTab<ClientProfile_Fragment_WasCol>("Waste Collection", "WasCol");
            }
        }
    }
}
