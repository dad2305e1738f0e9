/*
 * Test context over a shared SQLite connection. OpenDatabase creates the schema and seeds it. Over
 * builds new contexts on the same open connection, so data written by one context is seen by the
 * others. Tag and the CAP entities are added to the model in OnModelCreating.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Moonlit.EntityFrameworkCore.CapMessaging;

namespace Moonlit.EntityFrameworkCore.Tests;

public class TestDbContext(DbContextOptions options) : DbContext(options)
{
    public DbSet<Note> Notes => Set<Note>();

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Tag>();
        new CapMessageDbContextConfigure().ConfigureModuleBuilder(this, modelBuilder);
    }

    // An in-memory database holding a tagged note "kept" and a soft-deleted note "gone".
    public static SqliteConnection OpenDatabase()
    {
        var connection = new SqliteConnection("DataSource=:memory:");
        connection.Open();
        // using disposes only the seeding context; the returned connection stays open and keeps
        // the database alive for the caller.
        using var db = Over(connection);
        db.Database.EnsureCreated();
        db.Notes.AddRange(new Note { Title = "kept", Tag = new Tag() }, new Note { Title = "gone", IsDeleted = true });
        db.SaveChanges();
        return connection;
    }

    public static TestDbContext Over(SqliteConnection connection) =>
        new(new DbContextOptionsBuilder().UseSqlite(connection).Options);
}
