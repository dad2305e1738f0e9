/*
 * Runs an end-to-end demo over an in-memory SQLite database. It registers the boot setup, the EF
 * unit of work, a ShopDbContext and a product repository. Inside one DI scope it writes products
 * through the repository, saves them through the unit of work, prints what three query types
 * return, deletes a product and prints the CAP table names. The repository and the unit of work
 * reach the scope's ShopDbContext: the repository takes it from DI, and the unit of work finds it
 * because the context's constructor adds itself to the scope's collection. Finally it sends a Ping
 * through MediatR from the root provider.
 */
using MediatR;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Moonlit.Boot;
using Moonlit.Data;
using Moonlit.EntityFrameworkCore;
using Moonlit.EntityFrameworkCore.CapMessaging;
using Moonlit.EntityFrameworkCore.DependencyInjection;

// An in-memory SQLite database exists only while its connection is open, so the connection is
// opened here and handed to every context instead of a connection string.
using var connection = new SqliteConnection("DataSource=:memory:");
connection.Open();

var services = new ServiceCollection();
new BootSetup().Setup(new BootSetupContext(services, [typeof(Ping).Assembly]));
services.AddEfUnitOfWork();
services.AddDbContext<ShopDbContext>(options => options.UseSqlite(connection));
services.AddScoped<IRepository<Product>, EFRepositoryBase<ShopDbContext, Product>>();
using var provider = services.BuildServiceProvider();

using (var scope = provider.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<ShopDbContext>();
    db.Database.EnsureCreated();
    var repository = scope.ServiceProvider.GetRequiredService<IRepository<Product>>();
    var unitOfWork = scope.ServiceProvider.GetRequiredService<IUnitOfWork>();

    repository.Add(new Product { Name = "lamp" });
    repository.Add(new Product { Name = "desk" });
    // chair is saved already soft-deleted, so the three listings below show how each query type
    // treats rows with IsDeleted set.
    repository.Add(new Product { Name = "chair", IsDeleted = true });
    Console.WriteLine($"saved: {await unitOfWork.SaveChangesAsync()}");
    Console.WriteLine($"repository: {Names(repository.GetQuery())}");
    Console.WriteLine($"query: {Names(new EFQueryBase<ShopDbContext, Product>(db).GetQuery())}");
    Console.WriteLine($"plain repository: {Names(new EFRepositoryBase<Product>(db).GetQuery())}");

    repository.Delete(repository.GetQuery().Single(p => p.Name == "desk"));
    Console.WriteLine($"deleted: {await unitOfWork.SaveChangesAsync()}, left: {Names(repository.GetQuery())}");

    Console.WriteLine($"tables: {db.Model.FindEntityType(typeof(CapMessage))!.GetTableName()}, {db.Model.FindEntityType(typeof(CapMessageHistory))!.GetTableName()}");
}

Console.WriteLine($"mediator: {await provider.GetRequiredService<IMediator>().Send(new Ping("hello"))}");

// Orders by Id so names appear in insertion order; an empty query yields an empty string.
static string Names(IQueryable<Product> products) => string.Join(", ", products.OrderBy(p => p.Id).Select(p => p.Name));

public class Product : IDeleteableEntity
{
    public int Id { get; set; }

    public string Name { get; set; } = "";

    public bool IsDeleted { get; set; }
}

public class ShopDbContext : DbContext
{
    // Joins the scope's collection, so the unit of work saves this context.
    public ShopDbContext(DbContextOptions<ShopDbContext> options, IDbContextCollections dbContextCollections) : base(options)
    {
        dbContextCollections.Add(this);
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Product>();
        new CapMessageDbContextConfigure().ConfigureModuleBuilder(this, modelBuilder);
    }
}

public record Ping(string Text) : IRequest<string>;

public class PingHandler : IRequestHandler<Ping, string>
{
    public Task<string> Handle(Ping request, CancellationToken cancellationToken) => Task.FromResult($"{request.Text} back");
}
