// Stands in for Android.Runtime (the JNI glue of the Android bindings): handles are plain values and JavaCast a plain cast.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            return (TResult)instance;
        }
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    // Stands in for the resource-id class that the Android build generates; the app declares no resources here.
    public class ResourceConstant
    {
    }
}
