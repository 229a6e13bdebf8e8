// Stand-in for Catel (not served by the registry): the expression form of the argument checks,
// Argument.IsNotNull(() => value), which names the parameter after the expression's member.
using System;
using System.Linq.Expressions;

namespace Catel
{
    public static partial class Argument
    {
        public static void IsNotNull<T>(Expression<Func<T>> expression)
        {
            IsNotNull(((MemberExpression)expression.Body).Member.Name, expression.Compile()());
        }
    }
}
