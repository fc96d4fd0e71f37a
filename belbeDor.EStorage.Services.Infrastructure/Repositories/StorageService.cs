/*
 * Posts a base64-encoded zip to a storage API as JSON and turns the HTTP outcome into a
 * GeneralResponse through Parse. The constructor reads the base URL once and builds a single
 * RestClient that every call reuses, while the API key is read on each request.
 */
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using belbeDor.EStorage.Services.Application;
using belbeDor.EStorage.Services.Application.Common.Interfaces;
using belbeDor.EStorage.Services.Application.Common.Models;
using belbeDor.EStorage.Services.Infrastructure.Utils;
using RestSharp;

namespace belbeDor.EStorage.Services.Infrastructure.Repositories;

public class StorageService : IStorageService
{
    private readonly RestClient client;
    private readonly IConfiguration configuration;

    public StorageService(IConfiguration configuration)
    {
        // Uses its own base URL setting but the accounting API key for authorization.
        var baseUrl = configuration["ServiceSettings:StorageApi"];
        // A missing setting throws here, so the service cannot be constructed without a storage
        // URL.
        if (string.IsNullOrEmpty(baseUrl))
        {
            throw new ArgumentException("'BaseUrl ServiceURL' cannot be null or empty.");
        }
        // MaxTimeout -1 keeps large base64 bodies from being cut off; redirects are not followed,
        // so a 3xx reply reaches Parse as a failed call.
        var options = new RestClientOptions(baseUrl)
        {
            MaxTimeout = -1,
            FollowRedirects = false,
        };
        client = new RestClient(options);
        this.configuration = configuration;
    }
    public async Task<GeneralResponse<bool>> SendFileBase64PostAsync(string Base64String, string TaxNumber, string FileName)
    {
        // TaxNumber is carried in the route, so the body omits it.
        var request = new RestRequest("/estorage/Ledgers/Base64String/"+ TaxNumber, Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("Authorization", "Bearer " + configuration["AccountingSettings:ApiKey"]);
        request.AddStringBody(JsonConvert.SerializeObject(new Base64Request
        {
            ZIPFileBase64 = Base64String,
            FileName = FileName,
        }), DataFormat.Json);
        // Parse turns a non-2xx status into a failed result carrying the server's error message or
        // the raw body.
        return (await client.ExecuteAsync<bool>(request)).Parse();
    }
}
