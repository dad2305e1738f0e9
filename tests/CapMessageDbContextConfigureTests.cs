/*
 * Checks that CapMessageDbContextConfigure, called from TestDbContext.OnModelCreating, maps both
 * CAP entity types to tables prefixed Core_; reading Model builds the model, so no query or schema
 * is needed.
 */
using Microsoft.EntityFrameworkCore;
using Moonlit.EntityFrameworkCore.CapMessaging;

namespace Moonlit.EntityFrameworkCore.Tests;

public class CapMessageDbContextConfigureTests
{
    [Fact]
    public void Cap_messages_are_mapped_to_their_core_tables()
    {
        using var connection = TestDbContext.OpenDatabase();
        using var db = TestDbContext.Over(connection);

        Assert.Equal("Core_CapMessage", db.Model.FindEntityType(typeof(CapMessage))!.GetTableName());
        Assert.Equal("Core_CapMessageHistory", db.Model.FindEntityType(typeof(CapMessageHistory))!.GetTableName());
    }
}
