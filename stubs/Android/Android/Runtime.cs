// Stand-in for Mono.Android (Android.Runtime, Java.Lang, Java.IO, Java.Interop): the binding
// plumbing the Droid code names. Java objects are plain .NET objects here.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    // The generated Resource class calls this to fix its ids up at start; the ids here are final.
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Java.Lang
{
    // A value boxed as a Java object (what Bundle.Get returns); ToString prints it as Java does.
    public class Object
    {
        readonly object value;

        public Object()
        {
        }

        internal Object(object value)
        {
            this.value = value;
        }

        public override string ToString()
        {
            if (value is bool b)
                return b ? "true" : "false";
            return value?.ToString() ?? base.ToString();
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
    }

    // An open file: here, the file's path.
    public class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(string path)
        {
            FilePath = path;
        }

        internal string FilePath { get; }
    }

    public class FileNotFoundException : System.IO.IOException
    {
        public FileNotFoundException(string message) : base(message)
        {
        }
    }
}

namespace Java.Interop
{
    // Only here so that the namespace the Droid code imports exists.
    internal static class JavaInteropNamespace
    {
    }
}
