// Stand-in for the VallaLio.Seed framework: the specification every T satisfies.
using System;
using System.Linq.Expressions;

namespace VallaLio.Seed.NLayer.Domain.Specification
{
    public class TrueSpecification<T> : Specification<T>
    {
        public override Expression<Func<T, bool>> SatisfiedBy()
        {
            return t => true;
        }
    }
}
