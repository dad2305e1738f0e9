/*
 * Maps the CapMessage and CapMessageHistory entity types to fixed table names when an Entity
 * Framework Core model is built.
 */
using Microsoft.EntityFrameworkCore;

namespace Moonlit.EntityFrameworkCore.CapMessaging
{
    public class CapMessageDbContextConfigure
    {
        public void ConfigureModuleBuilder(DbContext dbContextBase, ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<CapMessage>().ToTable("Core_CapMessage");
            modelBuilder.Entity<CapMessageHistory>().ToTable("Core_CapMessageHistory");
        }
    }
}
