// Stands in for the Moonlit.Boot package and its boot host: the setup contracts and a plain
// boot context that hands a service collection and the application's assemblies to each setup.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace Moonlit.Boot;

public interface IApplicationSetup
{
    void Setup(IBootSetupContext context);
}

public interface IBootSetupContext
{
    IServiceCollection Services { get; }

    void Log(string message);
}

public interface IAssemblyContext
{
    IEnumerable<Assembly> Assemblies { get; }
}

public class BootSetupContext(IServiceCollection services, IEnumerable<Assembly> assemblies) : IBootSetupContext, IAssemblyContext
{
    public IServiceCollection Services { get; } = services;

    public IEnumerable<Assembly> Assemblies { get; } = assemblies;

    public void Log(string message) => Console.WriteLine(message);
}
