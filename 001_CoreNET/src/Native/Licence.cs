using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using CoreNET;

namespace CoreNET
{
	/// <summary>A gcroot&lt;String&gt;: the GCHandle of a string, as an IntPtr.</summary>
	internal struct u
	{
		public IntPtr handle;
	}

	/// <summary>A gcroot&lt;ValueType&gt;: the GCHandle of a boxed value, as an IntPtr.</summary>
	internal struct v
	{
		public IntPtr handle;
	}

	/// <summary>The key material Module1.IsLicenseValid reads: RSA exponent and modulus (BigInteger) and the base-32 alphabet.</summary>
	internal struct CGSSimpleRSA
	{
		public v exponent;
		public v modulus;
		public u alphabet;
	}
}

namespace NativeBindings
{
	public unsafe struct CLicInfo
	{
		public enum LIC_APPS { LIC_APP_UNKNOWN, LIC_APP_EVVOZO_COMMANDER, LIC_APP_EVVOZO_TERMINAL }
		public enum LIC_STATUS { LIC_STAT_UNKNOWN, LIC_STAT_INVALID, LIC_STAT_LOCKED, LIC_STAT_SIGNUP, LIC_STAT_DEMO, LIC_STAT_TRIAL, LIC_STAT_PRO }
		public enum LIC_ACTION { LIC_ACT_IDLE, LIC_ACT_VALIDATE_MAIL, LIC_ACT_WAIT_CONFIRM, LIC_ACT_TRIAL_EXPIRED, LIC_ACT_REVOKED }

		public int lic_appId, status, action, internVersion, permissions;
		public ushort expiresIn;
		// These ten, in this order, are also reached as (&strVersion)[i] (see s_LicTextNames).
		public CAString strVersion, firstName, lastName, eMail, phoneNr, company, userDevID, key1, key2, key3;
		public CWString httpError;
	}

	/// <summary>The licence object; it owns the CLicInfo its last call returned.</summary>
	public struct CLicence
	{
		public CLicInfo info;
	}

	/// <summary>
	/// Licence file and request text: one "name=value" line per CLicInfo field (enums by name), and in a
	/// licence file also "expires=yyyy-MM-dd" (optional) and "key=" the licence key, which signs the
	/// file's other lines joined by '\n'. The key is checked by GeneSysLic.
	/// </summary>
	public static unsafe partial class NativeModule
	{
		// The process-wide licence state (a LIC_STATUS) behind the CLicence_Is* flags: unknown until a
		// licence file is checked.
		private static int s_LicStatus;
		private static readonly HttpClient s_LicHttp = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private static readonly string[] s_LicTextNames = { "version", "firstName", "lastName", "eMail", "phoneNr", "company", "userDevID", "key1", "key2", "key3" };

		internal static bool CLicence_IsInvalid() { return s_LicStatus == (int)CLicInfo.LIC_STATUS.LIC_STAT_INVALID; }
		internal static bool CLicence_IsLocked() { return s_LicStatus == (int)CLicInfo.LIC_STATUS.LIC_STAT_LOCKED; }
		internal static bool CLicence_IsSignedUp() { return s_LicStatus == (int)CLicInfo.LIC_STATUS.LIC_STAT_SIGNUP; }
		internal static bool CLicence_IsDemoMode() { return s_LicStatus == (int)CLicInfo.LIC_STATUS.LIC_STAT_DEMO; }
		internal static bool CLicence_IsTrialMode() { return s_LicStatus == (int)CLicInfo.LIC_STATUS.LIC_STAT_TRIAL; }
		internal static bool CLicence_IsProMode() { return s_LicStatus == (int)CLicInfo.LIC_STATUS.LIC_STAT_PRO; }

		internal static CLicence* CLicence_New()
		{
			return (CLicence*)NativeMemory.AllocZeroed((nuint)sizeof(CLicence));
		}

		internal static void CLicence_Delete(CLicence* p)
		{
			CLicInfo_Reset(&p->info);
			NativeMemory.Free(p);
		}

		/// <summary>Frees the strings and zeroes every field.</summary>
		internal static void CLicInfo_Reset(CLicInfo* p)
		{
			for (int i = 0; i < s_LicTextNames.Length; i++)
				CAString_Assign(&p->strVersion + i, null);
			CWString_Assign(&p->httpError, null);
			*p = default;
		}

		/// <summary>
		/// Reads the licence file at path into the licence's CLicInfo and sets the licence state from it:
		/// no file is invalid too (nothing is licensed before registration; the caller offers the register
		/// dialog then); a file whose key fails the check, or that is for another application, is invalid. expiresIn counts the days left to "expires".
		/// </summary>
		internal static CLicInfo* CLicence_CheckLicence(CLicence* p, CLicInfo.LIC_APPS app, uint version, char* path)
		{
			string file = new string(path);
			CLicInfo_Reset(&p->info);
			if (!File.Exists(file))
			{
				s_LicStatus = (int)CLicInfo.LIC_STATUS.LIC_STAT_INVALID;
				return &p->info;
			}

			string[] lines = File.ReadAllLines(file);
			Dictionary<string, string> fields = CLicInfo_FromText(&p->info, lines);
			bool valid;
			using (GeneSysLic check = new GeneSysLic())
				valid = p->info.lic_appId == (int)app && check.VerifyLicenseKey(string.Join("\n", lines.Where(l => !l.StartsWith("key="))), fields.GetValueOrDefault("key"), version.ToString());
			if (!valid)
				p->info.status = (int)CLicInfo.LIC_STATUS.LIC_STAT_INVALID;
			if (DateTime.TryParse(fields.GetValueOrDefault("expires"), CultureInfo.InvariantCulture, out DateTime end))
			{
				p->info.expiresIn = (ushort)Math.Clamp((end.Date - DateTime.Today).Days, 0, ushort.MaxValue);
				// a demo or trial licence whose end date has come is expired
				if (0 == p->info.expiresIn && (p->info.status == (int)CLicInfo.LIC_STATUS.LIC_STAT_DEMO || p->info.status == (int)CLicInfo.LIC_STATUS.LIC_STAT_TRIAL))
					p->info.action = (int)CLicInfo.LIC_ACTION.LIC_ACT_TRIAL_EXPIRED;
			}
			s_LicStatus = p->info.status;
			return &p->info;
		}

		/// <summary>
		/// POSTs the request's text to &lt;server&gt;signup, full or demo (wanted SIGNUP, PRO or DEMO), where the
		/// server is the setting CORENET_LICENCE_SERVER (a base address, e.g. http://127.0.0.1:8642/). A
		/// successful answer is a licence file: it is written to path and checked as CheckLicence does.
		/// Any failure comes back in httpError beside the request's fields and leaves state and file alone.
		/// </summary>
		internal static CLicInfo* CLicence_RequestLicence(CLicence* p, CLicInfo* request, CLicInfo.LIC_STATUS wanted, char* path)
		{
			string text = CLicInfo_ToText(request), error;
			string kind = CLicInfo.LIC_STATUS.LIC_STAT_PRO == wanted ? "full" : CLicInfo.LIC_STATUS.LIC_STAT_DEMO == wanted ? "demo" : "signup";
			try
			{
				string server = Environment.GetEnvironmentVariable("CORENET_LICENCE_SERVER") ?? throw new InvalidOperationException("The licence server is not set (CORENET_LICENCE_SERVER).");
				using HttpResponseMessage response = s_LicHttp.Send(new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(server), kind)) { Content = new StringContent(text) });
				string answer = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
				if (response.IsSuccessStatusCode)
				{
					File.WriteAllText(new string(path), answer);
					return CLicence_CheckLicence(p, (CLicInfo.LIC_APPS)request->lic_appId, (uint)request->internVersion, path);
				}
				error = $"{(int)response.StatusCode} {response.ReasonPhrase}: {answer.Trim()}";
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			CLicInfo_FromText(&p->info, text.Split('\n'));
			CWString_Set(&p->info.httpError, error);
			return &p->info;
		}

		/// <summary>
		/// The request's fields and what a mailed request needs: key1 the licence mail address (the setting
		/// CORENET_LICENCE_MAIL), key2 this OS, key3 this machine (its first hardware address, else its
		/// name). The licence state stays as it is.
		/// </summary>
		internal static CLicInfo* CLicence_RequestOfflineLicence(CLicence* p, CLicInfo* request)
		{
			CLicInfo_FromText(&p->info, CLicInfo_ToText(request).Split('\n'));
			CAString_Set(&p->info.key1, Environment.GetEnvironmentVariable("CORENET_LICENCE_MAIL") ?? string.Empty);
			CAString_Set(&p->info.key2, RuntimeInformation.OSDescription);
			CAString_Set(&p->info.key3, NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				.Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault(a => a.Length > 0) ?? Environment.MachineName);
			return &p->info;
		}

		private static string CLicInfo_ToText(CLicInfo* p)
		{
			StringBuilder text = new StringBuilder();
			text.Append("app=").Append((CLicInfo.LIC_APPS)p->lic_appId).Append('\n');
			text.Append("status=").Append((CLicInfo.LIC_STATUS)p->status).Append('\n');
			text.Append("action=").Append((CLicInfo.LIC_ACTION)p->action).Append('\n');
			text.Append("internVersion=").Append(p->internVersion).Append('\n');
			text.Append("permissions=").Append(p->permissions).Append('\n');
			for (int i = 0; i < s_LicTextNames.Length; i++)
				text.Append(s_LicTextNames[i]).Append('=').Append(new string((&p->strVersion)[i].buffer)).Append('\n');
			return text.ToString();
		}

		/// <summary>Resets p and fills it from the "name=value" lines; returns every field read.</summary>
		private static Dictionary<string, string> CLicInfo_FromText(CLicInfo* p, IEnumerable<string> lines)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (string line in lines)
			{
				int eq = line.IndexOf('=');
				if (eq > 0)
					fields[line.Substring(0, eq)] = line.Substring(eq + 1).Trim();
			}

			CLicInfo_Reset(p);
			// A missing or unreadable value stays 0.
			p->lic_appId = LicEnum<CLicInfo.LIC_APPS>(fields, "app");
			p->status = LicEnum<CLicInfo.LIC_STATUS>(fields, "status");
			p->action = LicEnum<CLicInfo.LIC_ACTION>(fields, "action");
			int.TryParse(fields.GetValueOrDefault("internVersion"), out p->internVersion);
			int.TryParse(fields.GetValueOrDefault("permissions"), out p->permissions);
			for (int i = 0; i < s_LicTextNames.Length; i++)
				CAString_Set(&p->strVersion + i, fields.GetValueOrDefault(s_LicTextNames[i], string.Empty));
			return fields;
		}

		private static int LicEnum<T>(Dictionary<string, string> fields, string name) where T : struct, Enum
		{
			return Enum.TryParse(fields.GetValueOrDefault(name), out T value) ? Convert.ToInt32(value) : 0;
		}
	}
}
