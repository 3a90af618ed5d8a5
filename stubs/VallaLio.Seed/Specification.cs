// Stand-in for the VallaLio.Seed framework: a specification is a predicate over T, joined by & and |.
using System;
using System.Linq.Expressions;

namespace VallaLio.Seed.NLayer.Domain.Specification
{
    public abstract class Specification<T>
    {
        public abstract Expression<Func<T, bool>> SatisfiedBy();

        public static Specification<T> operator &(Specification<T> left, Specification<T> right)
        {
            return Join(left, right, Expression.AndAlso);
        }

        public static Specification<T> operator |(Specification<T> left, Specification<T> right)
        {
            return Join(left, right, Expression.OrElse);
        }

        private static Specification<T> Join(Specification<T> left, Specification<T> right,
            Func<Expression, Expression, BinaryExpression> join)
        {
            var first = left.SatisfiedBy();
            var second = right.SatisfiedBy();
            var body = new ParameterSwap(second.Parameters[0], first.Parameters[0]).Visit(second.Body);
            return new DirectSpecification<T>(Expression.Lambda<Func<T, bool>>(join(first.Body, body), first.Parameters));
        }

        private class ParameterSwap : ExpressionVisitor
        {
            private readonly ParameterExpression from;
            private readonly ParameterExpression to;

            public ParameterSwap(ParameterExpression from, ParameterExpression to)
            {
                this.from = from;
                this.to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                return node == from ? to : node;
            }
        }
    }
}
