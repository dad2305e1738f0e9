/*
 * Tests BootSetup. Given a BootSetupContext carrying this test assembly, Setup must register
 * MediatR so that the nested Ping is answered by the nested PingHandler. Given a context that
 * implements only IBootSetupContext, Setup must throw InvalidCastException, so the assemblies are
 * expected to come from the context's IAssemblyContext side.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Moonlit.Boot;
using Moonlit.EntityFrameworkCore.DependencyInjection;

namespace Moonlit.EntityFrameworkCore.Tests;

public class BootSetupTests
{
    [Fact]
    public async Task Setup_registers_the_handlers_of_the_boot_assemblies()
    {
        var services = new ServiceCollection();
        new BootSetup().Setup(new BootSetupContext(services, [typeof(BootSetupTests).Assembly]));
        using var provider = services.BuildServiceProvider();

        Assert.Equal("pong", await provider.GetRequiredService<IMediator>().Send(new Ping()));
    }

    [Fact]
    public void Setup_throws_when_the_boot_context_has_no_assemblies()
    {
        Assert.Throws<InvalidCastException>(() => new BootSetup().Setup(new ContextWithoutAssemblies()));
    }

    public record Ping : IRequest<string>;

    public class PingHandler : IRequestHandler<Ping, string>
    {
        public Task<string> Handle(Ping request, CancellationToken cancellationToken) => Task.FromResult("pong");
    }

    /// <summary>
    /// Implements IBootSetupContext but not IAssemblyContext, which is what the second test relies
    /// on to make Setup throw.
    /// </summary>
    private class ContextWithoutAssemblies : IBootSetupContext
    {
        public IServiceCollection Services { get; } = new ServiceCollection();

        public void Log(string message)
        {
        }
    }
}
