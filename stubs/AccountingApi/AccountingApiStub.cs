// Stand-in for the remote accounting and e-storage API, which these machines can't reach. It serves
// only the routes that AccountingService and StorageService call: companies and credits come from
// its configuration, and uploaded files are written under StoragePath/TaxNumber/FileName.
namespace AccountingApi;

public record Company(string TaxNumber, string Title, int Credit);

public record UploadBody(string? ZIPFileBase64, string? TaxNumber, string? FileName);

public class AccountingApiStub
{
    public static void Main(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var configuration = app.Configuration;

        app.Use(async (context, next) =>
        {
            if (context.Request.Headers.Authorization != "Bearer " + configuration["ApiKey"])
            {
                await Error(StatusCodes.Status401Unauthorized, "Unauthorized", "The API key is not valid.").ExecuteAsync(context);
                return;
            }
            await next(context);
        });

        List<Company> Companies() => configuration.GetSection("Companies").Get<List<Company>>() ?? [];

        app.MapGet("Companies/List", () => Companies().Select(c => new { c.TaxNumber, c.Title }));
        app.MapGet("Statistics/Storage/Credit", (string TaxNumber) =>
            Companies().Where(c => c.TaxNumber == TaxNumber).Select(c => new { c.TaxNumber, c.Credit }));
        app.MapPost("EStorage/Base64String", (UploadBody body) => StoreBase64(body.TaxNumber, body));
        app.MapPost("estorage/Ledgers/Base64String/{taxNumber}", (string taxNumber, UploadBody body) => StoreBase64(taxNumber, body));
        app.MapPost("EStorage/{taxNumber}/Upload", async (string taxNumber, HttpRequest request) =>
        {
            var file = request.HasFormContentType ? (await request.ReadFormAsync()).Files["File"] : null;
            if (file == null)
            {
                return Error(StatusCodes.Status400BadRequest, "Bad Request", "No file in the field File.");
            }
            using var content = new MemoryStream();
            await file.CopyToAsync(content);
            return Store(taxNumber, file.FileName, content.ToArray());
        }).DisableAntiforgery();

        IResult StoreBase64(string? taxNumber, UploadBody body)
        {
            byte[] bytes;
            try
            {
                bytes = Convert.FromBase64String(body.ZIPFileBase64 ?? "");
            }
            catch (FormatException e)
            {
                return Error(StatusCodes.Status400BadRequest, "Bad Request", e.Message);
            }
            return Store(taxNumber, body.FileName, bytes);
        }

        IResult Store(string? taxNumber, string? fileName, byte[] bytes)
        {
            var folder = Path.Combine(configuration["StoragePath"]!, taxNumber ?? "");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, fileName!), bytes);
            return Results.Ok(true);
        }

        app.Run();
    }

    private static IResult Error(int code, string message, string detail) => Results.Json(new
    {
        Message = message,
        Errors = new[] { new { Code = code, Description = message, Detail = detail } }
    }, statusCode: code);
}
