// Stands in for the Moonlit.Linq.Expressions package: builds predicates from property names.
using System.Linq.Expressions;

namespace Moonlit.Linq.Expressions;

public static class ExpressionUtility
{
    /// <summary>
    /// Builds e => e.propertyName == value, which LINQ providers translate like a written lambda.
    /// </summary>
    public static Expression<Func<TEntity, bool>> Equals<TEntity, TValue>(string propertyName, TValue value)
    {
        var parameter = Expression.Parameter(typeof(TEntity), "e");
        var body = Expression.Equal(Expression.Property(parameter, propertyName), Expression.Constant(value, typeof(TValue)));
        return Expression.Lambda<Func<TEntity, bool>>(body, parameter);
    }
}
