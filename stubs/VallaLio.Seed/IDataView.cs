// Stand-in for the VallaLio.Seed framework: the store's entities of one type, keyed by K.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Seed.NLayer.Domain.Specification;

namespace VallaLio.Seed.NLayer.Data
{
    public interface IDataView<T, K> where T : class
    {
        T Get(K id);

        IEnumerable<T> GetAll();

        T GetFirst(Expression<Func<T, bool>> predicate);

        IQueryable<T> Query(Specification<T> specification);

        IEnumerable<T> Query(int pageIndex, int pageSize, IOrderByExpression<T>[] orderBy, Specification<T> specification);

        void Add(T entity);

        void Modify(T entity);
    }
}
