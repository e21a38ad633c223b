using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public class Licence : NativeLicenceHandle {
		LicInfo m_CurrLicInfo;
		/// <summary>
		/// A null path or a missing native handle skips the check, and the previous licence info is
		/// returned unchanged.
		/// </summary>
		public unsafe LicInfo CheckLicence(LicInfo.Applications appId, uint version, string path) {
			CLicInfo.LIC_APPS nativeId;
			CLicence* pLicence = GetNativePtr();
			if (IntPtr.Zero != (IntPtr)pLicence && null != path) {
				switch (appId) {
					case LicInfo.Applications.EVVOZOCommander: nativeId = CLicInfo.LIC_APPS.LIC_APP_EVVOZO_COMMANDER; break;
					case LicInfo.Applications.GalleNia: nativeId = CLicInfo.LIC_APPS.LIC_APP_EVVOZO_TERMINAL; break;
					default: nativeId = CLicInfo.LIC_APPS.LIC_APP_UNKNOWN; break;
				}
				IntPtr pwStr = Marshal.StringToHGlobalUni(path);
				char* szPath = (char*)pwStr.ToPointer();
				// FromNative copies every field out at once, so the native result is not read
				// after this call.
				m_CurrLicInfo.FromNative(NativeModule.CLicence_CheckLicence(pLicence, nativeId, version, szPath));
				Marshal.FreeHGlobal(pwStr);
			}
			return m_CurrLicInfo;
		}

		/// <summary>
		/// These static flags ask the native licence state directly and do not depend on any
		/// instance.
		/// </summary>
		public static bool IsInvalid { [return: MarshalAs(UnmanagedType.I1)] get { return NativeModule.CLicence_IsInvalid(); } }

		public static bool IsLocked { [return: MarshalAs(UnmanagedType.I1)] get { return NativeModule.CLicence_IsLocked(); } }

		public static bool IsSignedUp { [return: MarshalAs(UnmanagedType.I1)] get { return NativeModule.CLicence_IsSignedUp(); } }

		public static bool IsDemoMode { [return: MarshalAs(UnmanagedType.I1)] get { return NativeModule.CLicence_IsDemoMode(); } }

		public static bool IsTrialMode { [return: MarshalAs(UnmanagedType.I1)] get { return NativeModule.CLicence_IsTrialMode(); } }

		public static bool IsProMode { [return: MarshalAs(UnmanagedType.I1)] get { return NativeModule.CLicence_IsProMode(); } }

		public LicInfo CurrentLicence {
			get {
				// currently the only API possible is to check the licences for the running app.
				// use this one to retrieve licence info : eg. company name
				return m_CurrLicInfo;
			}
		}
	}
}
