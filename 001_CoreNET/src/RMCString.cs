/*
 * Reads speed, course and magnetic variation from a parsed RMC sentence's native object, using the
 * RMC-typed view of the shared pointer. Each property returns 0 when there is no native object.
 */
using NativeBindings;


namespace CoreNET
{
    public unsafe class RMCString : NMEAString
    {
        internal RMCString(CRMCString* pNative)
            : base((CNMEAString*)pNative)
        {
        }

        internal CRMCString* GetNativeRMC()
        {
            return (CRMCString*)GetNativePtr();
        }


        /// <summary>
        /// Speed and SpeedKmh are each read from the native side; neither is converted from the
        /// other here. RMC itself carries speed over ground in knots.
        /// </summary>
        public float Speed
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.RMCString_GetSpeed(GetNativeRMC());
                }

                return Result;
            }
        }
        public float SpeedKmh
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.RMCString_GetSpeedKmh(GetNativeRMC());
                }

                return Result;
            }
        }
        public float Course
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.RMCString_GetCourse(GetNativeRMC());
                }

                return Result;
            }
        }
        /// <summary>
        /// A variation of 0 can mean either that there is no native object or that the value really
        /// is zero.
        /// </summary>
        public float Variation
        {
            get
            {
                float Result = 0;
                if (HasValidPtr())
                {
                    Result = valrarixMsgInLayer.RMCString_GetVariation(GetNativeRMC());
                }

                return Result;
            }
        }
    }
}
