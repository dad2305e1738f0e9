using Moonlit.Data;

namespace Moonlit.EntityFrameworkCore;

public class EFUnitOfWork : IUnitOfWork
{
    private readonly IDbContextCollections _dbContextCollections;

    public EFUnitOfWork(IDbContextCollections dbContextCollections)
    {
        _dbContextCollections = dbContextCollections;
    }

    /// <summary>
    /// Saves each context of the scope in turn and returns the rows written by all of them.
    /// </summary>
    public async Task<int> SaveChangesAsync(CancellationToken cancellationToken = default)
    {
        var count = 0;
        foreach (var dbContext in _dbContextCollections.GetAll())
        {
            count += await dbContext.SaveChangesAsync(cancellationToken);
        }

        return count;
    }
}
