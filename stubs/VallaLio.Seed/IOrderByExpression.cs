// Stand-in for the VallaLio.Seed framework: one key of a query's order, applied first or as a tie-break.
using System.Linq;

namespace VallaLio.Seed.NLayer.Data.Ordering
{
    public interface IOrderByExpression<T>
    {
        IOrderedQueryable<T> ApplyOrderBy(IQueryable<T> query);

        IOrderedQueryable<T> ApplyThenBy(IOrderedQueryable<T> query);
    }
}
