// Stand-in for the Unity engine (UnityEngine): the Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI); there is no Java machine here, so calls do nothing and return default values.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() => 0;
    }
}
