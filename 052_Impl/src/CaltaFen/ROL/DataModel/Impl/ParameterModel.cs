/*
 * Runs a controller method on the server by reflection. Action rejects re-entry on the same
 * thread, then Run reads the factory and controller descriptions and the parameters from Provider.
 * It calls the factory's static parameterless NewInstance, takes the controller from the manager,
 * finds a method matching the name and argument types, and stores the return value in Provider
 * "Result". Lookup failures become MethodInvokeException, while exceptions thrown by the invoked
 * code surface unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace CaltaFen.ROL.DataModel.Impl
{
    /// <summary>
    /// 参数模型（服务端）：030 ParamModelCaller 的请求 "ParameterModel.方法名" 由此执行。
    /// 由 FactoryDesc 的工厂类型的静态 NewInstance 取得管理器，从管理器取出 ControllerDesc 所述类型的控制器
    /// （管理器本身即是该类型时用管理器），以 ParameterList 调用控制器的同名方法，返回值放入 "Result"。
    /// </summary>
    public class ParameterModel : CaltaFen.ROL.UI.Core.Model
    {
        /// <summary>
        /// 本线程正在执行的调用：工厂给出的若是客户端经 ParamModelCaller 转来的实现（030，与服务端实现同在一个程序集），
        /// 它会再请求本模型，没有尽头。
        /// </summary>
        [ThreadStatic]
        private static bool _running;

        public override void Action(string name)
        {
            // The flag is per thread, so concurrent requests on other threads are unaffected; only
            // a nested call on this thread is rejected.
            if (_running)
                throw new MethodInvokeException("服务端的 " + name + " 又转回了 ParameterModel：工厂给出的是客户端的调用者，不是服务端的实现");
            _running = true;
            try
            {
                Run(name);
            }
            finally
            {
                // Reset in finally so that a failed call does not leave this thread blocked from
                // every later request.
                _running = false;
            }
        }

        private void Run(string name)
        {
            var factoryDesc = (FactoryDesc)Provider["FactoryDesc"];
            var controllerDesc = (ControllerDesc)Provider["ControllerDesc"];
            if (factoryDesc == null || factoryDesc.FactoryType == null)
                throw new MethodInvokeException("不包含调用Factory的描述无法调用服务器端方法");
            if (controllerDesc == null || controllerDesc.ControllerType == null)
                throw new MethodInvokeException("不包含调用Controller的描述无法调用服务器端方法");
            // A missing ParameterList counts as no arguments, so only zero-parameter methods can
            // match.
            var parameters = ((IEnumerable<object>)Provider["ParameterList"] ?? new object[0]).ToArray();

            // Type.EmptyTypes selects only a public static overload without parameters;
            // NewInstance overloads that take arguments are not considered.
            MethodInfo newInstance = factoryDesc.FactoryType.GetMethod("NewInstance", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
            if (newInstance == null)
                throw new MethodInvokeException(factoryDesc.FactoryType.FullName + " 没有 NewInstance 方法");
            object manager = Invoke(newInstance, null, new object[0]);
            object controller = GetController(manager, controllerDesc.ControllerType);
            MethodInfo method = FindMethod(controllerDesc.ControllerType, name, parameters);
            Provider["Result"] = Invoke(method, controller, parameters);
        }

        private static object GetController(object manager, Type controllerType)
        {
            // The manager serves as the controller when it already is an instance of the
            // controller type.
            if (controllerType.IsInstanceOfType(manager))
            {
                return manager;
            }
            Type managerType = manager.GetType();
            // Otherwise the first public parameterless instance method whose return type is
            // exactly controllerType is called, property getters included; a method returning a
            // derived or base type does not match.
            foreach (Type type in new[] { managerType }.Concat(managerType.GetInterfaces()))
            {
                foreach (MethodInfo getter in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (getter.GetParameters().Length == 0 && getter.ReturnType == controllerType)
                    {
                        return Invoke(getter, manager, new object[0]);
                    }
                }
            }
            throw new MethodInvokeException(manager.GetType().FullName + " 不提供 " + controllerType.FullName);
        }

        /// <summary>
        /// 按名称与参数找控制器接口（及其父接口）上的方法：参数个数相同，每个参数接受所给的值（null 给引用类型）。
        /// </summary>
        private static MethodInfo FindMethod(Type controllerType, string name, object[] parameters)
        {
            foreach (Type type in new[] { controllerType }.Concat(controllerType.GetInterfaces()))
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    ParameterInfo[] infos = method.GetParameters();
                    // Methods are tried in reflection order and the first fitting one wins, so
                    // when two overloads both accept the values, that order decides.
                    if (method.Name != name || infos.Length != parameters.Length) continue;
                    bool fits = true;
                    for (int i = 0; i < infos.Length && fits; i++)
                    {
                        // A null argument fits any reference type or Nullable<T> but not a plain
                        // value type, so null fits string or int? and not int. A non-null value
                        // must be an instance of the parameter type, so a boxed long does not fit
                        // an int parameter.
                        fits = parameters[i] == null
                            ? !infos[i].ParameterType.IsValueType || Nullable.GetUnderlyingType(infos[i].ParameterType) != null
                            : infos[i].ParameterType.IsInstanceOfType(parameters[i]);
                    }
                    if (fits) return method;
                }
            }
            throw new MethodInvokeException(controllerType.FullName + " 没有与参数相符的方法 " + name);
        }

        /// <summary>被调方法抛出的异常原样抛给请求方。</summary>
        private static object Invoke(MethodInfo method, object target, object[] parameters)
        {
            try
            {
                return method.Invoke(target, parameters);
            }
            catch (TargetInvocationException ex)
            {
                // Rethrowing the inner exception through ExceptionDispatchInfo keeps its original
                // stack trace rather than the TargetInvocationException wrapper.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
