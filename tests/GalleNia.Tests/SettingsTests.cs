/*
 * Checks AppSettings defaults and that its setters and getters keep or normalise values. A small
 * SettingsBase subclass checks that GetDoubleValue falls back to its default for empty or
 * unparsable text.
 */
using GalleNia;
using Xunit;

namespace GalleNia.Tests
{
    // J3: the settings values are written into the settings XML and read back with their rules.
    public class SettingsTests
    {
        [Fact]
        public void ValuesRoundTripThroughTheSettingsXml()
        {
            var settings = new AppSettings();
            Assert.Equal(AppSettings.CmdCrLf.CrAndLf, settings.SendCmdCrLf);   // default
            Assert.True(settings.MainWindowFull);                              // default

            settings.SendCmdCrLf = AppSettings.CmdCrLf.LfOnly;
            // A lower-case 'v' must come back as 'V'.
            settings.MainSplitter = 'v';
            settings.LogFile = "/tmp/raw.nmea";
            // The arguments are slot 1, file name, speed and replay flag. GetTerminalModeFile
            // returns the name and gives speed and replay through out parameters.
            settings.SetTerminalModeFile(1, "sim.nmea", 250, true);

            Assert.Equal(AppSettings.CmdCrLf.LfOnly, settings.SendCmdCrLf);
            Assert.Equal('V', settings.MainSplitter);
            Assert.Equal("/tmp/raw.nmea", settings.LogFile);
            Assert.Equal("sim.nmea", settings.GetTerminalModeFile(1, out int speed, out bool replay));
            // The stored speed of 250 must come back as 10.
            Assert.Equal(10, speed);                                           // 250 is out of range
            Assert.True(replay);
        }

        /// <summary>
        /// Writes the text at SETTINGS/SPEED with SetStringValue, then reads it back with
        /// GetDoubleValue using 2.5 as the default.
        /// </summary>
        class DoubleSettings : SettingsBase
        {
            public double Read(string text)
            {
                SetStringValue("SETTINGS/SPEED", text);
                return GetDoubleValue("SETTINGS/SPEED", 2.5);
            }
        }

        [Fact]
        public void DoubleValueFallsBackToTheDefaultOnEmptyOrMalformedText()
        {
            var settings = new DoubleSettings();
            // "1.25" parses as 1.25. Both the empty string and "fast" must give the 2.5 default.
            Assert.Equal(1.25, settings.Read("1.25"));
            Assert.Equal(2.5, settings.Read(""));
            Assert.Equal(2.5, settings.Read("fast"));
        }
    }
}
