/*
 * Checks the serial and TCP/IP mode wrappers, device commands and the trace log through both the
 * managed API and the native functions. The mode tests round-trip settings through Serialize and
 * Deserialize and check the defaults after null or unreadable text. The command tests check
 * identifiers, texts and ownership of copied native commands, and the trace-log test checks level
 * filtering and stopping. The class joins the TraceLog collection because the log is one per
 * process.
 */
using System.IO.Ports;
using System.Text.RegularExpressions;
using NativeBindings;
using Xunit;

namespace CoreNET.Tests;

// The trace log is one per process: no server test may log while its test runs.
[Collection("TraceLog")]
public unsafe class DeviceModeTests
{
    [Fact]
    public void SerialMode_SurvivesSerializeDeserialize()
    {
        var mode = new SerialMode { PortName = "/dev/ttyUSB0", BaudRate = 115200, DataBits = 7, StopBits = StopBits.Two, Parity = Parity.Even, FlowControl = FlowCtrl.Hardware };

        var copy = new SerialMode();
        copy.Deserialize(mode.Serialize());

        Assert.Equal(("/dev/ttyUSB0", 115200u, (byte)7, StopBits.Two, Parity.Even, FlowCtrl.Hardware),
            (copy.PortName, copy.BaudRate, copy.DataBits, copy.StopBits, copy.Parity, copy.FlowControl));
        Assert.True(copy.IsValid);
        // ModeInfo lists baud rate, data bits, parity letter and stop bits, so Even parity shows
        // as E.
        Assert.Equal("115200,7,E,2", copy.ModeInfo);
    }

    [Fact]
    public void TcpIpMode_SurvivesSerializeDeserialize()
    {
        var mode = new TcpIpMode { HostName = "gnss.local", IpAddress = "192.168.1.20", PortNr = 2101, ConnectTimeout = 1500 };

        var copy = new TcpIpMode();
        copy.Deserialize(mode.Serialize());

        Assert.Equal(("gnss.local", "192.168.1.20", (ushort)2101, 1500u), (copy.HostName, copy.IpAddress, copy.PortNr, copy.ConnectTimeout));
        Assert.True(NativeModule.TcpIpModeIsValid(copy.GetNativePtr()));
    }

    [Fact]
    public void DeviceCommand_CreatedWithTextsAndNextAppId()
    {
        var first = new DeviceCommand("$PCMD,1\r\n", "$ACK");
        var second = new DeviceCommand("$PCMD,2\r\n");

        Assert.True(first.IsValid && second.IsValid);
        Assert.True(first.CmdIdent >= DeviceCommand.APP_CMDID_FIRST);
        // Each new command takes the next application identifier, so a later command gets a larger
        // one.
        Assert.True(second.CmdIdent > first.CmdIdent);
        Assert.Equal("$ACK", new string(first.GetNativePtr()->expectBegin));
        // With no expected reply, expectBegin stays null.
        Assert.True(null == second.GetNativePtr()->expectBegin);
        // Because the expected string is verbatim, CmdDebugText must show \r\n as escaped text
        // after "#" and the identifier.
        Assert.Equal("#" + first.CmdIdent + @" $PCMD,1\r\n", first.CmdDebugText);
        Assert.Equal(DeviceCommand.DefaultReceiveTimeout, first.ReceiveTimeout);
    }

    [Fact]
    public void TraceLog_WritesFiltersByLevelAndStops()
    {
        string path = Path.Combine(Path.GetTempPath(), "corenet-trace-" + Guid.NewGuid() + ".log");
        // The file starts out with "old" so the test can show that clearExisting true empties it.
        File.WriteAllText(path, "old\n");

        TraceLog.ActivateLog(path, true, LogLevel.Debug);
        TraceLog.LogMessage("verbose line", LogLevel.Verbose);
        TraceLog.LogDebug("debug line");
        TraceLog.LogException(new InvalidOperationException("boom"));
        TraceLog.SetLogLevel(LogLevel.Error);
        TraceLog.LogDebug("filtered debug");
        TraceLog.StopLogging();
        TraceLog.LogMessage("after stop", LogLevel.Error);

        // Only lines starting with a timestamp count. The Verbose message, the debug message sent
        // after raising the level to Error, and the message sent after StopLogging must all be
        // missing.
        string[] lines = File.ReadAllLines(path).Where(l => Regex.IsMatch(l, @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} \[")).ToArray();
        Assert.Equal(3, lines.Length);
        Assert.EndsWith("[Debug] debug line", lines[1]);
        Assert.Contains("[Error] System.InvalidOperationException: boom", lines[2]);
        Assert.DoesNotContain("old", File.ReadAllText(path));
        File.Delete(path);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("junk")]
    [InlineData("x,8,0,0,0,COM1")]
    public void Deserialize_NullOrBadTextLeavesClearedModes(string text)
    {
        var serial = new SerialMode { PortName = "COM3", BaudRate = 57600 };
        var tcp = new TcpIpMode { HostName = "host", PortNr = 80 };

        serial.Deserialize(text);
        tcp.Deserialize(text);

        // The serial mode expects the defaults (empty port, 9600 baud, 8 data bits) and reports
        // invalid; the TCP mode falls back to port 0 and timeout 0.
        Assert.Equal(("", 9600u, (byte)8, false), (serial.PortName, serial.BaudRate, serial.DataBits, serial.IsValid));
        Assert.Equal(((ushort)0, 0u, false), (tcp.PortNr, tcp.ConnectTimeout, NativeModule.TcpIpModeIsValid(tcp.GetNativePtr())));
    }

    [Fact]
    public void Modes_WithoutPortOrAddressAreInvalid()
    {
        var serial = new SerialMode { PortName = "" };
        var noPort = new TcpIpMode { HostName = "host" };
        var noHost = new TcpIpMode { PortNr = 2101 };

        Assert.False(serial.IsValid);
        Assert.False(NativeModule.TcpIpModeIsValid(noPort.GetNativePtr()));
        Assert.Equal("", noPort.HostName);
        Assert.False(NativeModule.TcpIpModeIsValid(noHost.GetNativePtr()));
    }

    [Fact]
    public void DeviceCommand_WithoutTextIsNotCreated()
    {
        var empty = new DeviceCommand("");
        var none = new DeviceCommand((string)null);

        Assert.False(empty.IsValid || none.IsValid);
        Assert.False(empty.Create(""));
        // The native create called with all-null arguments returns CMD_ERR_NO_TEXT, and a failed
        // create takes no identifier, so CmdIdent stays 0.
        Assert.Equal(valrarixDeviceCommand.CMD_ERR_NO_TEXT, valrarixDeviceCommand.DeviceCommand_Create(empty.GetNativePtr(), null, null, null, null));
        Assert.Equal(0u, empty.CmdIdent);
    }

    [Fact]
    public void DeviceCommand_FromPointerOwnsACopy()
    {
        var source = new DeviceCommand("$PCMD\r\n", "$ACK");
        var copy = new DeviceCommand(source.GetNativePtr());

        // The pointer constructor keeps its own copy, so disposing the copy clears its pointer and
        // leaves the source valid.
        Assert.True(copy.GetNativePtr() != source.GetNativePtr());
        copy.Dispose();
        Assert.True(null == copy.GetNativePtr());
        Assert.False(copy.IsValid);
        Assert.True(source.IsValid);
    }

    [Fact]
    public void Dispose_FreesTheNativeModeOnce()
    {
        var serial = new SerialMode();
        var tcp = new TcpIpMode();

        serial.Dispose();
        tcp.Dispose();
        // A second Dispose must do nothing, since the native pointer is already null.
        serial.Dispose();

        Assert.True(null == serial.GetNativePtr() && null == tcp.GetNativePtr());
    }
}
