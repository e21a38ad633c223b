/*
 * Tests the Licence wrapper when it checks a missing or badly keyed licence file and when requests
 * fail, either against a local licence server script or with no server setting. It also covers
 * offline requests and the GeneSysLic key check. Each test gets its own temporary directory,
 * removed in Dispose, and the licence path points inside it. Licence state is read through static
 * flags, so each test checks those flags after its calls.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using CoreNET;
using Xunit;

public class LicenceTests : IDisposable
{
	readonly string m_Dir = Directory.CreateTempSubdirectory("lic").FullName;
	readonly Licence m_Licence = new Licence();

	string LicPath => Path.Combine(m_Dir, "evvozo-terminal.lic");

	public void Dispose()
	{
		m_Licence.Dispose();
		Directory.Delete(m_Dir, true);
	}

	/// <summary>
	/// This is true when any licensed mode flag is set; the tests expect it to be false after every
	/// failed or offline request.
	/// </summary>
	static bool Licensed => Licence.IsLocked || Licence.IsSignedUp || Licence.IsDemoMode || Licence.IsTrialMode || Licence.IsProMode;

	static LicInfo Order()
	{
		LicInfo order = new LicInfo { FirstName = "Ada", LastName = "Lovelace", EMail = "ada@example.invalid", AppId = LicInfo.Applications.GalleNia, InternVer = 100 };
		order.Status = LicInfo.LicStatus.Pro;
		return order;
	}

	// Starts the refusing stand-in on a free loopback port and points the setting at it.
	static Process StartStandIn()
	{
		// Port 0 lets the system pick a free loopback port; the listener is then stopped so the
		// script can bind that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string root = AppContext.BaseDirectory;
		// Walks up from the output directory until it reaches the folder that holds the stubs
		// directory.
		while (!Directory.Exists(Path.Combine(root, "stubs")))
			root = Path.GetDirectoryName(root);
		Process server = Process.Start(new ProcessStartInfo("python3", $"stubs/licence-server/licence_server.py {port}") { WorkingDirectory = root, RedirectStandardOutput = true });
		// Reading the first output line waits until the script has started, before any request is
		// sent.
		server.StandardOutput.ReadLine();    // "listening on ..."
		// The licence client reads the server address from this environment variable, as the
		// no-setting test below relies on.
		Environment.SetEnvironmentVariable("CORENET_LICENCE_SERVER", $"http://127.0.0.1:{port}/");
		return server;
	}

	[Fact]
	public void MissingFile_IsInvalidBeforeRegistration()
	{
		LicInfo info = m_Licence.CheckLicence(LicInfo.Applications.GalleNia, 100, LicPath);

		Assert.True(Licence.IsInvalid && !Licensed);
		Assert.Same(info, m_Licence.CurrentLicence);
		Assert.Equal(LicInfo.LicAction.Idle, info.Action);
		Assert.Equal(0, info.ExpiresIn);
	}

	[Fact]
	public void FileFailingTheKeyCheck_IsInvalid()
	{
		string end = DateTime.Today.AddDays(10).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
		File.WriteAllText(LicPath, $"app=LIC_APP_EVVOZO_TERMINAL\nstatus=LIC_STAT_PRO\nfirstName=Ada\nexpires={end}\nkey=NOT-A-KEY\n");

		LicInfo info = m_Licence.CheckLicence(LicInfo.Applications.GalleNia, 100, LicPath);

		Assert.True(Licence.IsInvalid);
		Assert.False(Licence.IsProMode);
		Assert.Equal(LicInfo.LicStatus.Invalid, info.Status);
		Assert.Equal(LicInfo.Applications.GalleNia, info.AppId);
		Assert.Equal("Ada", info.FirstName);
		// The expires field is ten days after today, so ExpiresIn reads 10 even though the key
		// check fails and the status is Invalid.
		Assert.Equal(10, info.ExpiresIn);
	}

	[Fact]
	public void RequestRefusedByTheStandIn_SetsHttpErrorAndChangesNothing()
	{
		using Process server = StartStandIn();
		try
		{
			m_Licence.CheckLicence(LicInfo.Applications.GalleNia, 100, LicPath);

			LicInfo full = m_Licence.RequestFullLicence(Order(), LicPath);
			LicInfo demo = m_Licence.RequestDemoLicence(LicInfo.Applications.GalleNia, 100, LicPath);

			// Both requests carry the server's 403 reply, while the current licence, the flags and
			// the missing file stay as they were.
			Assert.StartsWith("403", full.HttpError);
			Assert.Equal("Ada", full.FirstName);
			Assert.StartsWith("403", demo.HttpError);
			Assert.True(Licence.IsInvalid && !Licensed);
			Assert.Equal(string.Empty, m_Licence.CurrentLicence.FirstName);
			Assert.False(File.Exists(LicPath));
		}
		finally
		{
			server.Kill();
		}
	}

	[Fact]
	public void RequestWithoutServerSetting_SetsHttpError()
	{
		Environment.SetEnvironmentVariable("CORENET_LICENCE_SERVER", null);

		LicInfo signUp = m_Licence.RequestSignUpLicence(Order(), LicPath);

		// Without the variable the request fails and its error text names the variable.
		Assert.Contains("CORENET_LICENCE_SERVER", signUp.HttpError);
		Assert.False(File.Exists(LicPath));
	}

	[Fact]
	public void OfflineRequest_ReturnsMailAddressOsAndMachineId()
	{
		Environment.SetEnvironmentVariable("CORENET_LICENCE_MAIL", "licence@example.invalid");
		m_Licence.CheckLicence(LicInfo.Applications.GalleNia, 100, LicPath);

		LicInfo offline = m_Licence.RequestOfflineLicence(Order(), LicPath);

		// The offline request returns the mail setting as the first key and fills the other two,
		// without writing a file.
		Assert.Equal("licence@example.invalid", offline.LicKey1);
		Assert.NotEmpty(offline.LicKey2);
		Assert.NotEmpty(offline.LicKey3);
		Assert.Equal("Lovelace", offline.LastName);
		Assert.Equal(LicInfo.LicStatus.Pro, offline.Status);
		Assert.Empty(offline.HttpError);
		Assert.True(Licence.IsInvalid && !Licensed);
		Assert.False(File.Exists(LicPath));
	}

	[Fact]
	public void GeneSysLic_RefusesEveryKey()
	{
		using GeneSysLic check = new GeneSysLic();

		Assert.False(check.VerifyLicenseKey("Ada Lovelace", "ABCD-EFGH-IJKL", "1.0"));
		Assert.False(check.VerifyAdminAccount("admin", "secret"));
	}
}
