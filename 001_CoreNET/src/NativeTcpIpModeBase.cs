using System;
using System.Runtime.ExceptionServices;
using NativeBindings;
using System.Runtime.InteropServices;
using System.Security;

namespace CoreNET
{
	public partial class NativeTcpIpModeBase : IDisposable
	{
		private bool m_Destroy;

		private bool m_LogTrace;

		private unsafe CTcpIpMode* m_pNative;

		internal unsafe CTcpIpMode* GetNativePtr()
		{
			return this.m_pNative;
		}

		internal virtual void OnPreDestroyNative()
		{
		}

		/// <summary>
		/// With this attribute, access violations raised in native cleanup can be caught here
		/// instead of ending the process.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Dispose(true) runs the managed cleanup, which frees the native object as well;
			// Dispose(false), from the finalizer, runs only the native one.
			if (disposing)
			{
				this.DisposeManaged();
			}
			else
			{
				this.DisposeNative();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
