/*
 * Turns parsed NMEA sentence objects (GGA, GSA, GST, HDT, RMC) and geographic coordinates into
 * display strings for the UI. Each static getter reads one object, formats its value with the
 * invariant culture from NumFormat, and falls back to one of three marker strings. INV_STRING
 * marks a null sentence or an unusable value, IS_OFFLINE marks a null coordinate, and OVL_STRING
 * marks an accuracy of 100 or more. The getters share no state apart from these markers, so
 * callers can use them in any order.
 */
using CoreNET;

namespace GalleNia
{
    internal class NMEAHelper
    {
        /// <summary>
        /// These static fields are read from the resources once, at type initialisation, so a later
        /// change of resource culture does not update them.
        /// </summary>
        public static string INV_STRING = GalleNia.Properties.Resources.RAW_INVALID;
        public static string OVL_STRING = GalleNia.Properties.Resources.RAW_OVERFLOW;
        public static string IS_OFFLINE = GalleNia.Properties.Resources.RAW_OFFLINE;

        #region Public functions
        /// <summary>
        /// Returns the label for the fix type. The no-fix text comes from the application model
        /// rather than the resources.
        /// </summary>
        static public string GetGPSQuality(GGAString gga)
        {
            // The SBAS flag is worked out before the switch because the DGPSFix case needs it
            // to pick between two labels.
            if (null != gga)
            {
                bool sbas = false;
                if (GPSQualities.DGPSFix == gga.GPSQuality)
                {
                    // DGPSFix fixes whose station ID lies in 120..151 inclusive are labelled
                    // SBAS. Any other ID is labelled DGPS.
                    if (gga.DGPSStation >= 120 && gga.DGPSStation <= 151)
                    {
                        sbas = true;
                    }
                }

                switch (gga.GPSQuality)
                {
                    case GPSQualities.NoFix:
                        return MainApp.AppModel.LOC_GNSS_NO_FIX;
                    case GPSQualities.GPSFix:
                        return GalleNia.Properties.Resources.QA_GPS_FIX;
                    case GPSQualities.DGPSFix:
                        if (!sbas)
                        {
                            return GalleNia.Properties.Resources.QA_DGPS_FIX;
                        }
                        else
                        {
                            return GalleNia.Properties.Resources.QA_SBAS;
                        }
                    case GPSQualities.RTKFixed:
                        return GalleNia.Properties.Resources.QA_RTK_FIXED;
                    case GPSQualities.RTKFloat:
                        return GalleNia.Properties.Resources.QA_RTK_FLOAT;
                    // WAAS shares its display text with SBAS fixes.
                    case GPSQualities.WAAS:
                        return GalleNia.Properties.Resources.QA_SBAS;
                    default:
                        // A quality value that is not listed above is shown by its enum name.
                        return gga.GPSQuality.ToString();
                }
            }
            else
            {
                return INV_STRING;
            }
        }

        /// <summary>
        /// The used-satellite count is shown as a plain integer.
        /// </summary>
        static public string GetUsedSatCount(GGAString gga)
        {
            if (null != gga)
            {
                return gga.UsedSatCount.ToString();
            }
            else
            {
                return INV_STRING;
            }
        }

        /// <summary>
        /// The out parameters receive degrees, minutes and seconds, while the signed return value
        /// is used only for the validity test and the hemisphere. A value of exactly zero yields
        /// the invalid marker, and a null coordinate yields the offline marker. Example: g=47, m=3,
        /// s=5.678 with a negative l gives 47° 03' 05.68" S.
        /// </summary>
        static public string GetLatitude(CoordGeo lat)
        {
            if (null != lat)
            {
                ushort g;
                ushort m;
                double s;
                double l = lat.GetLatitude(out g, out m, out s);
                if (l != 0)
                {
                    return string.Format(NumFormat.NumFmtProvider, "{0:00}° {1:00}' {2:00.00}\" {3}", g, m, s, l < 0 ? 'S' : 'N');
                }
                else
                {
                    return INV_STRING;
                }
            }
            else
            {
                return IS_OFFLINE;
            }
        }

        /// <summary>
        /// Works like GetLatitude but uses W for a negative value and E otherwise. A longitude of
        /// exactly zero also returns the invalid marker.
        /// </summary>
        static public string GetLongitude(CoordGeo lng)
        {
            if (null != lng)
            {
                ushort g;
                ushort m;
                double s;
                double l = lng.GetLongitude(out g, out m, out s);
                if (l != 0)
                {
                    return string.Format(NumFormat.NumFmtProvider, "{0:00}° {1:00}' {2:00.00}\" {3}", g, m, s, l < 0 ? 'W' : 'E');
                }
                else
                {
                    return INV_STRING;
                }
            }
            else
            {
                return IS_OFFLINE;
            }
        }

        /// <summary>
        /// Validity is judged by a nonzero latitude, not by the height, so a fix with a zero
        /// latitude shows the invalid marker even when it has a height. Height is shown in metres
        /// with two decimals.
        /// </summary>
        static public string GetAltitude(CoordGeo alt)
        {
            if (null != alt)
            {
                if (alt.Latitude != 0f)
                {
                    return string.Format(NumFormat.NumFmtProvider, "{0:0.00} m", alt.Height);
                }
                else
                {
                    return INV_STRING;
                }
            }
            else
            {
                return IS_OFFLINE;
            }
        }

        /// <summary>
        /// The DGPS age is rounded to a whole number by the "0" format.
        /// </summary>
        static public string GetDGPSAge(GGAString gga)
        {
            if (null != gga)
            {
                return string.Format(NumFormat.NumFmtProvider, "{0:0}", gga.DGPSAge);
            }
            return INV_STRING;
        }

        /// <summary>
        /// PDOP is shown with one decimal.
        /// </summary>
        static public string GetPDOP(GSAString gsa)
        {
            if (null != gsa)
            {
                return string.Format(NumFormat.NumFmtProvider, "{0:0.0}", gsa.PDOP);
            }
            return INV_STRING;
        }

        /// <summary>
        /// Only a position deviation strictly between 0 and 100 is printed. Zero or a negative
        /// value gives the invalid marker, and 100 or more gives the overflow marker. Values below
        /// 0.01 are raised to 0.01 so a tiny deviation never prints as 0.00. Example: 0.004 prints
        /// as 0.01 and 12.5 prints as 12.50.
        /// </summary>
        static public string GetAccuracyPos(GSTString gst)
        {
            if (null != gst)
            {
                float pos = gst.DeviationPosition;
                if (pos > 0f)
                {
                    if (pos < 100.0f)
                    {
                        if (pos < 0.01)
                        {
                            pos = 0.01f;
                        }
                        return string.Format(NumFormat.NumFmtProvider, "{0:0.00}", pos);
                    }
                    else
                    {
                        return OVL_STRING;
                    }
                }
            }

            return INV_STRING;
        }

        /// <summary>
        /// The altitude deviation follows the same range rules and the same 0.01 floor as
        /// GetAccuracyPos.
        /// </summary>
        static public string GetAccuracyAlt(GSTString gst)
        {
            if (null != gst)
            {
                float alt = gst.DeviationAltitude;
                if (alt > 0f)
                {
                    if (alt < 100.0f)
                    {
                        if (alt < 0.01)
                        {
                            alt = 0.01f;
                        }
                        return string.Format(NumFormat.NumFmtProvider, "{0:0.00}", alt);
                    }
                    else
                    {
                        return OVL_STRING;
                    }
                }
            }

            return INV_STRING;
        }

        /// <summary>
        /// The heading is shown with two decimals and a degree sign.
        /// </summary>
        static public string GetHeading(HDTString hdt)
        {
            if (null != hdt)
            {
                return string.Format(NumFormat.NumFmtProvider, "{0:0.00}°", hdt.Heading);
            }
            return INV_STRING;
        }

        /// <summary>
        /// The kmh flag selects SpeedKmh; otherwise the sentence's Speed value is shown as it is.
        /// Both are given one decimal.
        /// </summary>
        static public string GetSpeed(RMCString rmc, bool kmh)
        {
            if (null != rmc)
            {
                if (!kmh)
                {
                    return string.Format(NumFormat.NumFmtProvider, "{0:0.0}", rmc.Speed);
                }
                else
                {
                    return string.Format(NumFormat.NumFmtProvider, "{0:0.0}", rmc.SpeedKmh);
                }
            }
            else
            {
                return INV_STRING;
            }
        }
        #endregion
    }
}
