// Stands in for the Java side of the Android bindings (Java.Lang.Object, Java.IO.File, Java.Interop): plain .NET objects, no Java VM behind them.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject
    {
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string _path;

        public File(string path)
        {
            _path = path;
        }

        public string AbsolutePath => System.IO.Path.GetFullPath(_path);
    }
}

namespace Java.Interop
{
    // Marks a method exported to Java; nothing reads it on this host.
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
    }
}
