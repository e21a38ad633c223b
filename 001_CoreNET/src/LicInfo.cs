/*
 * Holds licence data on the managed side and converts it to and from the native CLicInfo struct.
 * FromNative copies a native struct in. It maps each native enum value through a switch and falls
 * back to AppUnknown, Invalid or Idle for values it does not recognise, then copies every string
 * out of the native string buffers. GetNative resets a struct supplied by the caller, writes the
 * fields back and assigns only strings that are not null. Reset, which the constructor calls, sets
 * every string to empty and each enum to its zero value. Bit 0x1 of the permission mask records
 * mail consent.
 */
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NativeBindings;

namespace CoreNET {
	public class LicInfo {

		// ============================================ definitions ================================================

		public enum Applications : int {
			AppUnknown = 0,
			EVVOZOCommander = 1,
			GalleNia = 2
		}

		/// <summary>
		/// Values are translated case by case in FromNative and GetNative, so these numbers need
		/// not equal the native constants.
		/// </summary>
		public enum LicStatus : int {
			Invalid = 0,
			Locked = 1,
			SignUp = 2, // SignUp eg. waiting for e-Mail validation or licence activation
			Demo = 3,
			Trial = 4,
			Pro = 5,
		}

		/// <summary>
		/// Only Idle has an explicit value; the rest count up from 1, and the switches map them by
		/// name rather than by number.
		/// </summary>
		public enum LicAction : int {
			Idle = 0,
			ValidateMail,
			WaitConfirm,
			TrialExpired,
			Revoked
		}

		// ============================================ members ================================================

		private Applications appId;
		/// <summary>
		/// Stored as uint here but as int in the native struct; each direction casts and keeps the
		/// bits.
		/// </summary>
		private uint internalVersion;
		/// <summary>
		/// Bit mask; bit 0x1 is read and written by HasPermissionMail and SetPermissionMail.
		/// </summary>
		private uint permission;
		private string strVersion;
		private string firstName, lastName, eMail, phoneNr, company;
		private string userDevID;
		private LicStatus status;
		private LicAction action;
		private ushort expiresIn;
		/// <summary>
		/// The only field carried as a wide string; all other strings use the narrow native string
		/// type.
		/// </summary>
		private string httpError;
		private string key1, key2, key3;


		// ========================================= constructors ==============================================

		public LicInfo() {
			// Starts every string as empty rather than null, so Length checks on a fresh object
			// are safe.
			Reset();
		}


		// internal helper functions -------------------------------------------

		internal unsafe void FromNative(CLicInfo* native) {
			switch (native->lic_appId) {
				case (int)CLicInfo.LIC_APPS.LIC_APP_EVVOZO_COMMANDER: this.appId = Applications.EVVOZOCommander; break;
				case (int)CLicInfo.LIC_APPS.LIC_APP_EVVOZO_TERMINAL: this.appId = Applications.GalleNia; break;
				default: this.appId = Applications.AppUnknown; break;
			}
			// Native values without a case, including LIC_STAT_UNKNOWN, collapse to Invalid.
			switch (native->status) {
				case (int)CLicInfo.LIC_STATUS.LIC_STAT_INVALID: this.status = LicStatus.Invalid; break;
				case (int)CLicInfo.LIC_STATUS.LIC_STAT_LOCKED: this.status = LicStatus.Locked; break;
				case (int)CLicInfo.LIC_STATUS.LIC_STAT_SIGNUP: this.status = LicStatus.SignUp; break;
				case (int)CLicInfo.LIC_STATUS.LIC_STAT_DEMO: this.status = LicStatus.Demo; break;
				case (int)CLicInfo.LIC_STATUS.LIC_STAT_TRIAL: this.status = LicStatus.Trial; break;
				case (int)CLicInfo.LIC_STATUS.LIC_STAT_PRO: this.status = LicStatus.Pro; break;
				default: this.status = LicStatus.Invalid; break;
			}

			// LIC_ACT_IDLE has no case of its own; it and any unrecognised value both give Idle.
			switch (native->action) {
				case (int)CLicInfo.LIC_ACTION.LIC_ACT_VALIDATE_MAIL: this.action = LicAction.ValidateMail; break;
				case (int)CLicInfo.LIC_ACTION.LIC_ACT_WAIT_CONFIRM: this.action = LicAction.WaitConfirm; break;
				case (int)CLicInfo.LIC_ACTION.LIC_ACT_TRIAL_EXPIRED: this.action = LicAction.TrialExpired; break;
				case (int)CLicInfo.LIC_ACTION.LIC_ACT_REVOKED: this.action = LicAction.Revoked; break;
				default: this.action = LicAction.Idle; break;
			}

			// A negative native value reads back as a large uint; for example, -1 becomes
			// 4294967295.
			this.internalVersion = (uint)native->internVersion;
			this.permission = (uint)native->permissions;
			this.expiresIn = native->expiresIn;
			// Each call builds a new managed string from the native buffer, so these fields stay
			// valid after the native struct changes.
			this.strVersion = new string(NativeModule.CAString_GetBuffer(&native->strVersion));
			this.firstName = new string(NativeModule.CAString_GetBuffer(&native->firstName));
			this.lastName = new string(NativeModule.CAString_GetBuffer(&native->lastName));
			this.eMail = new string(NativeModule.CAString_GetBuffer(&native->eMail));
			this.phoneNr = new string(NativeModule.CAString_GetBuffer(&native->phoneNr));
			this.company = new string(NativeModule.CAString_GetBuffer(&native->company));
			this.userDevID = new string(NativeModule.CAString_GetBuffer(&native->userDevID));
			this.key1 = new string(NativeModule.CAString_GetBuffer(&native->key1));
			this.key2 = new string(NativeModule.CAString_GetBuffer(&native->key2));
			this.key3 = new string(NativeModule.CAString_GetBuffer(&native->key3));
			this.httpError = new string(NativeModule.CWString_GetBuffer(&native->httpError));
		}

		/// <summary>
		/// Fills the struct whose storage the caller owns and returns that same pointer, so the
		/// call can be nested directly inside a native call.
		/// </summary>
		internal unsafe CLicInfo* GetNative(CLicInfo* native) {
			IntPtr pStr = IntPtr.Zero;

			// Resetting first means that strings which are null here keep the reset value instead
			// of stale content from an earlier use of the struct.
			NativeModule.CLicInfo_Reset(native);
			switch (this.appId) {
				case Applications.EVVOZOCommander: native->lic_appId = (int)CLicInfo.LIC_APPS.LIC_APP_EVVOZO_COMMANDER; break;
				case Applications.GalleNia: native->lic_appId = (int)CLicInfo.LIC_APPS.LIC_APP_EVVOZO_TERMINAL; break;
				default: native->lic_appId = (int)CLicInfo.LIC_APPS.LIC_APP_UNKNOWN; break;
			}

			native->internVersion = (int)this.internalVersion;
			native->permissions = (int)this.permission;
			native->expiresIn = this.expiresIn;

			switch (this.status) {
				case LicStatus.Invalid: native->status = (int)CLicInfo.LIC_STATUS.LIC_STAT_INVALID; break;
				case LicStatus.Locked: native->status = (int)CLicInfo.LIC_STATUS.LIC_STAT_LOCKED; break;
				case LicStatus.SignUp: native->status = (int)CLicInfo.LIC_STATUS.LIC_STAT_SIGNUP; break;
				case LicStatus.Demo: native->status = (int)CLicInfo.LIC_STATUS.LIC_STAT_DEMO; break;
				case LicStatus.Trial: native->status = (int)CLicInfo.LIC_STATUS.LIC_STAT_TRIAL; break;
				case LicStatus.Pro: native->status = (int)CLicInfo.LIC_STATUS.LIC_STAT_PRO; break;
				// Reached only for values outside the declared enum, such as (LicStatus)9; these
				// become UNKNOWN, which FromNative then reads back as Invalid.
				default: native->status = (int)CLicInfo.LIC_STATUS.LIC_STAT_UNKNOWN; break;
			}

			switch (this.action) {
				case LicAction.ValidateMail: native->action = (int)CLicInfo.LIC_ACTION.LIC_ACT_VALIDATE_MAIL; break;
				case LicAction.WaitConfirm: native->action = (int)CLicInfo.LIC_ACTION.LIC_ACT_WAIT_CONFIRM; break;
				case LicAction.TrialExpired: native->action = (int)CLicInfo.LIC_ACTION.LIC_ACT_TRIAL_EXPIRED; break;
				case LicAction.Revoked: native->action = (int)CLicInfo.LIC_ACTION.LIC_ACT_REVOKED; break;
				// Idle and any value outside the enum both write LIC_ACT_IDLE.
				default: native->action = (int)CLicInfo.LIC_ACTION.LIC_ACT_IDLE; break;
			}

			// Null strings are skipped and keep the reset value. The ANSI conversion can alter
			// characters that fall outside the system code page.
			if (null != this.strVersion) {
				pStr = Marshal.StringToHGlobalAnsi(this.strVersion);
				// The temporary buffer is freed immediately after Assign, so it is valid only
				// during that call.
				NativeModule.CAString_Assign(&native->strVersion, (sbyte*)pStr.ToPointer());
				Marshal.FreeHGlobal(pStr);
			}

			if (null != this.firstName) {
				pStr = Marshal.StringToHGlobalAnsi(this.firstName);
				NativeModule.CAString_Assign(&native->firstName, (sbyte*)pStr.ToPointer());
				Marshal.FreeHGlobal(pStr);
			}

			if (null != this.lastName) {
				pStr = Marshal.StringToHGlobalAnsi(this.lastName);
				NativeModule.CAString_Assign(&native->lastName, (sbyte*)pStr.ToPointer());
				Marshal.FreeHGlobal(pStr);
			}

			if (null != this.eMail) {
				pStr = Marshal.StringToHGlobalAnsi(this.eMail);
				NativeModule.CAString_Assign(&native->eMail, (sbyte*)pStr.ToPointer());
				Marshal.FreeHGlobal(pStr);
			}

			if (null != this.phoneNr) {
				pStr = Marshal.StringToHGlobalAnsi(this.phoneNr);
				NativeModule.CAString_Assign(&native->phoneNr, (sbyte*)pStr.ToPointer());
				Marshal.FreeHGlobal(pStr);
			}

			if (null != this.company) {
				pStr = Marshal.StringToHGlobalAnsi(this.company);
				NativeModule.CAString_Assign(&native->company, (sbyte*)pStr.ToPointer());
				Marshal.FreeHGlobal(pStr);
			}

			if (null != this.userDevID) {
				pStr = Marshal.StringToHGlobalAnsi(this.userDevID);
				NativeModule.CAString_Assign(&native->userDevID, (sbyte*)pStr.ToPointer());
				Marshal.FreeHGlobal(pStr);
			}

			if (null != this.key1) {
				pStr = Marshal.StringToHGlobalAnsi(this.key1);
				NativeModule.CAString_Assign(&native->key1, (sbyte*)pStr.ToPointer());
				Marshal.FreeHGlobal(pStr);
			}

			if (null != this.key2) {
				pStr = Marshal.StringToHGlobalAnsi(this.key2);
				NativeModule.CAString_Assign(&native->key2, (sbyte*)pStr.ToPointer());
				Marshal.FreeHGlobal(pStr);
			}

			if (null != this.key3) {
				pStr = Marshal.StringToHGlobalAnsi(this.key3);
				NativeModule.CAString_Assign(&native->key3, (sbyte*)pStr.ToPointer());
				Marshal.FreeHGlobal(pStr);
			}

			if (null != this.httpError) {
				// Unlike the other strings, httpError is converted to UTF-16 and assigned through
				// the wide string type.
				pStr = Marshal.StringToHGlobalUni(this.httpError);
				NativeModule.CWString_Assign(&native->httpError, (char*)pStr.ToPointer());
				Marshal.FreeHGlobal(pStr);
			}

			return native;
		}


		/// <summary>
		/// Uses the same mapping as GetNative, for callers that need only the native id.
		/// </summary>
		internal static CLicInfo.LIC_APPS GetNativeAppId(Applications appId) {
			switch (appId) {
				case Applications.EVVOZOCommander: return CLicInfo.LIC_APPS.LIC_APP_EVVOZO_COMMANDER;
				case Applications.GalleNia: return CLicInfo.LIC_APPS.LIC_APP_EVVOZO_TERMINAL;
				default: return CLicInfo.LIC_APPS.LIC_APP_UNKNOWN;
			}
		}
		// interface functions -------------------------------------------------

		public Applications AppId {
			get { return this.appId; }
			set { this.appId = value; }
		}

		public uint InternVer {
			get { return this.internalVersion; }
			set { this.internalVersion = value; }
		}

		public uint Permission {
			get { return this.permission; }
			set { this.permission = value; }
		}

		public string Version {
			get { return this.strVersion; }
			set { this.strVersion = value; }
		}
		public string FirstName {
			get { return this.firstName; }
			set { this.firstName = value; }
		}
		public string LastName {
			get { return this.lastName; }
			set { this.lastName = value; }
		}
		public string EMail {
			get { return this.eMail; }
			set { this.eMail = value; }
		}
		public string PhoneNr {
			get { return this.phoneNr; }
			set { this.phoneNr = value; }
		}
		public string Company {
			get { return this.company; }
			set { this.company = value; }
		}
		public string UserDevId {
			get { return this.userDevID; }
			set { this.userDevID = value; }
		}
		public LicStatus Status {
			get { return this.status; }
			set { this.status = value; }
		}
		public LicAction Action {
			get { return this.action; }
			set { this.action = value; }
		}
		public ushort ExpiresIn {
			get { return this.expiresIn; }
			set { this.expiresIn = value; }
		}

		public string HttpError {
			get { return this.httpError; }
			set { this.httpError = value; }
		}

		public string LicKey1 {
			get { return this.key1; }
			set { this.key1 = value; }
		}

		public string LicKey2 {
			get { return this.key2; }
			set { this.key2 = value; }
		}

		public string LicKey3 {
			get { return this.key3; }
			set { this.key3 = value; }
		}

		// ------------ helper functions -------------------------------------

		public void Reset() {
			// Reset sets strings to empty rather than null; a later setter can still store null,
			// which GetNative then skips.
			this.appId = Applications.AppUnknown;
			this.internalVersion = 0;
			this.permission = 0;
			this.expiresIn = 0;
			this.strVersion =
			this.firstName =
			this.lastName =
			this.eMail =
			this.phoneNr =
			this.company =
			this.userDevID =
			this.httpError =
			this.key1 =
			this.key2 =
			this.key3 = string.Empty;
			this.status = LicStatus.Invalid;
			this.action = LicAction.Idle;
		}


		/// <summary>
		/// true ORs in bit 0x1 and keeps the other bits, so 0x6 becomes 0x7. false sets the whole
		/// mask to zero, so 0x7 becomes 0.
		/// </summary>
		public void SetPermissionMail([MarshalAs(UnmanagedType.I1)]bool allowed) {
			if (allowed)
				permission |= 0x00000001; // receive updated information by eMail
			else
				permission = 0;
		}

		[return: MarshalAs(UnmanagedType.I1)]
		public bool HasPermissionMail() {
			// Tests only bit 0x1: 0x7 gives true and 0x6 gives false.
			return (0 != (permission & 0x00000001));
		}
	}
}
