using System;
using System.Runtime.InteropServices;

namespace CoreNET
{
    /// <summary>
    /// Disposable wrapper around a native IPC client pointer. Derived classes release their native
    /// state in OnPreDestroyNative.
    /// </summary>
    public class IpcClientBase : IDisposable
    { 
        // internal native object 
        private bool m_Destroy, m_LogTrace;
        /// <summary>
        /// A null pointer means no native object. HasValidPtr and the derived getters depend on
        /// that convention.
        /// </summary>
        private unsafe NativeBindings.CIpcNMEAClient* m_pNative;
        
        /// <summary>
        /// Creates the native client; its listeners hold a weak GCHandle to this wrapper, through
        /// which Module1's Fire* bridges reach it while it is alive.
        /// </summary>
        internal unsafe IpcClientBase()
        {
            m_pNative = NativeBindings.NativeModule.IpcClientCreate(GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.Weak)));
            m_Destroy = true;
        }

        ~IpcClientBase()
        {
            Dispose(false);
        }

        internal unsafe NativeBindings.CIpcNMEAClient* GetNativePtr()
        {
            return m_pNative;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal unsafe bool HasValidPtr()
        {
            // This is only a null test; it cannot detect a pointer whose native object has already
            // been released.
            return m_pNative == null ? false : true;
        }

        // local life time control
        internal virtual void OnPreDestroyNative() { }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Both branches run the same hook, so any override of OnPreDestroyNative must be safe
            // on the finalizer thread. During finalization it must not touch other managed
            // objects.
            if (disposing)
            {       // not called by destructor, so managed objects can be accessed
                OnPreDestroyNative();
            }
            else
            {       // is called by destructor, only unmanaged Objects are valid
                OnPreDestroyNative();
            }
            // the native client stops its connection and frees the handle to this wrapper
            unsafe
            {
                if (m_Destroy && m_pNative != null)
                    NativeBindings.NativeModule.IpcClientDelete(m_pNative);
                m_pNative = null;
            }
        }

        public void Dispose()
        {
            // After this call the finalizer is suppressed. Cleanup must therefore be complete once
            // Dispose(true) returns.
            Dispose(true);                              // remove all managed objects
            GC.SuppressFinalize(this);
        }
    }
}
