/*
 * Tests that the unit of work adds up the saves of every context in its scope's collection, and
 * that each scope gets its own empty collection. Also checks that DbContextCollections behaves as
 * a list: Add keeps duplicates and Remove drops only the first match.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Moonlit.Data;
using Moonlit.EntityFrameworkCore.DependencyInjection;

namespace Moonlit.EntityFrameworkCore.Tests;

public class UnitOfWorkTests
{
    [Fact]
    public async Task Saving_the_unit_of_work_saves_every_context_of_its_scope()
    {
        using var connection = TestDbContext.OpenDatabase();
        using var provider = new ServiceCollection()
            .AddEfUnitOfWork()
            .AddDbContext<TestDbContext>(options => options.UseSqlite(connection))
            .AddScoped<IRepository<Note>, EFRepositoryBase<TestDbContext, Note>>()
            .BuildServiceProvider();

        using (var scope = provider.CreateScope())
        {
            var collections = scope.ServiceProvider.GetRequiredService<IDbContextCollections>();
            var other = TestDbContext.Over(connection);
            // TestDbContext does not add itself to the collection as ShopDbContext does, so both
            // contexts are added by hand.
            collections.Add(scope.ServiceProvider.GetRequiredService<TestDbContext>());
            collections.Add(other);

            scope.ServiceProvider.GetRequiredService<IRepository<Note>>().Add(new Note());
            other.Notes.Add(new Note());
            // One new note in each of the two contexts gives 1 + 1 = 2 rows.
            Assert.Equal(2, await scope.ServiceProvider.GetRequiredService<IUnitOfWork>().SaveChangesAsync());
        }

        using (var scope = provider.CreateScope())
        {
            // A new scope starts with an empty collection, so contexts from the first scope are
            // not saved again.
            Assert.Empty(scope.ServiceProvider.GetRequiredService<IDbContextCollections>().GetAll());
        }
    }

    [Fact]
    public void DbContextCollections_keeps_duplicates_and_removes_only_the_first_match()
    {
        var (first, second) = (new DbContext(new DbContextOptions<DbContext>()), new DbContext(new DbContextOptions<DbContext>()));
        var collections = new DbContextCollections();
        collections.Add(first);
        collections.Add(second);
        collections.Add(first);

        collections.Remove(first);

        // Removing first from [first, second, first] leaves [second, first].
        Assert.Equal([second, first], collections.GetAll());
    }
}
