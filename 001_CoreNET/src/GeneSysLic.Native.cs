using System.Runtime.InteropServices;

namespace CoreNET
{
    public unsafe partial class GeneSysLic
    {
        /// <summary>
        /// The RSA exponent, modulus and base-32 alphabet are not in the source, so no CGSSimpleRSA is
        /// made: m_pRSA stays null and both checks refuse every key.
        /// </summary>
        public GeneSysLic()
        {
        }

        private void xw()
        {
            if ( null != m_pRSA )
            {
                Module1.FreeValueHandle( &m_pRSA->exponent );
                Module1.FreeValueHandle( &m_pRSA->modulus );
                Module1.FreeStringHandle( &m_pRSA->alphabet );
                NativeMemory.Free( m_pRSA );
                m_pRSA = null;
            }
        }
    }
}
