namespace CoreNET
{
    public class Coord
    {
        // current XYZ storage
        double xr; 
        double xs; 
        double xt; 


        /// <summary>
        /// For GeoTypes.East the first value is the easting and is stored in Y; every other type
        /// stores it in X, so X stays northing/latitude either way.
        /// </summary>
        public Coord( GeoTypes type, double x_easting, double y_northing, double z )
        {
            if ( type == GeoTypes.East )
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

        public double Latitude { get => X; }
        public double Longitude { get => Y; }

    }

}
