using System;

namespace CoreNET
{
	// The listeners a CIpcNMEAClient hands its events to. Module1's Fire* bridges read the GCHandle
	// of the IpcNMEAClient (an ak cell) at byte offset 8 of each of them.
	public unsafe struct CNMEAListener { public NativeBindings.CIpcNMEAClient* owner; public IntPtr hClient; }

	public unsafe struct CRawListener { public NativeBindings.CIpcNMEAClient* owner; public IntPtr hClient; }

	public unsafe struct CNMEAStatusListener { public NativeBindings.CIpcNMEAClient* owner; public IntPtr hClient; }

	public unsafe struct CDevCommandListener { public NativeBindings.CIpcNMEAClient* owner; public IntPtr hClient; }

	// gcroot<IpcNMEAClient^> cell: a GCHandle as IntPtr
	public struct ak { public IntPtr handle; }
}

namespace NativeBindings
{
	// Byte buffer as Module1.FireRawDataBlock reads it: length at +8, data pointer at +16.
	public unsafe struct q { public IntPtr capacity; public int length; public sbyte* data; }

	// Handle cells of the listener bridges (a GCHandle as IntPtr at +0), released by Module1.ReleaseHandle.
	public struct al { public IntPtr handle; }

	public struct am { public IntPtr handle; }

	public struct an { public IntPtr handle; }

	public struct ao { public IntPtr handle; }
}
