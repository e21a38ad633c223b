namespace CoreNET
{
    public class Coord
    {
        // current XYZ storage
        double xr; 
        double xs; 
        double xt; 


        /// <summary>
        /// For GeoTypes.Mathematic (east first) the first value is the easting and is stored in Y;
        /// every other type stores it in X, so X stays northing/latitude either way.
        /// </summary>
        public Coord( GeoTypes type, double x_easting, double y_northing, double z )
        {
            if ( type == GeoTypes.Mathematic )
            {
                xs = x_easting;
                xr = y_northing;
            }
            else
            {
                xr = x_easting;
                xs = y_northing ;
            }
            xt = z;
        }

        /// <summary>
        /// Stores the values as given, with no axis swap.
        /// </summary>
        public Coord( double x, double y, double z )
        {
            xr = x;
            xs = y;
            xt = z;
        }

        public Coord()
        {
            xr = 0.0;
            xs = 0.0;
            xt = 0.0;
        }


        // get/set properties

        public double X { get => xr; set => xr = value; }
        public double Y { get => xs; set => xs = value; }
        public double Z { get => xt; set => xt = value; }

        /// <summary>
        /// Easting maps to Y and Northing to X, so X and Northing always read the same storage.
        /// </summary>
        public double Easting { get => xs; set => xs = value; }
        public double Northing { get => xr; set => xr = value; }
        public double Height { get => xt; set => xt = value; }


        /// <summary>
        /// Resets all three axes to 0.0, the same state the parameterless constructor produces.
        /// </summary>
        public void SetZero()
        {
            xr = 0.0;
            xs = 0.0;
            xt = 0.0;
        }

    }


    /// <summary>
    /// Latitude and Longitude are read-only views of X and Y; set X and Y to change them.
    /// </summary>
    public class CoordGeo : Coord
    {
        public CoordGeo()
        {

        }

        /// <summary>
        /// Latitude and longitude in degrees (south and west negative), altitude in metres.
        /// </summary>
        public CoordGeo( double lat, double lon, double alt )
            : base( lat, lon, alt )
        {
        }

        public double Latitude { get => X; }
        public double Longitude { get => Y; }

        /// <summary>
        /// Returns the signed latitude; degrees, minutes and seconds are those of its magnitude.
        /// </summary>
        public double GetLatitude( out ushort deg, out ushort min, out double sec )
        {
            return ToDegMinSec( Latitude, out deg, out min, out sec );
        }

        public double GetLongitude( out ushort deg, out ushort min, out double sec )
        {
            return ToDegMinSec( Longitude, out deg, out min, out sec );
        }

        private static double ToDegMinSec( double value, out ushort deg, out ushort min, out double sec )
        {
            // Split in whole microseconds of arc, so a value just below a full minute (a binary
            // fraction) gives the next minute and not 59.999999 seconds.
            long micro = (long)System.Math.Round( System.Math.Abs( value ) * 3600e6 );
            deg = (ushort)( micro / 3600000000L );
            min = (ushort)( micro / 60000000L % 60 );
            sec = micro % 60000000L / 1e6;
            return value;
        }

    }

}
