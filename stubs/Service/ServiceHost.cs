// Stand-in for the app's web service. Loads data.json (tables of rows, field names as in the app's
// NorveTec.BusinessLayer models), answers the functions the app calls, and keeps changes in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace AlraRia.Service
{
    public sealed class ServiceHost
    {
        private readonly JsonObject data;

        /// <summary>The functions called so far, in order.</summary>
        public readonly List<string> Calls = new List<string>();

        public ServiceHost(string dataPath)
        {
            data = JsonNode.Parse(File.ReadAllText(dataPath)).AsObject();
        }

        /// <summary>Starts the service on the given URL (port 0 takes a free one) and returns it with its address.</summary>
        public static async Task<(WebApplication app, string address, ServiceHost host)> StartAsync(string dataPath, string url)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            var host = new ServiceHost(dataPath);
            app.MapPost("/{function}", async (string function, HttpRequest request) =>
            {
                var body = await new StreamReader(request.Body).ReadToEndAsync();
                var parameters = string.IsNullOrWhiteSpace(body) ? new Dictionary<string, string>()
                    : JsonSerializer.Deserialize<Dictionary<string, string>>(body);
                try { return Results.Json(host.Call(function, parameters)); }
                catch (Exception ex) { return Results.Problem(ex.Message, statusCode: 500); }
            });
            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return (app, address, host);
        }

        /// <summary>Answers one function: rows for the list calls, "" for a save that succeeded.</summary>
        public object Call(string function, IDictionary<string, string> p)
        {
            lock (data)
            {
                Calls.Add(function);
                switch (function)
                {
                    case "Login": return Login(p["US_Name"], p["US_Password"]);
                    case "GetClientProfile": return Rows("clients", "CP_ClientID", p["CP_ClientID"]);
                    case "GetCityList": return Table("cities").ToList();
                    case "SaveCLientProfile":
                        var profile = Table("clients").FirstOrDefault(r => Field(r, "CP_ID") == p["CP_ID"]) ?? throw new KeyNotFoundException("no profile " + p["CP_ID"]);
                        foreach (var field in p) profile[field.Key] = field.Value;
                        return "";
                    case "GetBarcodeList": return Rows("barcodes", "BCD_Client_ID", p["CP_ClientID"]);
                    case "SaveBarcodeWeight":
                        var barcode = Table("barcodes").FirstOrDefault(r => Field(r, "BCDI_ID") == p["BCDI_ID"]) ?? throw new KeyNotFoundException("no barcode " + p["BCDI_ID"]);
                        barcode["BCDI_Weight"] = p["BCDI_Weight"];
                        return "";
                    case "GetVisitList": return Rows("visits", "CP_CLIENTID", p["CP_ClientID"]);
                    case "GetCallLogList": return Rows("calllogs", "CP_ClientID", p["CP_ClientID"]);
                    case "GetBillList": return Rows("bills", "CP_CLIENTID", p["CP_ClientID"]);
                    case "GetPurchaseRequestList": return Rows("purchases", "CP_ClientID", p["CP_ClientID"]);
                }
                throw new KeyNotFoundException("unknown function " + function);
            }
        }

        private IEnumerable<JsonObject> Table(string name) => data[name].AsArray().Select(r => r.AsObject());

        private static string Field(JsonObject row, string name) => (string)row[name];

        private List<JsonObject> Rows(string table, string key, string value) => Table(table).Where(r => Field(r, key) == value).ToList();

        private List<JsonObject> Login(string userName, string password)
        {
            var user = Table("users").FirstOrDefault(u => Field(u, "US_Name") == userName);
            if (user == null || Field(user, "US_Password") != password)
                return new List<JsonObject> { new JsonObject { ["LM_ERROR"] = "Invalid user name or password" } };
            var client = Rows("clients", "CP_ClientID", Field(user, "CP_ClientID")).FirstOrDefault() ?? new JsonObject();
            var row = new JsonObject();
            foreach (var name in new[] { "CP_ClientID", "CP_OrganisationName", "CP_AuthorizedName", "CP_Designation", "CP_EntrollmentNo", "CP_ID" })
                row[name] = Field(client, name);
            foreach (var name in new[] { "US_Name", "US_ID", "US_Photo", "US_PasswordType" })
                row[name] = Field(user, name);
            return new List<JsonObject> { row };
        }
    }
}
