/*
 * Wraps an HTTP accounting API with four calls: listing companies, looking up storage credit by
 * tax number, and uploading a ZIP either as a base64 JSON body or as a multipart file. One
 * RestClient is built from the configured base URL and shared by every call. Each method sends a
 * bearer token taken from configuration, executes the request and converts the RestResponse
 * through Parse. Callers therefore get a GeneralResponse holding a success flag and content or an
 * error message, instead of exceptions, for non-2xx replies.
 */
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using belbeDor.EStorage.Services.Application;
using belbeDor.EStorage.Services.Application.Common.Interfaces;
using belbeDor.EStorage.Services.Application.Common.Models;
using belbeDor.EStorage.Services.Domain.Models;
using belbeDor.EStorage.Services.Infrastructure.Utils;
using RestSharp;

namespace belbeDor.EStorage.Services.Infrastructure.Repositories;

public class AccountingService : IAccountingService
{
    private readonly RestClient client;
    private readonly IConfiguration configuration;

    /// <summary>
    /// The base URL is read only here, so changing ServiceSettings:AccountingApi needs a new
    /// instance. A missing or empty value throws, and with the singleton registration this happens
    /// when the service is first resolved.
    /// </summary>
    public AccountingService(IConfiguration configuration)
    {
        var baseUrl = configuration["ServiceSettings:AccountingApi"];
        if (string.IsNullOrEmpty(baseUrl))
        {
            throw new ArgumentException("'BaseUrl ServiceURL' cannot be null or empty.");
        }
        // Redirects are not followed, so a 3xx reply comes back as the response itself and Parse
        // handles it through its failure path.
        var options = new RestClientOptions(baseUrl)
        {
            MaxTimeout = -1,
            FollowRedirects = false,
        };
        client = new RestClient(options);
        this.configuration = configuration;
    }

    public async Task<GeneralResponse<List<CompanyResponse>>> GetAccountingCompany()
    {
        var request = new RestRequest("Companies/List", Method.Get);
        request.AddHeader("Accept", "application/json");
        request.AddHeader("Content-Type", "application/json");
        // The API key is read from configuration on every request rather than cached in the
        // constructor.
        request.AddHeader("Authorization", "Bearer " + configuration["AccountingSettings:ApiKey"]);

        return (await client.ExecuteAsync<List<CompanyResponse>>(request)).Parse();
    }
    public async Task<GeneralResponse<List<CreditResponse>>> GetAccountingCompanyCreditAsync(string TaxNumber)
    {
        var request = new RestRequest("/Statistics/Storage/Credit?TaxNumber="+TaxNumber, Method.Get);
        request.AddHeader("Accept", "application/json");
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("Authorization", "Bearer " + configuration["AccountingSettings:ApiKey"]);

        return (await client.ExecuteAsync<List<CreditResponse>>(request)).Parse();
    }
    public async Task<GeneralResponse<bool>> SendFileBase64PostAsync(string Base64String, string TaxNumber,string FileName)
    {
        var request = new RestRequest("/EStorage/Base64String", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("Authorization", "Bearer " + configuration["AccountingSettings:ApiKey"]);
        request.AddStringBody(JsonConvert.SerializeObject(new Base64Request
        {
            ZIPFileBase64 = Base64String,
            FileName= FileName,
            TaxNumber= TaxNumber
        }), DataFormat.Json);
        // The bool result comes from the response body via Parse. A non-2xx reply gives IsSuccess
        // false with the server's message.
        return (await client.ExecuteAsync<bool>(request)).Parse();
    }

    public async Task<GeneralResponse<bool>> SendFilePostAsync(string Path, string TaxNumber)
    {
        var request = new RestRequest("EStorage/" + TaxNumber + "/Upload", Method.Post);
        request.Timeout = -1;
        request.AddHeader("Content-Type", "multipart/form-data");
        request.AddHeader("Authorization", "Bearer " + configuration["AccountingSettings:ApiKey"]);
        // The file at Path is sent under the form field name File with a ZIP content type.
        request.AddFile("File", Path, "application/zip");
        return (await client.ExecuteAsync<bool>(request)).Parse();
    }
}
