/*
 * Builds a transparent proxy for an interface T whose every call is answered by a function given
 * the method name and arguments. Of creates the proxy, and Invoke sends each intercepted call to
 * that function and wraps its answer in a ReturnMessage.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace CaltaFen.ROL.Tests
{
    /// <summary>An interface whose calls the given function answers by method name.</summary>
    internal class FakeInterface : RealProxy
    {
        private readonly Func<string, object[], object> _answer;

        private FakeInterface(Type type, Func<string, object[], object> answer) : base(type) { _answer = answer; }

        public static T Of<T>(Func<string, object[], object> answer)
        {
            return (T)new FakeInterface(typeof(T), answer).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            object result = _answer(call.MethodName, call.Args);
            Type returns = ((MethodInfo)call.MethodBase).ReturnType;
            // A null cannot stand for a value-type return, so the type's default is returned
            // instead: 0 for int, false for bool. Void is left out because it has no instance.
            if (result == null && returns.IsValueType && returns != typeof(void))
            {
                result = Activator.CreateInstance(returns);
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
