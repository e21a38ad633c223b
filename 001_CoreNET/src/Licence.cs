using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public class Licence : NativeLicenceHandle {
		LicInfo m_CurrLicInfo;

		public Licence() {
			m_CurrLicInfo = new LicInfo();
		}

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

		public LicInfo RequestSignUpLicence(LicInfo licData, string path) {
			return RequestLicence(licData, CLicInfo.LIC_STATUS.LIC_STAT_SIGNUP, path);
		}

		public LicInfo RequestFullLicence(LicInfo licData, string path) {
			return RequestLicence(licData, CLicInfo.LIC_STATUS.LIC_STAT_PRO, path);
		}

		public LicInfo RequestDemoLicence(LicInfo.Applications appId, uint version, string path) {
			LicInfo licData = new LicInfo();
			licData.AppId = appId;
			licData.InternVer = version;
			return RequestLicence(licData, CLicInfo.LIC_STATUS.LIC_STAT_DEMO, path);
		}

		/// <summary>
		/// Returns the request with the mail address (LicKey1), OS id (LicKey2) and machine id (LicKey3) for
		/// a mailed request; the licence state and the file at path stay as they are.
		/// </summary>
		public unsafe LicInfo RequestOfflineLicence(LicInfo licData, string path) {
			CLicInfo request = default;
			LicInfo answer = new LicInfo();
			answer.FromNative(NativeModule.CLicence_RequestOfflineLicence(GetNativePtr(), licData.GetNative(&request)));
			NativeModule.CLicInfo_Reset(&request);
			return answer;
		}

		/// <summary>
		/// The server's answer becomes the current licence; a failed request (HttpError set) changes nothing.
		/// </summary>
		unsafe LicInfo RequestLicence(LicInfo licData, CLicInfo.LIC_STATUS wanted, string path) {
			CLicInfo request = default;
			LicInfo answer = new LicInfo();
			IntPtr pwStr = Marshal.StringToHGlobalUni(path);
			CLicInfo* pAnswer = NativeModule.CLicence_RequestLicence(GetNativePtr(), licData.GetNative(&request), wanted, (char*)pwStr.ToPointer());
			answer.FromNative(pAnswer);
			if (0 == answer.HttpError.Length)
				m_CurrLicInfo.FromNative(pAnswer);
			Marshal.FreeHGlobal(pwStr);
			NativeModule.CLicInfo_Reset(&request);
			return answer;
		}

		public LicInfo CurrentLicence {
			get {
				// currently the only API possible is to check the licences for the running app.
				// use this one to retrieve licence info : eg. company name
				return m_CurrLicInfo;
			}
		}
	}
}
