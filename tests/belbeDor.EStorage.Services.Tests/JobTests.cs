/*
 * Runs end-to-end checks of the host against the accounting API stub. JobFixture starts the stub
 * on a real loopback port and builds the in-memory host pointed at it. JobTests then sends
 * requests to the host and checks both the parsed GeneralResponse and the files the stub writes.
 * One fixture serves every test in the class, so each test writes under its own tax number or file
 * name.
 */
using System.Net.Http.Json;
using AccountingApi;
using belbeDor.EStorage.Services.Application;
using belbeDor.EStorage.Services.Application.Common.Models;
using belbeDor.EStorage.Services.Domain.Models;
using belbeDor.EStorage.Services.Infrastructure.Utils;
using Microsoft.AspNetCore.Mvc.Testing;

namespace belbeDor.EStorage.Services.Tests;

/// <summary>
/// The stand-in API on a free loopback port, and the host in memory pointed at it.
/// </summary>
public sealed class JobFixture : IDisposable
{
    /// <summary>
    /// These are fresh temporary folders: one where the stub stores uploads, and one the host's
    /// upload route reads from.
    /// </summary>
    public readonly string StoragePath = Directory.CreateTempSubdirectory().FullName;
    public readonly string WatchedPath = Directory.CreateTempSubdirectory().FullName;
    public readonly WebApplicationFactory<AccountingApiStub> Stub;
    public readonly WebApplicationFactory<Program> Host;

    public JobFixture()
    {
        // Indexed keys such as Companies:0:TaxNumber bind in index order to the stub's company
        // list. ApiKey must equal the host's AccountingSettings:ApiKey below.
        Stub = new WebApplicationFactory<AccountingApiStub>().WithWebHostBuilder(builder => builder
            .UseSetting("ApiKey", "test-key")
            .UseSetting("StoragePath", StoragePath)
            .UseSetting("Companies:0:TaxNumber", "1111111111")
            .UseSetting("Companies:0:Title", "First Ledgers")
            .UseSetting("Companies:0:Credit", "12")
            .UseSetting("Companies:1:TaxNumber", "2222222222")
            .UseSetting("Companies:1:Title", "Second Ledgers")
            .UseSetting("Companies:1:Credit", "34"));
        // Port 0 lets the OS pick a free port. A real socket is needed because the host reaches
        // the stub by URL.
        Stub.UseKestrel(0);
        Stub.StartServer();
        var stubUrl = Stub.CreateClient().BaseAddress!.ToString();
        Host = new WebApplicationFactory<Program>().WithWebHostBuilder(builder => builder
            .UseSetting("ServiceSettings:AccountingApi", stubUrl)
            .UseSetting("ServiceSettings:StorageApi", stubUrl)
            .UseSetting("AccountingSettings:ApiKey", "test-key")
            .UseSetting("FileWatcher:Path", WatchedPath));
    }

    public void Dispose()
    {
        Host.Dispose();
        Stub.Dispose();
    }
}

public class JobTests(JobFixture jobs) : IClassFixture<JobFixture>
{
    private static readonly byte[] Xml = "<ledger><entry>1</entry></ledger>"u8.ToArray();
    private readonly HttpClient client = jobs.Host.CreateClient();

    /// <summary>
    /// Reads the body as GeneralResponse&lt;T&gt; whatever the status, so tests judge failure by
    /// IsSuccess rather than HTTP status.
    /// </summary>
    private static async Task<GeneralResponse<T>> Read<T>(Task<HttpResponseMessage> response) =>
        (await (await response).Content.ReadFromJsonAsync<GeneralResponse<T>>())!;

    [Fact]
    public async Task CompaniesAreListedAsConfigured()
    {
        var result = await Read<List<CompanyResponse>>(client.GetAsync("/Accounting/Companies"));
        Assert.True(result.IsSuccess);
        Assert.Equal(["1111111111 First Ledgers", "2222222222 Second Ledgers"], result.Content.Select(c => c.TaxNumber + " " + c.Title));
    }

    [Fact]
    public async Task CreditIsReadByTaxNumberAndEmptyForUnknown()
    {
        var known = await Read<List<CreditResponse>>(client.GetAsync("/Accounting/Credit/2222222222"));
        // Credits are filtered by exact tax number, so an unknown number gives an empty list that
        // still counts as success.
        Assert.Equal(34, Assert.Single(known.Content).Credit);
        var unknown = await Read<List<CreditResponse>>(client.GetAsync("/Accounting/Credit/0000000000"));
        Assert.True(unknown.IsSuccess);
        Assert.Empty(unknown.Content);
    }

    [Fact]
    public async Task FileInWatchedFolderIsUploadedByteForByte()
    {
        // Given a folder, AddZipAsync writes upload.zip there. The route sends that file, and the
        // stub stores it under StoragePath/1111111111.
        await ZipUtility.AddZipAsync(Xml, "upload", jobs.WatchedPath);
        var result = await Read<bool>(client.PostAsync("/Accounting/1111111111/Upload/upload.zip", null));
        Assert.True(result.Content);
        Assert.Equal(File.ReadAllBytes(Path.Combine(jobs.WatchedPath, "upload.zip")),
            File.ReadAllBytes(Path.Combine(jobs.StoragePath, "1111111111", "upload.zip")));
    }

    [Theory]
    [InlineData("/Accounting/Base64String", "1111111111")]
    [InlineData("/Storage/Base64String", "2222222222")]
    public async Task Base64ZipIsStoredByteForByte(string route, string taxNumber)
    {
        // Without a folder, AddZipAsync returns the archive bytes, which each route sends to its
        // own tax-number folder.
        var zip = await ZipUtility.AddZipAsync(Xml, "ledger.xml");
        var body = new Base64Request { ZIPFileBase64 = Convert.ToBase64String(zip), TaxNumber = taxNumber, FileName = "ledger.zip" };
        var result = await Read<bool>(client.PostAsJsonAsync(route, body));
        Assert.True(result.Content);
        Assert.Equal(zip, File.ReadAllBytes(Path.Combine(jobs.StoragePath, taxNumber, "ledger.zip")));
    }

    [Fact]
    public async Task WrongKeyAndBadBase64FailWithTheApisError()
    {
        // This host sends a key the stub rejects. The stub's 401 JSON body then becomes
        // ErrorMessage and a single Error with code 401.
        using var wrongKey = jobs.Host.WithWebHostBuilder(builder => builder.UseSetting("AccountingSettings:ApiKey", "wrong"));
        var denied = await Read<List<CompanyResponse>>(wrongKey.CreateClient().GetAsync("/Accounting/Companies"));
        Assert.False(denied.IsSuccess);
        Assert.Equal("Unauthorized", denied.ErrorMessage);
        Assert.Equal(401, Assert.Single(denied.Errors).Code);

        var body = new Base64Request { ZIPFileBase64 = "not base64!", TaxNumber = "1111111111", FileName = "bad.zip" };
        var rejected = await Read<bool>(client.PostAsJsonAsync("/Accounting/Base64String", body));
        Assert.False(rejected.IsSuccess);
        Assert.Equal("Bad Request", rejected.ErrorMessage);
    }
}
