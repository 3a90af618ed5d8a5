// Stand-in for the VallaLio.Seed framework: an IDataView over one of DataContext's EF Core sets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Seed.NLayer.Domain.Specification;

namespace VallaLio.Seed.NLayer.Data
{
    internal class DataView<T, K> : IDataView<T, K> where T : class
    {
        private readonly DbContext context;

        public DataView(DbContext context)
        {
            this.context = context;
        }

        private DbSet<T> Set => context.Set<T>();

        public T Get(K id)
        {
            return Set.Find(id);
        }

        public IEnumerable<T> GetAll()
        {
            return Set.ToList();
        }

        public T GetFirst(Expression<Func<T, bool>> predicate)
        {
            return Set.FirstOrDefault(predicate);
        }

        public IQueryable<T> Query(Specification<T> specification)
        {
            return Set.Where(specification.SatisfiedBy());
        }

        public IEnumerable<T> Query(int pageIndex, int pageSize, IOrderByExpression<T>[] orderBy, Specification<T> specification)
        {
            var query = Query(specification);
            if (orderBy.Length > 0)
            {
                var ordered = orderBy[0].ApplyOrderBy(query);
                foreach (var next in orderBy.Skip(1))
                {
                    ordered = next.ApplyThenBy(ordered);
                }
                query = ordered;
            }
            return query.Skip(pageIndex * pageSize).Take(pageSize).ToList();
        }

        public void Add(T entity)
        {
            Set.Add(entity);
        }

        public void Modify(T entity)
        {
            context.Entry(entity).State = EntityState.Modified;
        }
    }
}
