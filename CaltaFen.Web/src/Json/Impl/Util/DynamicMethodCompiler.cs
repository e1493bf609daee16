/*
 * Builds member accessors as delegates over plain reflection. Getters and setters wrap
 * MethodInfo.Invoke or FieldInfo.GetValue/SetValue, and the method invoker is MethodInfo.Invoke
 * itself.
 */
using System;
using System.Reflection;

namespace CaltaFen.Web.Json.Impl.Util
{
    /// <summary>
    /// Makes the handlers that read and set members and call methods, each bound once to its
    /// member.
    /// </summary>
    internal static class DynamicMethodCompiler
    {
        internal static GetHandler CreateGetHandler(Type type, MethodInfo getMethod)
        {
            // MethodInfo.Invoke wraps an exception thrown inside the getter in a
            // TargetInvocationException, whereas the field handlers below call FieldInfo directly.
            return source => getMethod.Invoke(source, null);
        }

        internal static GetHandler CreateGetHandler(Type type, FieldInfo fieldInfo)
        {
            return fieldInfo.GetValue;
        }

        internal static SetHandlerRef CreateSetHandler(PropertyInfo propertyInfo, MethodInfo setMethod)
        {
            // A new one-element argument array is made on each set. The ref target is passed on as
            // it is, so for a boxed struct the change lands in that boxed instance.
            return (ref object target, object value) => setMethod.Invoke(target, new[] { value });
        }

        internal static SetHandlerRef CreateSetHandler(FieldInfo fieldInfo)
        {
            return (ref object target, object value) => fieldInfo.SetValue(target, value);
        }

        internal static FastInvokeHandler GetMethodInvoker(MethodInfo methodInfo)
        {
            return methodInfo.Invoke;
        }
    }
}
