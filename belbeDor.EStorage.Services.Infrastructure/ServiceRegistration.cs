/*
 * Registers the accounting and storage services as singletons, along with the configured
 * file-watcher path.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using belbeDor.EStorage.Services.Application.Common.Interfaces;
using belbeDor.EStorage.Services.Infrastructure.Repositories;

namespace belbeDor.EStorage.Services.Infrastructure;

public static class ServiceRegistration
{
    public static void AddInfrastructure(this IServiceCollection services, IConfiguration configuration)
    {
        // Registered as a bare string, so any singleton whose constructor asks for a string
        // receives FileWatcher:Path.
        services.AddSingleton<string>(configuration["FileWatcher:Path"]);

        services.AddSingleton<IAccountingService, AccountingService>();
        services.AddSingleton<IStorageService, StorageService>();
    }
}
