using NativeBindings;


namespace CoreNET
{
    public unsafe partial class NativeNmeaHandle
    {
        /// <summary>
        /// With destroy set the wrapper keeps its own copy of the sentence, because the caller's
        /// object is gone once the native callback returns.
        /// </summary>
        internal NativeNmeaHandle(CNMEAString* pNative, bool destroy, bool logTrace)
        {
            m_Destroy = destroy;
            m_LogTrace = logTrace;
            m_pNative = (destroy && null != pNative) ? valrarixMsgInLayer.NMEAString_Clone(pNative) : pNative;
        }

        ~NativeNmeaHandle()
        {
            Dispose(false);
        }

        private void xz()
        {
            OnPreDestroyNative();
            xy();
        }

        private void xy()
        {
            if (m_Destroy && null != m_pNative)
            {
                valrarixMsgInLayer.NMEAString_Delete(m_pNative);
            }
            m_pNative = null;
        }
    }
}
