// Stand-in for Catel (not served by the registry): the expression form of the empty-string check,
// Argument.IsNotNullOrEmpty(() => value), named after the expression's member.
using System;
using System.Linq.Expressions;

namespace Catel
{
    public static partial class Argument
    {
        public static void IsNotNullOrEmpty(Expression<Func<string>> expression)
        {
            IsNotNullOrEmpty(((MemberExpression)expression.Body).Member.Name, expression.Compile()());
        }
    }
}
