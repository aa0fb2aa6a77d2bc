// Stand-in for UnityEngine's JNI bridge: AndroidJavaClass/AndroidJavaObject call the C# classes of
// the stand-in device (stubs/Android) by their Java names, through reflection.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly object _target;
        internal readonly Type _type;
        internal AndroidJavaObject(object target, Type type) { _target = target; _type = type; }
        public AndroidJavaObject(string className, params object[] args)
        {
            _type = ClassOf(className);
            _target = Activator.CreateInstance(_type, args.Select(Unwrap).ToArray());
        }

        /// <summary>
        /// For a missing class, Unity throws AndroidJavaException. This stub throws a plain
        /// Exception whose message names the Java exception.
        /// </summary>
        internal static Type ClassOf(string className) =>
            Android.Device.Classes.TryGetValue(className, out var t) ? t : throw new Exception("java.lang.ClassNotFoundException: " + className);

        static object Unwrap(object a) => a is AndroidJavaObject o ? o._target : a;
        static T Wrap<T>(object r)
        {
            if (r == null) return default;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(r, r.GetType());
            if (typeof(T) == typeof(AndroidJavaObject[]))
                return (T)(object)((Array)r).Cast<object>().Select(e => e == null ? null : new AndroidJavaObject(e, e.GetType())).ToArray();
            return (T)Convert.ChangeType(r, typeof(T));
        }

        object Invoke(string method, object[] args, bool isStatic)
        {
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            // The method is chosen by name and argument count alone, and the first match wins.
            // Unity's bridge chooses it by a JNI signature built from the argument types.
            var m = _type.GetMethods(flags).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
                ?? throw new Exception("java.lang.NoSuchMethodError: " + method);
            var ps = m.GetParameters();
            var conv = args.Select((a, i) => { var v = Unwrap(a); return v == null || ps[i].ParameterType.IsInstanceOfType(v) ? v : Convert.ChangeType(v, ps[i].ParameterType); }).ToArray();
            try { return m.Invoke(isStatic ? null : _target, conv); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }
        object Field(string name, bool isStatic)
        {
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            var target = isStatic ? null : _target;
            var f = _type.GetField(name, flags);
            if (f != null) return f.GetValue(target);
            var p = _type.GetProperty(name, flags) ?? throw new Exception("java.lang.NoSuchFieldError: " + name);
            return p.GetValue(target);
        }

        public void Call(string methodName, params object[] args) => Invoke(methodName, args, false);
        public T Call<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, args, false));
        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args, true);
        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, args, true));
        public T Get<T>(string fieldName) => Wrap<T>(Field(fieldName, false));
        public T GetStatic<T>(string fieldName) => Wrap<T>(Field(fieldName, true));
        /// <summary>
        /// Dispose does nothing here; Unity's releases the reference it holds to the Java object.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base((object)null, ClassOf(className)) { }
    }
}

namespace UnityEngine
{
    /// <summary>A C# object that the device's Java side calls back by method name.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }
}
