// Stand-in for the VallaLio.Seed framework: orders a query by a key selector in a direction.
using System;
using System.Linq;
using System.Linq.Expressions;

namespace VallaLio.Seed.NLayer.Data.Ordering
{
    public class OrderByExpression<T, TKey> : IOrderByExpression<T>
    {
        private readonly Expression<Func<T, TKey>> keySelector;
        private readonly SortDirection direction;

        public OrderByExpression(Expression<Func<T, TKey>> keySelector, SortDirection direction)
        {
            this.keySelector = keySelector;
            this.direction = direction;
        }

        public IOrderedQueryable<T> ApplyOrderBy(IQueryable<T> query)
        {
            return direction == SortDirection.Ascending ? query.OrderBy(keySelector) : query.OrderByDescending(keySelector);
        }

        public IOrderedQueryable<T> ApplyThenBy(IOrderedQueryable<T> query)
        {
            return direction == SortDirection.Ascending ? query.ThenBy(keySelector) : query.ThenByDescending(keySelector);
        }
    }
}
