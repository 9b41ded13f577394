// Stand-in for UnityEngine.AndroidJavaObject: no Java device here; each call is recorded in Calls
// and logged, and returns the default value.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every call made, as "Class.method(args)".</summary>
        public static List<string> Calls = new List<string>();

        protected readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        protected static void Record(string target, string method, object[] args)
        {
            string call = target + "." + method + "(" + string.Join(", ", args) + ")";
            Calls.Add(call);
            Debug.Log("Android call: " + call);
        }

        public void Call(string methodName, params object[] args)
        {
            Record(className, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(className, methodName, args);
            return default(T);
        }

        public void Dispose()
        {
        }
    }
}
