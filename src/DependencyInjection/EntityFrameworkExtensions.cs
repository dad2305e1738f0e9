/*
 * Registers the EF unit of work and its DbContext collection as scoped services, so each DI scope
 * gets one shared instance of each.
 */
using Microsoft.Extensions.DependencyInjection;
using Moonlit.Data;

namespace Moonlit.EntityFrameworkCore.DependencyInjection;

public static class EntityFrameworkExtensions
{
    public static IServiceCollection AddEfUnitOfWork(this IServiceCollection services, Action<EFUnitOfWorkOptions>? configure = default)
    {
        services.AddScoped<IDbContextCollections, DbContextCollections>();
        services.AddScoped<IUnitOfWork, EFUnitOfWork>();

        // Options are configured only when a delegate is given; without one, EFUnitOfWorkOptions
        // are left to other registrations or defaults.
        if (configure != null)
        {
            services.Configure(configure);
        }

        return services;
    }
}
