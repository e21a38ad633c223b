using System;
using System.Runtime.InteropServices;

namespace NativeBindings
{
	/// <summary>A narrow (ANSI, UTF-8 on Unix) string: a NativeMemory copy the struct owns, null while empty.</summary>
	public unsafe struct CAString
	{
		public sbyte* buffer;
	}

	/// <summary>A wide (UTF-16) string: a NativeMemory copy the struct owns, null while empty.</summary>
	public unsafe struct CWString
	{
		public char* buffer;
	}

	public static unsafe partial class NativeModule
	{
		// Null while empty; new string(null) gives "".
		internal static sbyte* CAString_GetBuffer(CAString* s)
		{
			return s->buffer;
		}

		internal static char* CWString_GetBuffer(CWString* s)
		{
			return s->buffer;
		}

		/// <summary>Copies value (null empties the string).</summary>
		internal static void CAString_Assign(CAString* s, sbyte* value)
		{
			NativeMemory.Free(s->buffer);
			s->buffer = null;
			if (null != value)
			{
				nuint size = (nuint)MemoryMarshal.CreateReadOnlySpanFromNullTerminated((byte*)value).Length + 1;
				s->buffer = (sbyte*)NativeMemory.Alloc(size);
				NativeMemory.Copy(value, s->buffer, size);
			}
		}

		internal static void CWString_Assign(CWString* s, char* value)
		{
			NativeMemory.Free(s->buffer);
			s->buffer = null;
			if (null != value)
			{
				nuint size = ((nuint)MemoryMarshal.CreateReadOnlySpanFromNullTerminated(value).Length + 1) * sizeof(char);
				s->buffer = (char*)NativeMemory.Alloc(size);
				NativeMemory.Copy(value, s->buffer, size);
			}
		}

		// Managed helpers of the native half, with the wrappers' conversions (StringToHGlobalAnsi / new string).
		internal static void CAString_Set(CAString* s, string value)
		{
			IntPtr pStr = Marshal.StringToHGlobalAnsi(value);
			CAString_Assign(s, (sbyte*)pStr);
			Marshal.FreeHGlobal(pStr);
		}

		internal static void CWString_Set(CWString* s, string value)
		{
			fixed (char* p = value)
				CWString_Assign(s, p);
		}
	}
}
