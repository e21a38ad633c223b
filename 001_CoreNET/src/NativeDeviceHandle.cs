/*
 * Holds the native device-command pointer for its wrappers, which check HasValidPtr before every
 * native call. It releases native state through the usual dispose pattern: xv on an explicit
 * Dispose and xu on the other path.
 */
using System;

using NativeBindings;


namespace CoreNET
{
    public unsafe partial class NativeDeviceHandle : IDisposable
    {
        private bool m_Destroy;
        private bool m_LogTrace;
        private CDeviceCommand* m_pNative;

        internal CDeviceCommand* GetNativePtr()
        {
            return m_pNative;
        }

        internal bool HasValidPtr()
        {
            return null != m_pNative;
        }

        /// <summary>
        /// An empty hook that derived classes may override.
        /// </summary>
        internal virtual void OnPreDestroyNative()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                xv();
            }
            else
            {
                xu();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after explicit cleanup stops the runtime from finalizing
            // the object again once xv has run.
            GC.SuppressFinalize(this);
        }
    }
}
