/*
 * Tests the EF query and repository types against TestDbContext's seeded data, where "kept" is
 * live and tagged and "gone" is soft-deleted. A query must return only "kept", with its Tag loaded
 * by the include selector. Both repository constructors run the same add, hide and delete checks
 * through AssertRepositoryJobs.
 */
using Microsoft.EntityFrameworkCore;
using Moonlit.Data;

namespace Moonlit.EntityFrameworkCore.Tests;

public class QueryTests
{
    [Fact]
    public void EFQueryBase_hides_soft_deleted_rows_and_includes_each_selector()
    {
        using var connection = TestDbContext.OpenDatabase();
        using var db = TestDbContext.Over(connection);

        Assert.NotNull(Assert.Single(new EFQueryBase<TestDbContext, Note>(db).GetQuery(n => n.Tag!)).Tag);
        // Tag has no IsDeleted, so a filter on it would fail to build.
        Assert.Single(new EFQueryBase<TestDbContext, Tag>(db).GetQuery());
    }

    [Fact]
    public void EFRepositoryBase_over_a_DbContext_adds_hides_and_deletes() =>
        AssertRepositoryJobs(db => new EFRepositoryBase<Note>(db));

    [Fact]
    public void EFRepositoryBase_over_a_typed_context_adds_hides_and_deletes() =>
        AssertRepositoryJobs(db => new EFRepositoryBase<TestDbContext, Note>(db));

    private static void AssertRepositoryJobs(Func<TestDbContext, IRepository<Note>> createRepository)
    {
        using var connection = TestDbContext.OpenDatabase();
        // Loaded by another context, so the repository's context does not track it.
        var loaded = TestDbContext.Over(connection).Notes.Single(n => n.Title == "kept");

        using (var db = TestDbContext.Over(connection))
        {
            var repository = createRepository(db);
            // AsNoTracking keeps this context from tracking its own "kept" instance; otherwise
            // attaching the separately loaded copy in Delete would clash with the same key.
            Assert.NotNull(Assert.Single(repository.GetQuery(n => n.Tag!).AsNoTracking()).Tag);
            repository.Add(new Note { Title = "added" });
            repository.Delete(loaded);
            Assert.Equal(2, db.SaveChanges());
        }

        // A fresh context with no soft-delete filter sees every row, so "gone" remains and "kept"
        // was removed from the table.
        Assert.Equal(["added", "gone"], TestDbContext.Over(connection).Notes.OrderBy(n => n.Title).Select(n => n.Title));
    }
}
