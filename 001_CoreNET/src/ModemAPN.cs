/*
 * Plain holder for one modem access point entry: five independent string properties with no
 * validation, no defaults and no link to native code.
 */
using System.Security;
using System.Runtime.ExceptionServices;

using NativeBindings;

namespace CoreNET {
	public class ModemAPN {
		private string country;
		private string name;
		private string apn;
		private string user;
		private string password;

		public ModemAPN() { }

		public string Country { get { return this.country; } set { this.country = value; } }
		public string Name { get { return this.name; } set { this.name = value; } }
		public string APN { get { return this.apn; } set { this.apn = value; } }
		public string User { get { return this.user; } set { this.user = value; } }
		public string Password { get { return this.password; } set { this.password = value; } }
	}
}
