/*
 * Provides a repository over one entity set of an injected EF Core context. Its queries are built
 * the same way as in the query class, and it adds change-tracking operations. Add and Delete only
 * change tracker state; nothing here calls SaveChanges, so they are written only when the context
 * is saved.
 */
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Moonlit.Data;
using Moonlit.Linq.Expressions;

namespace Moonlit.EntityFrameworkCore;

public class EFRepositoryBase<TDbContext, TEntity> : IRepository<TEntity>
    where TDbContext : DbContext
    where TEntity : class
{
    private readonly DbContext _dbContext;

    public EFRepositoryBase(TDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    private DbSet<TEntity> Table => Context.Set<TEntity>();

    protected virtual IQueryable<TEntity> GetEntities()
    {
        IQueryable<TEntity> entities = Table;

        // Entity types that do not implement IDeleteableEntity get the bare set with no Where
        // clause.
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
        
        foreach (var propertySelector in propertySelectors)
        {
            entities = entities.Include(propertySelector);
        }
        
        return entities;
    }

    public virtual void Add(TEntity entity)
    {
        // Marks the entity as Added in the tracker; no database work happens here.
        Table.Add(entity);
    }
    
    public virtual void Delete(TEntity entity)
    {
        DeleteInternal(entity);
    }
    
    private void DeleteInternal(TEntity entity)
    {
        // Attaching first makes an untracked instance tracked as Unchanged, so the Remove that
        // follows marks it Deleted.
        AttachIfNot(entity);
        Table.Remove(entity);
    }
    
    protected virtual  void AttachIfNot(TEntity entity)
    {
        // Local holds the entities this context already tracks, so an instance already there skips
        // Attach and keeps its current state.
        if (!Table.Local.Contains(entity))
        {
            Table.Attach(entity);
        }
    }
}
