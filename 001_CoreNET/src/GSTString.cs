/*
 * Exposes the error statistics of a parsed GST sentence, read from the native object through the
 * GST-typed view of the shared pointer. Each property is a float taken straight from one binding
 * function, with no conversion on the managed side. Every property reads 0 when there is no native
 * object.
 */
using NativeBindings;


namespace CoreNET
{
    public unsafe class GSTString : NMEAString
    {
        internal GSTString(CGSTString* pNative)
            : base((CNMEAString*)pNative)
        {
        }

        /// <summary>
        /// This view is valid only because the constructor accepts nothing but a native GST object.
        /// </summary>
        internal CGSTString* GetNativeGST()
        {
            return (CGSTString*)GetNativePtr();
        }


        /// <summary>
        /// In a GST sentence this is the RMS value of the standard deviation of the range inputs.
        /// </summary>
        public float DeviationRMS
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSTString_GetDeviationRMS(GetNativeGST());
                }

                return Result;
            }
        }
        /// <summary>
        /// The major and minor values describe the error ellipse; OrientationMajor gives the
        /// direction of its major axis, which GST states in degrees from true north.
        /// </summary>
        public float DeviationMajor
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSTString_GetDeviationMajor(GetNativeGST());
                }

                return Result;
            }
        }
        public float DeviationMinor
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSTString_GetDeviationMinor(GetNativeGST());
                }

                return Result;
            }
        }
        public float OrientationMajor
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSTString_GetOrientationMajor(GetNativeGST());
                }

                return Result;
            }
        }

        /// <summary>
        /// Standard deviations for latitude, longitude and altitude, each passed through unchanged.
        /// </summary>
        public float DeviationLatitude
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSTString_GetDeviationLatitude(GetNativeGST());
                }

                return Result;
            }
        }
        public float DeviationLongitude
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSTString_GetDeviationLongitude(GetNativeGST());
                }

                return Result;
            }
        }
        public float DeviationAltitude
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSTString_GetDeviationAltitude(GetNativeGST());
                }

                return Result;
            }
        }
        /// <summary>
        /// A GST sentence has no separate field for this, so its value is whatever the native
        /// parser derives.
        /// </summary>
        public float DeviationPosition
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.GSTString_GetDeviationPosition(GetNativeGST());
                }

                return Result;
            }
        }
    }
}
