/*
 * Checks a license key or an administrator login through the native RSA helper referenced by
 * m_pRSA. It releases that helper through xw, both from Destroy and from both Dispose paths.
 */
using System ;

using NativeBindings;

namespace CoreNET
{
    public partial class GeneSysLic : IDisposable
    {
        unsafe CGSSimpleRSA* m_pRSA;

        void Destroy()
        {
            xw();
        }

        /// <summary>
        /// Returns false without any native call while m_pRSA is null.
        /// </summary>
        public bool VerifyLicenseKey( string data, string licKey, string appVersion )
        {
            bool Result = false;
            unsafe
            {
                if ( null != m_pRSA )
                {
                    Result = Module1.IsLicenseValid( m_pRSA, data, licKey, appVersion );
                }
            }

            return Result;
        }

        /// <summary>
        /// Reuses the license check, passing the account name as the data, the password as the key
        /// and no version.
        /// </summary>
        public bool VerifyAdminAccount( string admin, string pwd )
        {
            bool Result = false;
            unsafe
            {
                if ( null != m_pRSA )
                {
                    Result = Module1.IsLicenseValid( m_pRSA, admin, pwd, null );
                }
            }

            return Result;
        }

        protected virtual void Dispose( bool disposing )
        {
            if ( disposing )
            {
                xw();
            }
            else
            {
                xw();
            }
        }


        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }
    }
}
