// Stand-in for the VallaLio.Seed framework: a specification given by its predicate.
using System;
using System.Linq.Expressions;

namespace VallaLio.Seed.NLayer.Domain.Specification
{
    public class DirectSpecification<T> : Specification<T>
    {
        private readonly Expression<Func<T, bool>> predicate;

        public DirectSpecification(Expression<Func<T, bool>> predicate)
        {
            this.predicate = predicate;
        }

        public override Expression<Func<T, bool>> SatisfiedBy()
        {
            return predicate;
        }
    }
}
