using Microsoft.EntityFrameworkCore;

namespace Moonlit.EntityFrameworkCore;

/// <summary>
/// The contexts of one DI scope that the unit of work saves together.
/// </summary>
public interface IDbContextCollections
{
    void Add(DbContext dbContext);

    IEnumerable<DbContext> GetAll();

    void Remove(DbContext dbContext);
}
