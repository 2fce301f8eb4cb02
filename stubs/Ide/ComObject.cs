// Stand-in for the IDE (Visual Studio): the COM face of the IDE's objects; a proxy that answers an interface's members from a plain class holding only the members the code calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Ide
{
	public sealed class ComObject : RealProxy, IRemotingTypeInfo
	{
		private static readonly ConditionalWeakTable<object, Dictionary<Type, object>> proxies = new ConditionalWeakTable<object, Dictionary<Type, object>>();
		private static readonly Dictionary<KeyValuePair<Type, MethodBase>, MethodInfo> bindings = new Dictionary<KeyValuePair<Type, MethodBase>, MethodInfo>();
		private readonly Type[] interfaces;

		private ComObject(object target, Type[] interfaces)
			: base(interfaces[0])
		{
			Target = target;
			this.interfaces = interfaces;
		}

		public object Target { get; private set; }

		// The COM face of target answering the given interfaces (the first is the main one); one face per target and main interface.
		public static object Of(object target, params Type[] interfaces)
		{
			Dictionary<Type, object> faces = proxies.GetOrCreateValue(target);
			lock (faces)
			{
				object face;
				if (!faces.TryGetValue(interfaces[0], out face))
					faces[interfaces[0]] = face = new ComObject(target, interfaces).GetTransparentProxy();
				return face;
			}
		}

		public static T Of<T>(object target, params Type[] more) where T : class
		{
			return (T)Of(target, new[] { typeof(T) }.Concat(more).ToArray());
		}

		// The plain object behind a COM face handed out by Of, or null.
		public static T TargetOf<T>(object face) where T : class
		{
			if (face == null || !RemotingServices.IsTransparentProxy(face))
				return face as T;
			ComObject proxy = RemotingServices.GetRealProxy(face) as ComObject;
			return proxy == null ? null : proxy.Target as T;
		}

		string IRemotingTypeInfo.TypeName
		{
			get { return interfaces[0].FullName; }
			set { }
		}

		bool IRemotingTypeInfo.CanCastTo(Type fromType, object o)
		{
			return fromType.IsInstanceOfType(Target) || interfaces.Any(i => fromType.IsAssignableFrom(i));
		}

		public override IMessage Invoke(IMessage msg)
		{
			IMethodCallMessage call = (IMethodCallMessage)msg;
			// Two faces of one object are the same object.
			if (call.MethodName == "Equals" && call.MethodBase.DeclaringType == typeof(object))
				return new ReturnMessage(call.Args[0] != null && (call.Args[0] == GetTransparentProxy() || TargetOf<object>(call.Args[0]) == Target), null, 0, call.LogicalCallContext, call);
			MethodInfo method = Bind(call.MethodBase);
			if (method == null)
				return new ReturnMessage(new NotImplementedException("The IDE stand-in does not serve " + call.MethodBase.DeclaringType.Name + "." + call.MethodName + "."), call);
			object[] args = call.Args;
			// An optional parameter the caller left out (Missing) takes the target's default, as a COM server takes it.
			ParameterInfo[] parameters = method.GetParameters(), declared = call.MethodBase.GetParameters();
			for (int i = 0; i < args.Length; i++)
				if (args[i] == Missing.Value && declared[i].IsOptional && !parameters[i].HasDefaultValue)
					args[i] = parameters[i].ParameterType.IsValueType ? Activator.CreateInstance(parameters[i].ParameterType) : null;
			try
			{
				object result = method.Invoke(Target, args);
				return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
			}
			catch (TargetInvocationException e)
			{
				return new ReturnMessage(e.InnerException, call);
			}
		}

		// The target's public method of the same name and parameter types (object's own members included).
		private MethodInfo Bind(MethodBase called)
		{
			MethodInfo method;
			KeyValuePair<Type, MethodBase> key = new KeyValuePair<Type, MethodBase>(Target.GetType(), called);
			lock (bindings)
				if (bindings.TryGetValue(key, out method))
					return method;
			Type[] types = called.GetParameters().Select(p => p.ParameterType).ToArray();
			string name = called.Name;
			method = Target.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, types, null);
			if (method == null && called.DeclaringType.IsInstanceOfType(Target))
				method = (MethodInfo)called;
			lock (bindings)
				bindings[key] = method;
			return method;
		}
	}
}
