/*
 * Runs a minimal API with one route per accounting or storage call, each handing its arguments to
 * IAccountingService or IStorageService, plus a /health endpoint backed by a SQL Server check.
 */
using belbeDor.Dapper.SqlServer;
using belbeDor.EStorage.Services.Application.Common.Interfaces;
using belbeDor.EStorage.Services.Application.Common.Models;
using belbeDor.EStorage.Services.Infrastructure;
using Microsoft.AspNetCore.Mvc;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddDapperSqlServer();
// The SQL Server check counts as failed after five seconds, and /health then answers 503.
builder.Services.AddHealthChecks().AddSqlServerHealthCheck(builder.Configuration, TimeSpan.FromSeconds(5));
builder.Services.AddInfrastructure(builder.Configuration);

var app = builder.Build();

app.MapHealthChecks("/health");

app.MapGet("/Accounting/Companies", (IAccountingService service) => service.GetAccountingCompany());
// The tax number comes from the path, and the service's task result is written back as JSON.
app.MapGet("/Accounting/Credit/{taxNumber}", (string taxNumber, IAccountingService service) =>
    service.GetAccountingCompanyCreditAsync(taxNumber));
// The folder is the FileWatcher:Path string that AddInfrastructure registers as a singleton.
app.MapPost("/Accounting/{taxNumber}/Upload/{fileName}", (string taxNumber, string fileName, [FromServices] string folder, IAccountingService service) =>
    service.SendFilePostAsync(Path.Combine(folder, fileName), taxNumber));
// Both Base64 routes take the same JSON body and differ only in the service that handles it.
app.MapPost("/Accounting/Base64String", (Base64Request request, IAccountingService service) =>
    service.SendFileBase64PostAsync(request.ZIPFileBase64, request.TaxNumber, request.FileName));
app.MapPost("/Storage/Base64String", (Base64Request request, IStorageService service) =>
    service.SendFileBase64PostAsync(request.ZIPFileBase64, request.TaxNumber, request.FileName));

app.Run();
