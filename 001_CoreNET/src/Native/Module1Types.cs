// Older native types that only Module1Externs' declarations name; nothing creates them.
namespace NativeBindings
{
    public struct CVtArg { }

    public struct CArrayList
    {
        public struct CBaseConstIterator { }
    }
}

internal static class b
{
    internal enum Progress { NotStarted }
}

internal partial class Module1
{
    // Releases a listener bridge's GCHandle (the gcroot release of the C++ runtime).
    internal static void lr(nuint handle)
    {
        System.Runtime.InteropServices.GCHandle.FromIntPtr((System.IntPtr)handle).Free();
    }
}
