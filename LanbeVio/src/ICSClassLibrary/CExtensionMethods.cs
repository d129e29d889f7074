using System;
using System.Linq.Expressions;

namespace ICSClassLibrary
{
    /// <summary>
    /// Helpers on any object.
    /// </summary>
    public static class CExtensionMethods
    {
        /// <summary>
        /// The name of the property the expression reads, e.g. () => item.Name gives "Name"; the
        /// grids use it to find a column by the property it is bound to.
        /// </summary>
        public static string GetPropertyName<T>(object obj, Expression<Func<T>> propertyExpression)
        {
            Expression body = propertyExpression.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            MemberExpression member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression does not read a property.", nameof(propertyExpression));
            }
            return member.Member.Name;
        }
    }
}
