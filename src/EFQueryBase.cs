/*
 * Builds queries over one entity set of an injected EF Core context. GetQuery starts from
 * GetEntities, which adds a Where filter built from IsDeleted and false when TEntity implements
 * IDeleteableEntity, then chains one Include per selector.
 */
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Moonlit.Data;
using Moonlit.Linq.Expressions;

namespace Moonlit.EntityFrameworkCore;

public class EFQueryBase<TDbContext, TEntity> : IQuery<TEntity>
    where TDbContext : DbContext
    where TEntity : class
{
    private readonly DbContext _dbContext;

    public EFQueryBase(TDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    private DbSet<TEntity> Table => Context.Set<TEntity>();

    protected virtual IQueryable<TEntity> GetEntities()
    {
        IQueryable<TEntity> entities = Table;

        // The test is on the entity type, so whether the filter is added is fixed for each closed
        // generic type rather than decided per row.
        if (typeof(IDeleteableEntity).GetTypeInfo().IsAssignableFrom(typeof(TEntity)))
        {
            Expression<Func<TEntity, bool>> expression = ExpressionUtility.Equals<TEntity,bool>(nameof(IDeleteableEntity.IsDeleted), false);
            entities = entities.Where(expression);
        }

        return entities;
    }

    private DbContext Context => _dbContext;

    public virtual IQueryable<TEntity> GetQuery(params Expression<Func<TEntity, object>>[] propertySelectors)
    {
        var entities = GetEntities();
        
        // With no selectors the loop does nothing and the filtered set is returned as is; each
        // Include eager-loads the chosen navigation, and the query stays deferred until
        // enumerated.
        foreach (var propertySelector in propertySelectors)
        {
            entities = entities.Include(propertySelector);
        }
        
        return entities;
    }
}
