/*
 * Checks that NMEAHelper shows a south-west position with hemisphere letters and altitude in
 * metres, and gives INV_STRING for a position of all zeros.
 */
using CoreNET;
using GalleNia;
using Xunit;

namespace GalleNia.Tests
{
    // J11: the GNSS status panel shows a position in every hemisphere.
    public class NmeaHelperTests
    {
        [Fact]
        public void SouthAndWestPositionsAreShownWithTheirLetters()
        {
            // -33.5 must show as 33° 30' S and -70.25 as 70° 15' W. 512.345 is rounded to 512.35.
            var pos = new CoordGeo(-33.5, -70.25, 512.345);
            Assert.Equal("33° 30' 00.00\" S", NMEAHelper.GetLatitude(pos));
            Assert.Equal("70° 15' 00.00\" W", NMEAHelper.GetLongitude(pos));
            Assert.Equal("512.35 m", NMEAHelper.GetAltitude(pos));

            var none = new CoordGeo(0, 0, 0);
            Assert.Equal(NMEAHelper.INV_STRING, NMEAHelper.GetLatitude(none));
            Assert.Equal(NMEAHelper.INV_STRING, NMEAHelper.GetAltitude(none));
        }
    }
}
