/*
 * Exercises the app's list adapters through a text rendering of the phone screen. Open starts a
 * session without logging in, points the app at this session's service and launches ListsActivity.
 * Each test then uses Section and Row to pick one adapter's block and one row out of the rendered
 * screen. Assertions match the rendered text exactly, including view ids, colours, image names and
 * the newline or indentation that follows, so a change to the rendering format breaks them. Clicks
 * and GetView calls are wrapped in phone.Invoke, and the screen is read again with Run afterwards.
 */
using System.IO;
using AlraRia.Examples;
using Android.Content;
using Xunit;

namespace AlraRia.Tests
{
    public class ListAdapterTests
    {
        /// <summary>
        /// The download folder is set before the activity starts, so download clicks write into a
        /// known temporary directory that the tests read back. The culture is applied inside
        /// phone.Invoke before ListsActivity starts; it defaults to en-US, and the filter test
        /// passes fr-FR. Settle runs before phone.Top is cast, so the cast sees the activity that
        /// was just started and not the login screen.
        /// </summary>
        private static (Session session, ListsActivity lists) Open(string culture = "en-US")
        {
            var s = new Session(login: false);
            ListsActivity.DownloadFolder = Path.Combine(Path.GetTempPath(), "alraria-downloads");
            Directory.CreateDirectory(ListsActivity.DownloadFolder);
            var phone = s.Device.Phone;
            phone.Invoke(() =>
            {
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(culture);
                var login = phone.Top;
                // ServerconfigUrl is how the app finds this session's service, since no login ran
                // to set it.
                login.GetSharedPreferences("AppData", FileCreationMode.Private).Edit().PutString("ServerconfigUrl", s.Address).Apply();
                login.StartActivity(new Intent(login, typeof(ListsActivity)));
            });
            s.Device.Settle();
            return (s, (ListsActivity)phone.Top);
        }

        /// <summary>
        /// Returns the text from the "-- name --" header up to the next header, or to the end of
        /// the screen for the last section. If the name is absent, start is -1 and Substring
        /// throws, so a missing adapter fails the test instead of matching nothing.
        /// </summary>
        private static string Section(string screen, string name)
        {
            int start = screen.IndexOf("-- " + name + " --");
            // Headers are TextView lines whose text starts with "-- ". The returned section starts
            // at the header's dashes.
            int end = screen.IndexOf("TextView \"-- ", start + 1);
            return screen.Substring(start, (end < 0 ? screen.Length : end) - start);
        }

        [Fact]
        public void RowsFollowTheirStatusPaymentAndVisibilityRules()
        {
            var (s, _) = Open();
            using (s)
            {
                var screen = s.Run("screen");
                var calls = Section(screen, "CalLogAdapter");
                // Each adapter has one block on the screen. These assertions pin its background
                // colour, text colour and image choice for specific rows.
                Assert.Contains("RelativeLayout relativeLayoutBG bg=#E8F5E9", calls);
                Assert.Contains("TextView list_row_txt_callno \"CL-1002\" color=#E3F2FD", calls);
                var attachments = Section(screen, "CallLogDownloadAdapter");
                // The trailing newline rules out both "download_unable" and a " disabled" suffix,
                // so this asserts an enabled download row.
                Assert.Contains("ImageView list_row_img1 image=download\n", attachments);
                Assert.Contains("ImageView list_row_img1 image=download_unable disabled", attachments);
                // #1A848484 is the grey overlay on a row whose download is unavailable.
                Assert.Contains("LinearLayout bg=#1A848484", attachments);
                var bills = Section(screen, "DownloadListAdapter");
                // The embedded newline and indentation tie each image to the month on the line
                // above it: November is disabled and October is enabled.
                Assert.Contains("\"November\"\n    ImageView list_row_img1 image=download_unable disabled", bills);
                Assert.Contains("\"October\"\n      ImageView list_row_img1 image=download\n", bills);
                var payments = Section(screen, "ViewMonthlyBillPaymentAdapter");
                Assert.Contains("CheckBox chKCB_cheque \"Cheque\" checked", payments);
                Assert.Contains("TextView txt_CB_paymentCheqDate \"Cheque date\"", payments);
                Assert.Contains("CheckBox chKCB_BankTransfr \"Bank transfer\" checked", payments);
                Assert.Contains("TextView txt_CB_paymentCheqNo \"Reference no.\"", payments);
                Assert.Contains("CheckBox chKCB_IsChqeueClear \"Cheque cleared\" checked", payments);
                Assert.Contains("EditText editTxt_CB_paymentAmount \"14250.50\"", payments);
                var visits = Section(screen, "ViewVisitListAdapter");
                // A visit with a remark shows it followed by an image. The one with a reason shows
                // txtViereason instead.
                Assert.Contains("\"05/12/2026\"\n      TextView txtViewRemark \"All bags collected\"\n      ImageView", visits);
                Assert.Contains("\"10/12/2026\"\n      TextView txtViereason \"Gate closed\"", visits);
            }
        }

        /// <summary>
        /// Cuts from "row N:" up to "row N+1:" or the section end. If row N is absent, start is -1
        /// and the second IndexOf throws.
        /// </summary>
        private static string Row(string section, int row)
        {
            int start = section.IndexOf("row " + row + ":");
            int end = section.IndexOf("row " + (row + 1) + ":", start);
            return section.Substring(start, (end < 0 ? section.Length : end) - start);
        }

        [Fact]
        public void ARecycledRowShowsAndReportsOnlyTheRowItIsBoundTo()
        {
            var (s, lists) = Open();
            using (s)
            {
                var phone = s.Device.Phone;
                // As a scrolling ListView does: a row's view is handed back to the adapter for another position.
                void Recycle(string name, int from, int to) => phone.Invoke(() => lists.Lists[name].Adapter.GetView(to, lists.Lists[name].GetChildAt(from), lists.Lists[name]));
                // Child 1's view is rebound to position 0. From here on, screen row 1 must show
                // position 0's data and nothing left from its earlier binding, such as the grey
                // overlay.
                Recycle("CallLogDownloadAdapter", 1, 0);
                // Rebinding to position 2 must leave no checked boxes and empty reference and date
                // fields.
                Recycle("ViewMonthlyBillPaymentAdapter", 1, 2);
                Recycle("PurchaseReqDetailAdapter", 1, 0);
                var screen = s.Run("screen");
                var attachment = Row(Section(screen, "CallLogDownloadAdapter"), 1);
                Assert.Contains("ImageView list_row_img1 image=download\n", attachment);
                Assert.DoesNotContain("#1A848484", attachment);
                var payment = Row(Section(screen, "ViewMonthlyBillPaymentAdapter"), 1);
                Assert.DoesNotContain(" checked", payment);
                Assert.Contains("TextView txt_CB_paymentCheqNo \"\"", payment);
                Assert.Contains("EditText editTxt_CB_paymentDate \"\"", payment);
                Assert.Contains("EditText editTxt_CB_paymentCheqDate \"\"", payment);
                Assert.DoesNotContain("#1A848484", payment);
                Assert.DoesNotContain("#1A848484", Row(Section(screen, "PurchaseReqDetailAdapter"), 1));
                phone.Invoke(() => lists.Lists["CallLogDownloadAdapter"].GetChildAt(1).FindViewById(Resource.Id.list_row_img1).PerformClick());
                // One click must raise exactly one event, so a listener left from the earlier
                // binding would fail here. The file is the one clicking row 0 writes in the next
                // test.
                Assert.Single(lists.Events);
                Assert.Equal("Receipt for extra pickup CL-1001\n", File.ReadAllText(Path.Combine(ListsActivity.DownloadFolder, "receipt.txt")));
                // Removing through the rebound child 1 must remove Yellow bags and keep Red bags.
                phone.Invoke(() => lists.Lists["PurchaseReqDetailAdapter"].GetChildAt(1).FindViewById(Resource.Id.removeImg).PerformClick());
                var items = Section(s.Run("screen"), "PurchaseReqDetailAdapter");
                Assert.DoesNotContain("Yellow bags", items);
                Assert.Contains("Red bags", items);
            }
        }

        [Fact]
        public void ListenersDownloadRemoveAndTheFilterIgnoresCase()
        {
            // Runs under fr-FR to show that culture changes neither the filter's case handling nor
            // the month names in the bills list.
            var (s, lists) = Open("fr-FR");
            using (s)
            {
                var phone = s.Device.Phone;
                phone.Invoke(() => lists.Lists["CallLogDownloadAdapter"].GetChildAt(0).FindViewById(Resource.Id.list_row_img1).PerformClick());
                Assert.Equal("Receipt for extra pickup CL-1001\n", File.ReadAllText(Path.Combine(ListsActivity.DownloadFolder, "receipt.txt")));
                phone.Invoke(() => lists.Lists["PurchaseReqDetailAdapter"].GetChildAt(0).FindViewById(Resource.Id.removeImg).PerformClick());
                // The mixed-case text gv-Y must match GV-Y-0003 and must not match GV-R-0002.
                phone.Invoke(() => lists.Suggestions.Filter.InvokeFilter("gv-Y"));
                var screen = s.Run("screen");
                var items = Section(screen, "PurchaseReqDetailAdapter");
                Assert.DoesNotContain("Yellow bags", items);
                Assert.Contains("Red bags", items);
                // Even with the French culture, the bills row shows the English month November
                // beside the year.
                Assert.Contains("TextView list_row_txt_time \"2026\"\n    TextView list_row_txt_Subject \"November\"", Section(screen, "DownloadListAdapter"));
                var suggestions = Section(screen, "BarcodeAutoCompleteAdapter");
                Assert.Contains("GV-Y-0003", suggestions);
                Assert.DoesNotContain("GV-R-0002", suggestions);
            }
        }
    }
}
