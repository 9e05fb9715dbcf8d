// dotnet run --project examples/Lists -- --service http://127.0.0.1:5080 --client CL0001
// Shows the list adapters whose screens lie outside this project on the text device, with the
// rows from the service stand-in, then uses their listeners and the auto-complete filter.
using System;
using System.IO;
using System.Linq;
using AlraRia;
using AlraRia.Examples;
using AndroidStandIn;
using Android.Content;

// Defaults, each replaced by a flag below; data is the folder handed to TextDevice.
string service = "http://127.0.0.1:5080", data = Path.Combine(Path.GetTempPath(), "alraria-lists");
// Flags are read as name-value pairs, and an unknown name is skipped together with its value. A
// last name with no value is ignored because the loop needs i + 1 < args.Length: with three
// arguments only the first pair is read.
for (int i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--service": service = args[i + 1]; break;
        case "--client": ListsActivity.ClientId = args[i + 1]; break;
        case "--data": data = args[i + 1]; break;
        case "--downloads": ListsActivity.DownloadFolder = args[i + 1]; break;
    }
}
// The folder must exist before the attachment click writes into it; CreateDirectory does nothing
// when it already exists.
Directory.CreateDirectory(ListsActivity.DownloadFolder);
using var device = new TextDevice(typeof(Login).Assembly, data);
var phone = device.Phone;
phone.Invoke(() =>
{
    var login = phone.Top;
    // Stores the address under the same file and key that a successful Login writes, then opens
    // ListsActivity from the top screen instead of signing in.
    login.GetSharedPreferences("AppData", FileCreationMode.Private).Edit().PutString("ServerconfigUrl", service).Apply();
    login.StartActivity(new Intent(login, typeof(ListsActivity)));
});
device.Settle();
// Read after Settle, once the started screen is on top.
var lists = (ListsActivity)phone.Top;
Console.Write(device.Screen());

string Section(string name)
{
    var screen = device.Screen();
    int start = screen.IndexOf("TextView \"-- " + name + " --\"");
    // The search for the next caption starts one past this one, so the section runs to the next
    // list's caption or to the end of the screen text.
    int end = screen.IndexOf("TextView \"-- ", start + 1);
    return screen.Substring(start, (end < 0 ? screen.Length : end) - start);
}

void Click(string list, int row, int viewId)
{
    // The click runs inside Invoke, then Settle lets posted work finish before the events are
    // printed and cleared. This way each block prints only its own events.
    phone.Invoke(() => lists.Lists[list].GetChildAt(row).FindViewById(viewId).PerformClick());
    device.Settle();
    foreach (var e in lists.Events) Console.WriteLine("> " + e);
    lists.Events.Clear();
}

Console.WriteLine("== download the first call log's attachment ==");
Click("CallLogDownloadAdapter", 0, Resource.Id.list_row_img1);
Console.WriteLine("== download the first bill whose icon is enabled ==");
var bills = lists.Lists["DownloadListAdapter"];
// Index of the first row whose download image is enabled, or -1 from the FirstOrDefault default
// when none is.
int bill = Enumerable.Range(0, bills.ChildCount).FirstOrDefault(row => bills.GetChildAt(row).FindViewById(Resource.Id.list_row_img1).Enabled, -1);
if (bill < 0) Console.WriteLine("> no bill is confirmed for download");
else Click("DownloadListAdapter", bill, Resource.Id.list_row_img1);
Console.WriteLine("== remove the first purchase item ==");
Click("PurchaseReqDetailAdapter", 0, Resource.Id.removeImg);
Console.Write(Section("PurchaseReqDetailAdapter"));
Console.WriteLine("== filter the barcodes with \"gv-Y\" ==");
phone.Invoke(() => lists.Suggestions.Filter.InvokeFilter("gv-Y"));
device.Settle();
Console.Write(Section("BarcodeAutoCompleteAdapter"));
return 0;
