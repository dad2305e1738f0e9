/*
 * Sets up MediatR at boot by logging the step, then registering handlers from every assembly the
 * boot context lists.
 */
using Microsoft.Extensions.DependencyInjection;
using Moonlit.Boot;
using System.Reflection;

namespace Moonlit.EntityFrameworkCore.DependencyInjection;

public class BootSetup : IApplicationSetup
{
    public void Setup(IBootSetupContext context)
    {
        context.Log("Moonlit.EntityFrameworkCore.BootSetup Setup");

        context.Services.AddMediatR(configuration =>
        {
            // Requires the setup context to also implement IAssemblyContext; otherwise this
            // explicit cast throws InvalidCastException.
            foreach (Assembly assembly in ((IAssemblyContext)context).Assemblies)
            {
                configuration.RegisterServicesFromAssembly(assembly);
            }
        });
    }
}
