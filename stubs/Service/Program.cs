// dotnet run --project stubs/Service -- --urls http://127.0.0.1:5080 --data stubs/Service/data.json
using System;
using AlraRia.Service;
using Microsoft.Extensions.Hosting;

string urls = "http://127.0.0.1:5080", dataPath = "stubs/Service/data.json";
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--urls") urls = args[i + 1];
    else if (args[i] == "--data") dataPath = args[i + 1];
}
var (app, address, _) = await ServiceHost.StartAsync(dataPath, urls);
Console.WriteLine("Service stand-in listening on " + address);
await app.WaitForShutdownAsync();
