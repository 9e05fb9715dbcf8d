// The phone's console: `dotnet run --project stubs/Device -- --app PATH/AlraRia.dll --data DIR`,
// then one command per line on standard input; the screen is printed after each.
using System;
using System.IO;
using System.Reflection;
using AndroidStandIn;

string app = "src/bin/Debug/net10.0/AlraRia.dll", data = Path.Combine(Path.GetTempPath(), "alraria-phone");
double? scanSeconds = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--app": app = args[i + 1]; break;
        case "--data": data = args[i + 1]; break;
        case "--scan-seconds": scanSeconds = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
        default: Console.Error.WriteLine("usage: Device --app PATH --data DIR [--scan-seconds N]"); return 2;
    }
}
using var device = new TextDevice(Assembly.LoadFrom(Path.GetFullPath(app)), data);
if (scanSeconds != null) device.Phone.DiscoveryTime = TimeSpan.FromSeconds(scanSeconds.Value);
Console.Write(device.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim() == "quit") break;
    Console.WriteLine("> " + line);
    try { Console.Write(device.Run(line)); }
    catch (Exception ex) { Console.WriteLine("error: " + ex.Message); }
}
return 0;
