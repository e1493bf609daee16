/*
 * A method is described either from a MethodInfo or by looking up a public method by name on a
 * type. ExecuteMethod checks the call against that description and then hands it to
 * FunctionReflector.InvokeMethod. CanRunCorrect stores the result of the first successful check,
 * so later calls skip validation.
 */
using System;
using System.Reflection;

namespace CaltaFen.ROL.DataModel.Impl
{
    /// <summary>
    /// 构造方法描述
    /// </summary>
    internal class MethodDescription
    {
        #region 构造函数
        /// <summary>
        /// 构造方法描述
        /// </summary>
        /// <param name="methodInfo">构造方法的信息</param>
        public MethodDescription(MethodInfo methodInfo)
        {
            ReturnType = methodInfo.ReturnType;
            // DeclaringType is stored, so an inherited method is later invoked on a new instance
            // of the base class that declares it.
            InstanceType = methodInfo.DeclaringType;
            Parameters = methodInfo.GetParameters();
            ParameterCount = Parameters.Length;
            MethodName = methodInfo.Name;
            IsStaticMethod = methodInfo.IsStatic;
            IsConstructor = methodInfo.IsConstructor;
        }
        /// <summary>
        /// 构造方法描述
        /// </summary>
        /// <param name="instanceType">构造方法的实例类型</param>
        /// <param name="methodName">构造方法的名称</param>
        public MethodDescription(Type instanceType, string methodName)
        {
            // Only public methods are found. An overloaded name makes GetMethod throw
            // AmbiguousMatchException.
            var methodInfo = instanceType.GetMethod(methodName);
            ReturnType = methodInfo.ReturnType;
            InstanceType = methodInfo.DeclaringType;
            Parameters = methodInfo.GetParameters();
            ParameterCount = Parameters.Length;
            MethodName = methodInfo.Name;
            IsStaticMethod = methodInfo.IsStatic;
            IsConstructor = methodInfo.IsConstructor;
        }
        /// <summary>
        /// 初始化方法描述对象
        /// </summary>
        public MethodDescription()
        {

        }
        #endregion

        /// <summary>
        /// 方法返回值类型
        /// </summary>
        public Type ReturnType { get; set; }

        /// <summary>
        /// 构造方法所属的实例类型
        /// </summary>
        public Type InstanceType { get; set; }

        /// <summary>
        /// 方法参数个数
        /// </summary>
        public int ParameterCount { get; set; }

        /// <summary>
        /// 方法名称
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// 方法是否为静态方法
        /// </summary>
        public bool IsStaticMethod { get; set; }

        /// <summary>
        /// 方法参数列表
        /// </summary>
        public ParameterInfo[] Parameters { get; set; }

        /// <summary>
        /// 表示此方法是否能满足当前参数列表和方法名称
        /// </summary>
        public bool CanRunCorrect { get; set; }

        /// <summary>
        /// 是否为构造方法
        /// </summary>
        public bool IsConstructor { get; set; }

        #region 公开的方法
        /// <summary>
        /// 执行方法
        /// </summary>
        /// <typeparam name="T">方法返回值类型</typeparam>
        /// <param name="param">方法的参数</param>
        /// <returns>方法返回值类型</returns>
        public T ExecuteMethod<T>(params object[] param)
        {
            // CanRunCorrect is publicly settable, so setting it to true beforehand bypasses all
            // three checks.
            if (!CanRunCorrect)
            {
                if (IsConstructor == true)
                    throw new MethodAccessException("不能为构造方法");
                // Only the number of arguments is compared, not their types. For example, a
                // two-parameter method called as ExecuteMethod<int>(1, 2, 3) throws here.
                if (param.Length != ParameterCount)
                    throw new ArgumentException("参数个数不匹配");
                // The return type must match exactly. ExecuteMethod<object> on a method returning
                // string throws, because base types and interfaces are not accepted.
                if (typeof(T) != ReturnType)
                    throw new ArgumentException("返回值类型不匹配");
                // The flag stays true from now on, so a later call with a different argument count
                // reaches reflection unchecked.
                CanRunCorrect = true;
            }
            // InvokeMethod resolves the method again by name on InstanceType and does not reuse
            // the MethodInfo given to the constructor.
            return FunctionReflector.InvokeMethod<T>(this, param);
        }
        #endregion
    }

    /// <summary>
    /// 函数反射对象
    /// </summary>
    internal class FunctionReflectCache
    {
    }
}
