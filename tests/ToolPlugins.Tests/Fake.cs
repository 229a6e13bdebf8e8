/*
 * Builds an object for any interface T from a RealProxy, so tests can fake services without
 * writing classes. Every call on it goes to Invoke, which asks the optional answer function with
 * the method's name and arguments.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace ToolPlugins.Tests
{
    /// <summary>An interface whose calls give default values, or what answer gives for a method name.</summary>
    sealed class Fake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        private Fake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// Without an answer function, every call returns a default value.
        /// </summary>
        public static T Of(Func<string, object[], object> answer = null) => (T)new Fake<T>(answer).GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var type = ((MethodInfo)call.MethodBase).ReturnType;
            // A null answer falls back to a default: value types get a new instance (false for
            // bool, 0 for int), while reference types and void get null.
            var result = _answer?.Invoke(call.MethodName, call.Args) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
            // Returns the result with no out arguments.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
