// Stand-in for UnityEngine.AndroidJavaClass: static calls are recorded; an object result is a
// recording AndroidJavaObject.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(className, methodName, args);
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(className + "." + methodName + "()");
            return default(T);
        }
    }
}
