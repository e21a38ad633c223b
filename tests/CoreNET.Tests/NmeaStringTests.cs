/*
 * Exercises the NMEA and NovAtel parsers through the native layer and the managed wrappers built
 * on its structs. Most tests parse a sentence with NMEAString_Parse, wrap the native object in the
 * managed class its type selects, and free the native object before reading the wrapper, so every
 * value must already be copied out. The GSV test calls the native cycle functions directly. The
 * NovAtel test builds binary logs with its own header writer and CRC, so that parsed values and
 * checksum rejection can be checked against known bytes.
 */
using System.IO;
using CoreNET;
using NativeBindings;
using Xunit;

namespace CoreNET.Tests
{
    public unsafe class NmeaStringTests
    {
        // the way the server hands a sentence on: parse, wrap by type, drop its own object
        private static NMEAString Wrap(string line)
        {
            CNMEAString* p = valrarixMsgInLayer.NMEAString_Parse(line);
            // The switch picks the wrapper by the native type tag and casts the pointer to the
            // matching struct. Types without a managed subclass, such as VTG, get the base
            // NMEAString.
            NMEAString Result = valrarixMsgInLayer.NMEAString_GetType(p) switch
            {
                CNMEAString.NMEATYPE.NT_GGA => new GGAString((CGGAString*)p),
                CNMEAString.NMEATYPE.NT_GSA => new GSAString((CGSAString*)p),
                CNMEAString.NMEATYPE.NT_GST => new GSTString((CGSTString*)p),
                CNMEAString.NMEATYPE.NT_GSV => new GSVString((CGSVString*)p),
                CNMEAString.NMEATYPE.NT_HDT => new HDTString((CHDTString*)p),
                CNMEAString.NMEATYPE.NT_RMC => new RMCString((CRMCString*)p),
                _ => new NMEAString(p),
            };
            // The native object is freed before returning, so every assertion on Result also
            // checks that the wrapper copied what it needs out of the native struct.
            valrarixMsgInLayer.NMEAString_Delete(p);
            return Result;
        }

        [Fact]
        public void Gga_ReadsFixThroughWrapper()
        {
            // Latitude 4807.038 is degrees and minutes: 48 + 7.038 / 60 = 48.1173. Longitude
            // 01131.000 gives 11 + 31 / 60 = 11.516667.
            var gga = (GGAString)Wrap("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47");
            Assert.True(gga.IsValid);
            Assert.Equal("GP", gga.TalkerId);
            Assert.Equal("GGA", gga.TypeName);
            Assert.Equal(NMEASources.Ascii, gga.NMEASource);
            // The checksum field is read as hex, so *47 becomes 0x47.
            Assert.Equal(0x47, gga.CheckSum);
            Assert.Equal(48.1173, gga.Position.Latitude, 4);
            Assert.Equal(11.516667, gga.Position.Longitude, 5);
            Assert.Equal(545.4, gga.Position.Height, 3);
            Assert.Equal(GPSQualities.GPSFix, gga.GPSQuality);
            Assert.Equal(8, gga.UsedSatCount);
            Assert.Equal(0.9f, gga.HDOP);
            Assert.Equal(46.9f, gga.GeoidHeight);
            // After Dispose the wrapper no longer holds a position object, which is why Position
            // reads null.
            gga.Dispose();
            Assert.Null(gga.Position);
        }

        [Fact]
        public void Gga_SouthAndWestAreNegative()
        {
            // South and west flip the sign. The later fields give the quality, the DGPS age and
            // the station, with the station's leading zero dropped.
            var gga = (GGAString)Wrap("$GNGGA,092750.00,3345.1234,S,07030.5000,W,4,12,0.8,12.5,M,-3.2,M,1.5,0120*7D");
            Assert.Equal(-(33 + 45.1234 / 60), gga.Position.Latitude, 9);
            Assert.Equal(-(70 + 30.5 / 60), gga.Position.Longitude, 9);
            // GetLatitude splits the magnitude: 45.1234 minutes gives 45 whole minutes and 0.1234
            // × 60 = 7.404 seconds, while the returned value keeps the sign.
            double lat = gga.Position.GetLatitude(out ushort deg, out ushort min, out double sec);
            Assert.True(lat < 0);
            Assert.Equal((33, 45), (deg, min));
            Assert.Equal(7.404, sec, 3);
            Assert.True(gga.Position.GetLongitude(out deg, out min, out sec) < 0);
            // 30.5 minutes of longitude split into 30 minutes and 30 seconds. Rounding absorbs
            // floating error in the seconds.
            Assert.Equal((70, 30, 30.0), (deg, min, System.Math.Round(sec, 6)));
            Assert.Equal(GPSQualities.RTKFixed, gga.GPSQuality);
            Assert.Equal(1.5f, gga.DGPSAge);
            Assert.Equal(120, gga.DGPSStation);
        }

        [Fact]
        public void Gsa_ReadsModesAndDops()
        {
            // Empty satellite slots between the PRNs still count as fields, so the three DOP
            // values are read from their fixed places at the end.
            var gsa = (GSAString)Wrap("$GPGSA,A,3,04,05,,09,12,,,24,,,,,2.5,1.3,2.1*39");
            Assert.Equal(GPSSelections.Automatic, gsa.Selection);
            Assert.Equal(GPSFixModes.Mode3D, gsa.FixMode);
            Assert.Equal((2.5f, 1.3f, 2.1f), (gsa.PDOP, gsa.HDOP, gsa.VDOP));
        }

        [Fact]
        public void Gst_CombinesLatLonIntoPosition()
        {
            var gst = (GSTString)Wrap("$GPGST,024603.00,3.2,6.6,4.7,47.3,5.8,5.6,22.0*58");
            Assert.Equal((3.2f, 6.6f, 4.7f, 47.3f), (gst.DeviationRMS, gst.DeviationMajor, gst.DeviationMinor, gst.OrientationMajor));
            Assert.Equal((5.8f, 5.6f, 22.0f), (gst.DeviationLatitude, gst.DeviationLongitude, gst.DeviationAltitude));
            // DeviationPosition is the root sum of squares of the latitude and longitude
            // deviations: sqrt(5.8² + 5.6²) = sqrt(65) ≈ 8.0623.
            Assert.Equal(8.0623, gst.DeviationPosition, 3);
        }

        [Fact]
        public void Gsv_PartsMakeACompleteCycle()
        {
            const string part1 = "$GPGSV,2,1,07,07,79,048,42,02,51,062,43,26,36,256,42,27,27,138,42*71";
            const string part2 = "$GPGSV,2,2,07,09,23,313,42,04,19,159,41,15,12,041,*47";
            var gsv = (GSVString)Wrap(part1);
            // One part reports the 2 messages in the cycle, its own number 1, the 7 satellites in
            // view and the 4 it lists, all with a strength. It is not a complete cycle on its own.
            Assert.Equal((2, 1, 7, 4), (gsv.Messages, gsv.MessageNr, gsv.SatellitesInView, gsv.SatellitesInUse));
            Assert.False(gsv.IsComplete);

            // The cycle collects parts in order. The parsed parts stay owned by the test and are
            // freed separately at the end.
            CGSVString* cycle = valrarixMsgInLayer.GSVString_CreateCycle();
            CGSVString* p1 = (CGSVString*)valrarixMsgInLayer.NMEAString_Parse(part1);
            CGSVString* p2 = (CGSVString*)valrarixMsgInLayer.NMEAString_Parse(part2);
            // Part 2 before part 1 is rejected, part 1 starts the cycle without completing it, and
            // part 2 then completes it, so only the third call answers true.
            Assert.False(valrarixMsgInLayer.GSVString_AddToCycle(cycle, p2));
            Assert.False(valrarixMsgInLayer.GSVString_AddToCycle(cycle, p1));
            Assert.True(valrarixMsgInLayer.GSVString_AddToCycle(cycle, p2));
            var complete = new GSVString(cycle);
            Assert.True(complete.IsComplete);
            // Seven satellites are in view but six are in use. The seventh entry, PRN 15, has an
            // empty strength field, which reads as 0 with inUse false.
            Assert.Equal((7, 6), (complete.SatellitesInView, complete.SatellitesInUse));
            Assert.Equal(7, cycle->satCount);
            Assert.Equal((15, 12, 41, 0, false), (cycle->sats[6].prn, cycle->sats[6].elevation, cycle->sats[6].azimuth, cycle->sats[6].strength, cycle->sats[6].inUse));
            // The GP talker marks the satellites as GPS.
            Assert.Equal((int)SATSystems.Gps, cycle->sats[0].system);
            // a repeated last part is out of sequence and drops the cycle
            Assert.False(valrarixMsgInLayer.GSVString_AddToCycle(cycle, p2));
            Assert.False(valrarixMsgInLayer.GSVString_IsComplete(cycle));
            valrarixMsgInLayer.NMEAString_Delete((CNMEAString*)p1);
            valrarixMsgInLayer.NMEAString_Delete((CNMEAString*)p2);
            // The cycle is freed through the generic delete, like any parsed sentence.
            valrarixMsgInLayer.NMEAString_Delete((CNMEAString*)cycle);
        }

        [Fact]
        public void Hdt_ReadsHeading()
        {
            Assert.Equal(274.07f, ((HDTString)Wrap("$GPHDT,274.07,T*03")).Heading);
        }

        [Fact]
        public void Rmc_ReadsSpeedCourseAndWestVariation()
        {
            // Speed is in knots, and SpeedKmh scales it by 1.852: 22.4 × 1.852 = 41.4848. The W
            // after the variation makes it negative.
            var rmc = (RMCString)Wrap("$GPRMC,123519,A,4807.038,N,01131.000,W,022.4,084.4,230394,003.1,W*78");
            Assert.Equal(22.4f, rmc.Speed);
            Assert.Equal(41.485f, rmc.SpeedKmh, 3);
            Assert.Equal(84.4f, rmc.Course);
            Assert.Equal(-3.1f, rmc.Variation);
        }

        [Fact]
        public void GllZdaPtl_ParseIntoTheirStructs()
        {
            // These types are read straight from their native structs. The GLL longitude 12311.12
            // W gives -(123 + 11.12 / 60) = -123.185333.
            CGLLString* gll = (CGLLString*)valrarixMsgInLayer.NMEAString_Parse("$GPGLL,4916.45,N,12311.12,W,225444,A*31");
            Assert.Equal(CNMEAString.NMEATYPE.NT_GLL, gll->nmea.type);
            Assert.Equal(-123.185333, gll->position.coord.y, 6);
            Assert.True(gll->active);
            CZDAString* zda = (CZDAString*)valrarixMsgInLayer.NMEAString_Parse("$GPZDA,201530.00,04,07,2002,00,00*60");
            Assert.Equal((20, 15, 4, 7, 2002), (zda->time.hour, zda->time.minute, zda->time.day, zda->time.month, zda->time.year));
            // The proprietary $PTNL sentence gets talker P, takes its subtype from the first
            // field, and is still valid.
            CPTLString* ptl = (CPTLString*)valrarixMsgInLayer.NMEAString_Parse("$PTNL,GGK,172814.00,071296,3723.46587704,N,12202.26957864,W,3,06,1.7,EHT-6.777,M*4B");
            Assert.Equal(CNMEAString.NMEATYPE.NT_PTL, ptl->nmea.type);
            Assert.Equal(("P", "GGK"), (new string(ptl->nmea.talkerId), new string(ptl->subType)));
            Assert.True(ptl->nmea.valid);
        }

        [Fact]
        public void CalculateCRC_XorsFromAfterDollarToStar()
        {
            // The XOR covers the characters after $ and stops at *, so an appended checksum field
            // does not change the result, even a wrong one. A lone $ gives 0.
            Assert.Equal(0x03, NMEAString.CalculateCRC("$GPHDT,274.07,T"));
            Assert.Equal(0x03, NMEAString.CalculateCRC("$GPHDT,274.07,T*FF"));
            Assert.Equal(0, NMEAString.CalculateCRC("$"));
        }

        [Fact]
        public void WrongChecksum_IsInvalidWithDefaults()
        {
            // This is the GSA sentence from above with checksum 38 instead of 39. The sentence is
            // invalid and none of its fields are filled.
            var gsa = (GSAString)Wrap("$GPGSA,A,3,04,05,,09,12,,,24,,,,,2.5,1.3,2.1*38");
            Assert.False(gsa.IsValid);
            Assert.Equal((GPSSelections.Invalid, GPSFixModes.Invalid, 0f), (gsa.Selection, gsa.FixMode, gsa.PDOP));
            var gga = (GGAString)Wrap("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*48");
            Assert.False(gga.IsValid);
            Assert.Equal((0.0, GPSQualities.NoFix), (gga.Position.Latitude, gga.GPSQuality));
        }

        [Fact]
        public void MissingFields_AreInvalidWithDefaults()
        {
            // The sentence is cut after HDOP, so it is invalid, and even the fields that came
            // before the cut stay at their defaults.
            var gga = (GGAString)Wrap("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9*7C");
            Assert.False(gga.IsValid);
            Assert.Equal((0.0, 0, 0f), (gga.Position.Latitude, (int)gga.UsedSatCount, gga.HDOP));
            var gsa = (GSAString)Wrap("$GPGSA,A,3,04,05*31");
            Assert.False(gsa.IsValid);
            Assert.Equal(GPSSelections.Invalid, gsa.Selection);
        }

        [Fact]
        public void NonSentences_GiveNull_OtherTypesAGenericString()
        {
            // A line with no leading $, or with a too-short address field, gives a null pointer
            // rather than an invalid object.
            Assert.True(null == valrarixMsgInLayer.NMEAString_Parse("GPGGA,123519"));
            Assert.True(null == valrarixMsgInLayer.NMEAString_Parse("$G,1"));
            // VTG falls back to the base wrapper, and a sentence without a checksum field still
            // counts as valid.
            NMEAString vtg = Wrap("$GPVTG,054.7,T,034.4,M,005.5,N,010.2,K");
            Assert.Equal(("VTG", true), (vtg.TypeName, vtg.IsValid));
        }

        // NovAtel's published CRC routine (CRC32Value per byte), written apart from the library's
        private static uint Crc32(byte[] data, int length)
        {
            // Reflected CRC-32 with polynomial 0xEDB88320, a zero start value and no final
            // inversion. The first assertion of the NovAtel test pins it against the nine-digit
            // check string.
            uint crc = 0;
            for (int i = 0; i < length; i++)
            {
                uint v = (crc ^ data[i]) & 0xFF;
                for (int j = 8; j > 0; j--)
                    v = (v & 1) != 0 ? (v >> 1) ^ 0xEDB88320u : v >> 1;
                crc = ((crc >> 8) & 0x00FFFFFFu) ^ v;
            }
            return crc;
        }

        private static byte[] Frame(ushort id, uint rxStatus, byte[] body)
        {
            // Writes the header fields in order, then the body, then the CRC. The writes before
            // the body add up to 28 bytes, which matches the 28 stored in the fourth byte.
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(new byte[] { 0xAA, 0x44, 0x12, 28 });
            // Only the message id, the body length and the receiver status vary between frames;
            // the other header values are fixed.
            w.Write(id); w.Write((byte)0); w.Write((byte)0x20); w.Write((ushort)body.Length);
            w.Write((ushort)0); w.Write((byte)0); w.Write((byte)180); w.Write((ushort)2200); w.Write(1000u);
            w.Write(rxStatus); w.Write((ushort)0); w.Write((ushort)16809);
            w.Write(body);
            // The CRC covers the header and body, computed from what the stream holds so far.
            w.Write(Crc32(ms.ToArray(), (int)ms.Length));
            return ms.ToArray();
        }

        private static NOVString ParseNov(byte[] frame)
        {
            fixed (byte* f = frame)
            {
                // The frame is pinned for the native call. A null result, as from a bad CRC,
                // returns null before any wrapper is made.
                CNOVString* p = valrarixMsgInLayer.NOVString_Parse(f, frame.Length);
                if (null == p) return null;
                var Result = new NOVString(p);
                valrarixMsgInLayer.NMEAString_Delete((CNMEAString*)p);
                return Result;
            }
        }

        [Fact]
        public void NovAtel_InsPvaAndInsStdDevFromBinaryLogs()
        {
            Assert.Equal(0x2DFD2D88u, Crc32("123456789"u8.ToArray(), 9));
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            w.Write(2200u); w.Write(1000.0);
            // The nine doubles are latitude, longitude, height, north, east and up velocity, roll,
            // pitch and azimuth, in the order the assertions read them.
            foreach (double d in new[] { 51.5, -114.25, 1050.5, 3.0, 4.0, 12.0, 1.5, -2.5, 270.25 }) w.Write(d);
            w.Write(3u);
            byte[] inspva = Frame(507, 0x00100009u, body.ToArray());

            NOVString nov = ParseNov(inspva);
            Assert.Equal(NOVType.InsPosVelo, nov.NovAtelType);
            Assert.Equal((51.5, -114.25, 1050.5), (nov.Position.Latitude, nov.Position.Longitude, nov.Position.Height));
            Assert.Equal((3.0, 4.0, 12.0), (nov.VeloNorth, nov.VeloEast, nov.VeloUp));
            // Speed is the 3-D norm, sqrt(3² + 4² + 12²) = 13. SpeedXY is the horizontal norm,
            // sqrt(3² + 4²) = 5.
            Assert.Equal((13.0, 5.0), (nov.Speed, nov.SpeedXY));
            Assert.Equal((1.5, -2.5, 270.25), (nov.Roll, nov.Pitch, nov.Azimuth));
            Assert.Equal(0x00100009u, nov.ReceiverStatus);
            // Status 0x00100009 has bits 0, 3 and 20 set, and exactly three of the error flags
            // read true.
            Assert.Equal((true, true, true, false, false), (nov.ErrorStatus, nov.ErrorAntennaPower, nov.ErrorPositionFIX, nov.ErrorTemperature, nov.ErrorJammerDetected));

            // Offset 40 is the first byte of the latitude (28-byte header, a 4-byte field, an
            // 8-byte double). After the flip the stored CRC no longer matches, so parsing fails.
            inspva[40] ^= 1;
            Assert.Null(ParseNov(inspva));

            // SetLength(0) also moves the position back to 0, so the same writer builds the second
            // body.
            body.SetLength(0);
            // Nine floats from 0.5 to 4.5 plus 16 status bytes make the 52-byte body. Latitude is
            // the first float, altitude the third and azimuth the ninth.
            for (int i = 1; i <= 9; i++) w.Write(i * 0.5f);
            w.Write(0x41u); w.Write((ushort)7); w.Write((ushort)0); w.Write(0u); w.Write(0u);
            nov = ParseNov(Frame(2051, 0, body.ToArray()));
            Assert.Equal(NOVType.InsStdDev, nov.NovAtelType);
            Assert.Equal((0.5f, 1.5f, 4.5f), (nov.DevLatitude, nov.DevAltitude, nov.DevAzimuth));
            Assert.Equal((0x41u, (ushort)7), (nov.ExtState, nov.PosUpdTime));
            // Receiver status 0 leaves the error flag off.
            Assert.False(nov.ErrorStatus);
        }
    }
}
