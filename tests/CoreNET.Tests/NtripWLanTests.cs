/*
 * Checks the caster list loader against XML files written to temporary paths, and the WLAN scan
 * against a native stub library loaded in place of wlanapi. The caster tests cover sorting, the
 * default file beside the program, and the empty list given for missing or broken input. The WLAN
 * tests feed the stub a network file named through a native environment variable.
 */
using System.Runtime.InteropServices;
using CoreNET;
using Xunit;

namespace CoreNET.Tests;

public class NtripTests
{
    internal static string TempFile(string text)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, text);
        return path;
    }

    const string Casters = """
        <NtripCasters>
          <NtripCaster Name="Zeta" IpAddress="10.0.0.3" IpPort="2101" Country="DEU" />
          <NtripCaster Name="Alpha" IpAddress="caster.example" IpPort="40000" Country="FRA" Info="free" SendNmea="true" />
          <NtripCaster Name="Beta" IpAddress="10.0.0.2" IpPort="2102" Country="DEU" />
        </NtripCasters>
        """;

    [Fact]
    public void LoadCasters_ReadsTheFileSortedByCountryThenName()
    {
        using var table = new NtripTable();
        List<NtripCaster> casters = table.LoadCasters(TempFile(Casters));

        // The list is sorted by country, then name: both DEU entries, Beta before Zeta, come
        // before FRA's Alpha.
        Assert.Equal(new[] { "Beta", "Zeta", "Alpha" }, casters.Select(c => c.Name));
        NtripCaster alpha = casters[2];
        Assert.Equal(("caster.example", (ushort)40000, "FRA", "free", true),
            (alpha.IpAddress, (ushort)alpha.IpPort, alpha.Country, alpha.Info, alpha.SendNmea));
        // SendNmea is false when the attribute is absent.
        Assert.False(casters[0].SendNmea);
    }

    [Fact]
    public void LoadCasters_WithoutFile_ReadsNtripCastersXmlBesideTheProgram()
    {
        // The no-argument overload reads this file from the program's base directory. It is
        // deleted afterwards so other tests don't pick it up.
        string path = Path.Combine(AppContext.BaseDirectory, "NtripCasters.xml");
        File.WriteAllText(path, Casters);
        try
        {
            using var table = new NtripTable();
            Assert.Equal(3, table.LoadCasters().Count);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Theory]
    [InlineData(null)]
    [InlineData("<NtripCasters><NtripCaster Name=")]
    [InlineData("""<NtripCasters><NtripCaster Name="A" IpAddress="h" IpPort="2101" /></NtripCasters>""")]
    [InlineData("""<NtripCasters><NtripCaster Name="A" IpAddress="h" IpPort="70000" Country="DEU" /></NtripCasters>""")]
    public void LoadCasters_MissingOrBrokenFile_GivesEmptyList(string text)
    {
        // The cases are a path in a directory that does not exist, truncated XML, an entry without
        // Country, and port 70000, above the ushort range. Each gives an empty list rather than an
        // exception.
        string path = text == null ? Path.Combine(Path.GetTempPath(), "no-such-dir", "casters.xml") : TempFile(text);
        using var table = new NtripTable();
        Assert.Empty(table.LoadCasters(path));
    }
}

public class WLanTests
{
    // The scan runs against stubs/wlanapi (built by `make -C stubs/wlanapi`), which reports the
    // networks listed in the file that WLANAPI_STUB_NETWORKS names.
    static WLanTests()
    {
        // Walks up from the output directory until the stub's Makefile appears, so the stub is
        // found wherever the tests run from.
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs/wlanapi/Makefile")))
            dir = dir.Parent;
        string stub = Path.Combine(dir.FullName, "stubs/wlanapi/libwlanapi.so");
        // Only the wlanapi name is redirected to the stub. Returning IntPtr.Zero lets every other
        // import resolve the default way.
        NativeLibrary.SetDllImportResolver(typeof(WLanManager).Assembly,
            (name, asm, path) => name == "wlanapi" ? NativeLibrary.Load(stub) : IntPtr.Zero);
    }

    // Environment.SetEnvironmentVariable does not reach the native environment on Linux.
    [DllImport("libc")]
    static extern int setenv(string name, string value, int overwrite);

    [Fact]
    public void ScanNetworks_FillsNetworksFromTheWlanApi()
    {
        // Each line holds an SSID, two numeric codes and a signal quality. The stub turns the
        // codes into the auth and cipher names asserted below.
        setenv("WLANAPI_STUB_NETWORKS", NtripTests.TempFile("Home Net;7;4;82\nCafé;1;0;35\n"), 1);
        using var wlan = new WLanManager();

        Assert.True(wlan.ScanNetworks());
        Assert.Collection(wlan.Networks,
            n => Assert.Equal(("Home Net", "WPA2-Personal", "CCMP", 82u), (n.SSID, n.AuthAlgorithm, n.CipherAlgorithm, n.SignalQuality)),
            n => Assert.Equal(("Café", "Open", "None", 35u), (n.SSID, n.AuthAlgorithm, n.CipherAlgorithm, n.SignalQuality)));
    }

    [Fact]
    public void ScanNetworks_FailedScan_AnswersFalseAndLeavesNetworksEmpty()
    {
        string path = NtripTests.TempFile("Home Net;7;4;82\n");
        setenv("WLANAPI_STUB_NETWORKS", path, 1);
        using var wlan = new WLanManager();
        Assert.True(wlan.ScanNetworks());

        // A line without the semicolon fields makes the next scan fail, and the networks from the
        // earlier scan are not kept.
        File.WriteAllText(path, "Home Net;7;4;82\nno fields\n");
        Assert.False(wlan.ScanNetworks());
        Assert.Empty(wlan.Networks);
    }
}
