using System;

using NativeBindings;


namespace CoreNET
{
    public unsafe partial class NativeDeviceHandle
    {
        /// <summary>
        /// A new, empty native command that this handle owns.
        /// </summary>
        protected NativeDeviceHandle()
        {
            m_pNative = valrarixDeviceCommand.DeviceCommand_New();
            m_Destroy = true;
        }

        /// <summary>
        /// With destroy, the handle keeps its own copy of the caller's command and frees it;
        /// without, it only refers to the caller's command.
        /// </summary>
        internal NativeDeviceHandle(CDeviceCommand* pNative, bool destroy, bool logTrace)
        {
            m_pNative = destroy ? valrarixDeviceCommand.DeviceCommand_Clone(pNative) : pNative;
            m_Destroy = destroy;
            m_LogTrace = logTrace;
        }

        ~NativeDeviceHandle()
        {
            Dispose(false);
        }

        private void xv()
        {
            OnPreDestroyNative();
            xu();
        }

        private void xu()
        {
            if (m_Destroy && null != m_pNative)
            {
                valrarixDeviceCommand.DeviceCommand_Delete(m_pNative);
            }
            m_pNative = null;
        }
    }
}
