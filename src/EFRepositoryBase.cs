/*
 * Generic repository over a DbContext, where every query starts from the entity's DbSet.
 * Soft-deleted rows are filtered out for IDeleteableEntity types, and requested navigations are
 * eager-loaded. Add and Delete only change the context's tracked state and never save.
 */
using Microsoft.EntityFrameworkCore;
using Moonlit.Data;
using Moonlit.Linq.Expressions;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;

namespace Moonlit.EntityFrameworkCore;

public class EFRepositoryBase<TEntity> : IRepository<TEntity>
    where TEntity : class
{
    private readonly DbContext _dbContext;

    [DebuggerStepThrough]
    public EFRepositoryBase(DbContext dbContext)
    {
        _dbContext = dbContext;
    }

    private DbSet<TEntity> Table => Context.Set<TEntity>();

    protected virtual IQueryable<TEntity> GetEntities()
    {
        IQueryable<TEntity> query = Table;

        // The check is on TEntity itself, so only entity types implementing IDeleteableEntity are
        // filtered; others return the whole set.
        if (typeof(IDeleteableEntity).GetTypeInfo().IsAssignableFrom(typeof(TEntity)))
        {
            // Builds the predicate from the IsDeleted property name, so Where receives an
            // expression rather than a compiled delegate.
            var predicate = ExpressionUtility.Equals<TEntity, bool>(nameof(IDeleteableEntity.IsDeleted), false);
            query = query.Where(predicate);
        }

        return query;
    }

    private DbContext Context => _dbContext;

    public virtual IQueryable<TEntity> GetQuery(params Expression<Func<TEntity, object>>[] propertySelectors)
    {
        var query = GetEntities();

        // Each selector adds one Include; with no selectors the filtered query is returned
        // unchanged.
        foreach (var propertySelector in propertySelectors)
        {
            query = query.Include(propertySelector);
        }

        return query;
    }

    public virtual void Add(TEntity entity)
    {
        Table.Add(entity);
    }

    public virtual void Delete(TEntity entity)
    {
        DeleteInternal(entity);
    }

    private void DeleteInternal(TEntity entity)
    {
        AttachIfNot(entity);
        Table.Remove(entity);
    }

    /// <summary>
    /// Attaching an untracked entity first lets Remove mark an entity obtained outside this context
    /// as Deleted.
    /// </summary>
    protected virtual void AttachIfNot(TEntity entity)
    {
        if (!Table.Local.Contains(entity))
        {
            Table.Attach(entity);
        }
    }
}
