using System;
using NativeBindings;

namespace CoreNET
{
	public partial class NativeTcpIpModeBase
	{
		/// <summary>
		/// Creates the native object this wrapper owns.
		/// </summary>
		protected unsafe NativeTcpIpModeBase()
		{
			this.m_pNative = NativeModule.TcpIpModeNew();
			this.m_Destroy = true;
		}

		~NativeTcpIpModeBase()
		{
			this.Dispose(false);
		}

		/// <summary>
		/// Explicit Dispose: lets a derived class act first, then frees the native object.
		/// </summary>
		private void DisposeManaged()
		{
			this.OnPreDestroyNative();
			this.DisposeNative();
		}

		private unsafe void DisposeNative()
		{
			if (this.m_Destroy && null != this.m_pNative)
			{
				NativeModule.TcpIpModeDelete(this.m_pNative);
			}
			this.m_pNative = null;
		}
	}
}
