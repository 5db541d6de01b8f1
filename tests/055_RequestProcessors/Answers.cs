using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Tests
{
    /// <summary>A test double of an interface: each call is answered by a function of the method's name (or of the whole call).</summary>
    internal class Answers : RealProxy
    {
        private readonly Func<IMethodCallMessage, object> answer;
        private Answers(Type contract, Func<IMethodCallMessage, object> answer) : base(contract) { this.answer = answer; }
        public static T Of<T>(Func<string, object> answer) => OfCalls<T>(call => answer(call.MethodName));
        public static T OfCalls<T>(Func<IMethodCallMessage, object> answer) => (T)new Answers(typeof(T), answer).GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            return new ReturnMessage(answer(call), null, 0, call.LogicalCallContext, call);
        }
    }
}
