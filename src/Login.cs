/*
 * Runs the sign-in screen. OnCreate wires the three boxes, marks their labels mandatory and offers
 * the stored address. OnLoginClicked checks user name, password and network in that order, showing
 * the first problem it finds, and only then starts OnLineLogin with the cleaned-up values.
 * OnLineLogin's UI step writes the address and the client's ids to AppData only after a reply
 * without an error, so a failed attempt leaves AppData as it was.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using NorveTec.BusinessLayer;

namespace AlraRia
{
    /// <summary>
    /// The launcher. Takes the server address, user name and password, logs in through the
    /// service off the UI thread, stores the client's row and opens the main menu.
    /// </summary>
    [Activity(Label = "Login", MainLauncher = true, Theme = "@style/CustomActionBarTheme", WindowSoftInputMode = Android.Views.SoftInput.StateHidden)]
    public class Login : BaseActivity
    {
        private EditText editTxt_login_server, editTxt_login_userName, editTxt_login_password;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_login);
            editTxt_login_server = FindViewById<EditText>(Resource.Id.editTxt_login_server);
            editTxt_login_userName = FindViewById<EditText>(Resource.Id.editTxt_login_userName);
            editTxt_login_password = FindViewById<EditText>(Resource.Id.editTxt_login_password);
            SetMandatory(FindViewById<TextView>(Resource.Id.txt_login_server));
            SetMandatory(FindViewById<TextView>(Resource.Id.txt_login_userName));
            SetMandatory(FindViewById<TextView>(Resource.Id.txt_login_password));
            // The last address that logged in is offered again.
            editTxt_login_server.Text = ServiceAddress;
            FindViewById<Button>(Resource.Id.btn_login).Click += OnLoginClicked;
        }

        private void OnLoginClicked(object sender, EventArgs e)
        {
            CloseKeyPad();
            // The user name is trimmed before the emptiness test but the password is not, so a
            // password of spaces passes.
            if (editTxt_login_userName.Text.Trim() == string.Empty)
            {
                ShowAlert("Please enter the user name");
            }
            else if (editTxt_login_password.Text == string.Empty)
            {
                ShowAlert("Please enter the password");
            }
            else if (!IsNetworkConnected())
            {
                ShowAlert("No network connection. Please check your network and try again");
            }
            else
            {
                new OnLineLogin(this, editTxt_login_server.Text.Trim().TrimEnd('/'), editTxt_login_userName.Text.Trim(), editTxt_login_password.Text).Execute();
            }
        }

        /// <summary>
        /// Calls Login off the UI thread. An LM_ERROR row shows AlertMessage; the user's rows are
        /// stored in SQLite and the ids in "AppData" before the main menu opens.
        /// </summary>
        public class OnLineLogin : AsyncTask<Java.Lang.Void, Java.Lang.Void, Java.Lang.Void>
        {
            private readonly Login _Activity;
            /// <summary>
            /// The values are copied at click time, so editing the boxes during the request changes
            /// nothing.
            /// </summary>
            private readonly string address, userName, password;
            private ProgressDialog _progressDialog;
            private List<LoginModel> result;

            public OnLineLogin(Login activity, string address, string userName, string password)
            {
                _Activity = activity;
                this.address = address;
                this.userName = userName;
                this.password = password;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                _progressDialog = new ProgressDialog(_Activity);
                _progressDialog.SetMessage("Signing in...");
                _progressDialog.SetCancelable(false);
                _progressDialog.Show();
            }

            protected override Java.Lang.Void RunInBackground(params Java.Lang.Void[] @params)
            {
                // Uses the typed address, not the stored one, so a new server is tried before it
                // is saved.
                result = _Activity.Service.GetClientDatasetParam(address, "Login", new[] { "US_Name", "US_Password" }, new object[] { userName, password });
                return null;
            }

            protected override void OnPostExecute(Java.Lang.Void unused)
            {
                base.OnPostExecute(unused);
                _progressDialog.Dismiss();
                // A reply with no rows at all is read as wrong credentials.
                if (result == null || result.Count == 0)
                {
                    new AlertMessage(_Activity, "", "Invalid user name or password", _Activity.GetString(Resource.String.ErrorTitle));
                    return;
                }
                // Only the first row's LM_ERROR is checked.
                if (!string.IsNullOrEmpty(result[0].LM_ERROR))
                {
                    string error = result[0].LM_ERROR.Replace("ErrorMsg", "");
                    new AlertMessage(_Activity, error, error, _Activity.GetString(Resource.String.ErrorTitle));
                    return;
                }
                _Activity.spEditor.PutString("ServerconfigUrl", address);
                // GloablClientID is the key the barcode and profile screens read, spelling
                // included. US_Name falls back to the typed name when the row has none.
                _Activity.spEditor.PutString("GloablClientID", result[0].CP_ClientID);
                _Activity.spEditor.PutString("US_Name", result[0].US_Name ?? userName);
                _Activity.spEditor.PutString("US_ID", result[0].US_ID);
                _Activity.spEditor.Apply();
                // The database is opened before all returned rows are inserted.
                _Activity.LocalDb.open();
                _Activity.LocalDb.FullDBInsertionOfUsersTable(result);
                _Activity.StartActivity(new Intent(_Activity, typeof(MainMenu)));
                // Finishing after starting the menu takes the login screen off the back stack, so
                // Back from the menu does not return here.
                _Activity.Finish();
            }
        }
    }
}
