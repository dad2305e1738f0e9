// Stands in for the Moonlit.Data package: the data-access contracts this library implements.
using System.Linq.Expressions;

namespace Moonlit.Data;

public interface IQuery<TEntity>
{
    IQueryable<TEntity> GetQuery(params Expression<Func<TEntity, object>>[] propertySelectors);
}

public interface IRepository<TEntity> : IQuery<TEntity>
{
    void Add(TEntity entity);

    void Delete(TEntity entity);
}

public interface IDeleteableEntity
{
    bool IsDeleted { get; set; }
}

public interface IUnitOfWork
{
    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
