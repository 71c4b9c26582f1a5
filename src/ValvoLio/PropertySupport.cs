/*
 * Turns a lambda such as () => Value into the string "Value", so a property can be named by a
 * checked expression instead of a string literal. Each check throws ArgumentException for a lambda
 * that is not a plain instance property access.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;

namespace ValvoLio
{
    /// <summary>
    /// Provides support for extracting property information based on a property expression.
    /// </summary>
    public static class PropertySupport
    {        
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            // A body such as () => GetValue() is a method call, not a member access, and fails
            // this cast.
            var memberExpression = propertyExpression.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new ArgumentException("PropertySupport_NotMemberAccessExpression_Exception, propertyExpression");
            }

            // Fields also produce a MemberExpression, so this rejects a lambda such as () =>
            // _field.
            var property = memberExpression.Member as PropertyInfo;
            if (property == null)
            {
                throw new ArgumentException("PropertySupport_ExpressionNotProperty_Exception, propertyExpression");
            }

            var getMethod = property.GetMethod;

            // Static properties are refused, for example () => DateTime.Now.
            if (getMethod.IsStatic)
            {
                throw new ArgumentException("PropertySupport_StaticExpression_Exception, propertyExpression");
            }

            return memberExpression.Member.Name;
        }
    }        
}
