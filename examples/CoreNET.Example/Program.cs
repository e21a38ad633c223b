// Runs CoreNET the way a GalleNia terminal does (TerminalViewModel.cs:229-304, 390-415): an IpcNMEAServer on the
// given port, an IpcNMEAClient connected to it on localhost, the same events and notifications, then one reader.
// Every event is printed on one line.
using CoreNET;

// Arguments split into "--name value" options and plain words; --replay takes no value, and a
// trailing --name with nothing after it counts as a word.
var opts = new Dictionary<string, string>();
var words = new List<string>();
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--replay")
        opts["replay"] = "1";
    else if (args[i].StartsWith("--") && i + 1 < args.Length)
        opts[args[i].Substring(2)] = args[++i];
    else
        words.Add(args[i]);
}
// A mode word and its target are required; exit code 2 marks a usage error.
if (words.Count < 2)
{
    Console.WriteLine("usage: file <path> | tcp <host> <port> | serial <device>  [--port 3126] [--seconds 10] [--replay]");
    Console.WriteLine("       [--speed <bytes/s>] [--baud 9600] [--novatel on] [--cmd <text> [--expect <reply>]] [--log <file>]");
    return 2;
}
string Opt(string name, string def) => opts.TryGetValue(name, out var v) ? v : def;
ushort ipcPort = ushort.Parse(Opt("port", "3126"));

// The server is started on the port before the client connects to it on localhost, and using var
// disposes both when the program ends.
using var server = new IpcNMEAServer();
server.StartServer(ipcPort);
using var client = new IpcNMEAClient();
client.StartClient("localhost", ipcPort);

// This is set when the client reports a closed source, which ends the wait below early.
var ended = new ManualResetEventSlim();
client.OnNMEAStatusOpened += src => Console.WriteLine($"opened   {src}");
client.OnNMEAStatusClosed += src => { Console.WriteLine($"closed   {src}"); ended.Set(); };
client.OnNMEADataMissing += sec => Console.WriteLine($"missing  data for {sec} s");
client.OnNMEAStringMissing += (type, sec) => Console.WriteLine($"missing  {type} for {sec} s");
client.OnNMEAStatusBaudrates += (read, send) => Console.WriteLine($"baud     read {read} send {send}");
client.OnRawLineReceived += (src, line, bin) => Console.WriteLine($"raw      {src}{(bin ? " binary" : "")}: {line}");
client.OnGGAReceivedEvent += gga => Console.WriteLine($"GGA      {gga.Position?.Latitude:F7} {gga.Position?.Longitude:F7} {gga.Position?.Height:F2} {gga.GPSQuality} sats {gga.UsedSatCount} hdop {gga.HDOP}");
client.OnGSTReceivedEvent += gst => Console.WriteLine($"GST      rms {gst.DeviationRMS} lat {gst.DeviationLatitude} lon {gst.DeviationLongitude} alt {gst.DeviationAltitude}");
client.OnGSAReceivedEvent += gsa => Console.WriteLine($"GSA      {gsa.FixMode} pdop {gsa.PDOP} hdop {gsa.HDOP} vdop {gsa.VDOP}");
client.OnHDTReceivedEvent += hdt => Console.WriteLine($"HDT      {hdt.Heading}");
client.OnRMCReceivedEvent += rmc => Console.WriteLine($"RMC      speed {rmc.Speed} course {rmc.Course}");
client.OnNOVReceivedEvent += nov => Console.WriteLine($"NOV      {nov.NovAtelType} {nov.Position?.Latitude:F7} {nov.Position?.Longitude:F7} status 0x{nov.ReceiverStatus:X8}");
client.OnDevCommandSent += (cmd, err) => Console.WriteLine($"cmd sent {cmd.CmdDebugText} error 0x{err:X}");
client.OnDevCommandGotAck += cmd => Console.WriteLine($"cmd ACK  {cmd.CmdDebugText}");
client.OnDevCommandGotNak += cmd => Console.WriteLine($"cmd NAK  {cmd.CmdDebugText}");

client.SetNotificiations(EIpcGroups.All, uint.MaxValue);
server.FormatRawData(true);
client.SetNotificiations(EIpcGroups.NMEA, 128u);
client.SetNotificiations(EIpcGroups.NMEA2, uint.MaxValue);
client.SetNotificiations(EIpcGroups.BIN, uint.MaxValue);
// NovAtel binary parsing stays on unless --novatel is given something other than "on".
server.ParseNovAtelBinary(Opt("novatel", "on") == "on");
if (opts.ContainsKey("log"))
    server.SaveNmeaRawData(opts["log"], false);

bool started;
switch (words[0])
{
case "file":
    // In file mode, --replay sets the replay flag and --speed (default 2000, bytes/s in the usage
    // text) sets the read rate.
    started = server.StartFileReader(words[1], opts.ContainsKey("replay"), uint.Parse(Opt("speed", "2000")));
    break;
case "tcp":
    // TCP mode takes the host and the port from the second and third words.
    var tcp = new TcpIpMode { HostName = words[1], PortNr = ushort.Parse(words[2]), ConnectTimeout = 1000 };
    started = server.StartTcpIpReader(tcp, true);
    break;
// Any other mode word is treated as serial, with --baud defaulting to 9600.
default:
    var serial = new SerialMode { PortName = words[1], BaudRate = uint.Parse(Opt("baud", "9600")) };
    started = server.StartPortReader(serial);
    break;
}
Console.WriteLine($"reader   {words[0]} started: {started}");

if (opts.ContainsKey("cmd"))
{
    // Half a second after the reader starts, the --cmd text is sent, with --expect as the expected
    // reply when it is given.
    Thread.Sleep(500);
    server.SendCommand(opts.ContainsKey("expect") ? new DeviceCommand(opts["cmd"], opts["expect"]) : new DeviceCommand(opts["cmd"]));
}
// Returns when a source closes or after --seconds (default 10) seconds, whichever comes first.
ended.Wait(TimeSpan.FromSeconds(int.Parse(Opt("seconds", "10"))));

// An empty path is passed to the raw-data log before the client, and then the server, are stopped.
server.SaveNmeaRawData("", false);
client.StopClient();
server.StopServer();
return 0;
