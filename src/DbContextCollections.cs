/*
 * Holds an in-memory list of DbContext instances that callers add, enumerate and remove.
 */
using Microsoft.EntityFrameworkCore;

namespace Moonlit.EntityFrameworkCore;

public class DbContextCollections : IDbContextCollections
{
    private List<DbContext> _dbContexts = new List<DbContext>();

    public void Add(DbContext dbContext)
    {
        _dbContexts.Add(dbContext);
    }

    public IEnumerable<DbContext> GetAll()
    {
        // Returns the list itself, not a copy, so later adds and removes show through it.
        return _dbContexts;
    }

    public void Remove(DbContext dbContext)
    {
        _dbContexts.Remove(dbContext);
    }
}
