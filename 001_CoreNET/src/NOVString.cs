/*
 * Exposes the fields of a native CNOVString message as read-only managed properties, layered on
 * NMEAString, which receives the pointer at construction. Every getter reads the pointer back from
 * the base with GetNativePtr, casts it to CNOVString* and calls the matching CNOV_* function in
 * valrarixMsgInLayer, so nothing is cached and each read reaches the native object afresh. When
 * the pointer check fails, numeric getters fall back to 0, flag getters to false, Position to null
 * and NovAtelType to Unknown, so these fallbacks cannot be told apart from real zero or false
 * readings. The InteropServices import serves only the MarshalAs attributes on the bool getters.
 */
using System.Runtime.InteropServices;

namespace CoreNET
{
    // **************************************************
    // *** NATIVE Class Wrapper for:  CNOVString
    // *** automatically generated v2.0.41.0 ***
    public class NOVString : NMEAString
    {
        /// <summary>
        /// Takes a pointer already typed as CNOVString and hands it to NMEAString as a
        /// CNMEAString*; a C# pointer cast keeps the same address, so the getters below can cast it
        /// straight back. Being internal, only code in this assembly can wrap a pointer, and
        /// nothing in this class frees it.
        /// </summary>
        internal unsafe NOVString(NativeBindings.CNOVString* pNative)
            : base((NativeBindings.CNMEAString*)pNative)
        {
        }

        /// <summary>
        /// Returns the base pointer retyped as CNOVString*, the same cast each getter below repeats
        /// inline; no null check is made here, so the result may be null.
        /// </summary>
        internal unsafe NativeBindings.CNOVString* GetNativeNOV()
        {
            return (NativeBindings.CNOVString*)base.GetNativePtr();
        }

        // ***************************************************************
        // *** generated Class Properties
        // Position
        public unsafe CoordGeo Position
        {
            // Builds a fresh CoordGeo on each read, so two reads give two distinct objects even
            // for the same message; callers must check for null, which stands for a failed pointer
            // check rather than an empty position.
            get
            { if (HasValidPtr())
                {
                    // Fetches the native coordinate once and reads all three components from that
                    // one pointer, so they describe a single position.
                    NativeBindings.CCoordGeo* pCCG = NativeBindings.valrarixMsgInLayer.CNOV_GetPosition((NativeBindings.CNOVString*)base.GetNativePtr());
                    // Latitude and longitude come from the CCoordGeo accessors, while height is
                    // read through the CCoord accessor after casting the pointer to CCoord*, which
                    // again leaves the address unchanged.
                    return new CoordGeo(NativeBindings.valrarixCoord.CCoordGeo_Latitude(pCCG), NativeBindings.valrarixCoord.CCoordGeo_Longitude(pCCG),
                        NativeBindings.valrarixCoord.CCoord_Height((NativeBindings.CCoord*)pCCG));
                }
                else
                    return null;
            }
        }

        // VeloNorth
        public unsafe double VeloNorth
        {
            // Velocity components are native doubles passed through unchanged; a failed pointer
            // check yields 0, the same value as a genuine zero reading.
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetVeloNorth((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // VeloEast
        public unsafe double VeloEast
        {
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetVeloEast((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // VeloUp
        public unsafe double VeloUp
        {
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetVeloUp((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // Speed
        public unsafe double Speed
        {
            get
            {
                // Speed and SpeedXY call the same native function and differ only in the bool
                // argument, false here and true in SpeedXY.
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetSpeed((NativeBindings.CNOVString*)base.GetNativePtr(), false);
                else
                    return 0;
            }
        }

        // SpeedXY
        public unsafe double SpeedXY
        {
            get
            {
                // Passes true where Speed passes false; with a failed pointer check, both fall
                // back to 0.
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetSpeed((NativeBindings.CNOVString*)base.GetNativePtr(), true);
                else
                    return 0;
            }
        }

        // Roll
        public unsafe double Roll
        {
            get
            {
                // Roll, Pitch and Azimuth are returned as the native double, with no unit
                // conversion or angle wrapping applied on this side.
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetRoll((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // Pitch
        public unsafe double Pitch
        {
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetPitch((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // Azimuth
        public unsafe double Azimuth
        {
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetAzimuth((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // DevLatitude
        public unsafe float DevLatitude
        {
            get
            {
                // The Dev* getters return float, not double, and fall back to 0 like the other
                // numbers, so a 0 here may mean either a failed pointer check or a zero deviation.
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetDevLat((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // DevLongitude
        public unsafe float DevLongitude
        {
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetDevLon((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // DevAltitude
        public unsafe float DevAltitude
        {
            get
            {
                // DevAltitude comes from its own native call, not from the CoordGeo that Position
                // builds.
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetDevAlt((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // DevVeloNorth
        public unsafe float DevVeloNorth
        {
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetDevVeloNorth((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // DevVeloEast
        public unsafe float DevVeloEast
        {
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetDevVeloEast((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // DevVeloUp
        public unsafe float DevVeloUp
        {
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetDevVeloUp((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // DevRoll
        public unsafe float DevRoll
        {
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetDevRoll((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // DevPitch
        public unsafe float DevPitch
        {
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetDevPitch((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // DevAzimuth
        public unsafe float DevAzimuth
        {
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetDevAzimuth((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // ExtState
        public unsafe uint ExtState
        {
            get
            {
                // A raw unsigned state word is handed through as-is; no bits are decoded here, and
                // 0 doubles as the result for a failed pointer check.
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetExtState((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // PosUpdTime
        public unsafe ushort PosUpdTime
        {
            get
            {
                // The native result is narrowed to ushort; if it is wider, an unchecked context
                // keeps only the low 16 bits, so a value of 70000 would read as 4464 (70000 -
                // 65536).
                if (HasValidPtr())
                    return (ushort)NativeBindings.valrarixMsgInLayer.CNOV_GetPositionUpdateTime((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // NovAtelType
        public unsafe NOVType NovAtelType
        {
            get
            {
                // Unlike the other getters, this one tests the raw pointer for null directly
                // instead of calling HasValidPtr; a null pointer skips the switch and reaches the
                // Unknown return.
                NativeBindings.CNOVString* pNOV = (NativeBindings.CNOVString*)base.GetNativePtr();
                if (pNOV != null)
                    switch (NativeBindings.valrarixMsgInLayer.CNOV_GetNovAtelType(pNOV))
                    {
                        // Maps the three native NOVTYPE members that have managed counterparts; a
                        // further native type needs its own case here, or it will read as Unknown.
                        case NativeBindings.CNOVString.NOVTYPE.NOV_BESTPOS: return NOVType.BestPos;
                        case NativeBindings.CNOVString.NOVTYPE.NOV_INSPVA: return NOVType.InsPosVelo;
                        case NativeBindings.CNOVString.NOVTYPE.NOV_INSSTDEV: return NOVType.InsStdDev;
                        // Any other native value breaks out of the switch and falls to the shared
                        // Unknown return below.
                        default: break;
                    }
                return NOVType.Unknown;
            }
        }

        // ReceiverStatus
        public unsafe uint ReceiverStatus
        {
            get
            {
                // Returned as the raw native status word with no bits interpreted here; the Error*
                // flags below are each read through their own native call, not decoded from this
                // value.
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_GetReceiverStatus((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return 0;
            }
        }

        // ErrorStatus
        public unsafe bool ErrorStatus
        {
            // MarshalAs U1 declares the marshalled form of the returned bool as one byte, as on
            // every flag getter below; each flag returns false when the pointer check fails, so
            // false means either no error or no native message.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // ErrorStatus comes from its own CNOV_HasError call; nothing in this class
                // combines the specific flags below into it, so the two can be read independently.
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasError((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorTemperature
        public unsafe bool ErrorTemperature
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorTemperature((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorVoltage
        public unsafe bool ErrorVoltage
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorVoltage((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorAntennaPower
        public unsafe bool ErrorAntennaPower
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorAntennaPower((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorLNA
        public unsafe bool ErrorLNA
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorLNA((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorDisconnected
        public unsafe bool ErrorDisconnected
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Reading several flags costs one native call each; the results are not gathered
                // into a single snapshot.
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorDisconnected((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorShortCircuit
        public unsafe bool ErrorShortCircuit
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorShortCircuit((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorOverloadCPU
        public unsafe bool ErrorOverloadCPU
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorOverloadCPU((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorCOMOverrun
        public unsafe bool ErrorCOMOverrun
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorCOMOverrun((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorLinkOverrun
        public unsafe bool ErrorLinkOverrun
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorLinkOverrun((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorInputOverrun
        public unsafe bool ErrorInputOverrun
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorInputOverrun((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorAuxOverrun
        public unsafe bool ErrorAuxOverrun
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorAuxOverrun((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorOutOfRangeAGC
        public unsafe bool ErrorOutOfRangeAGC
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorOutOfRangeAGC((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorJammerDetected
        public unsafe bool ErrorJammerDetected
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Returns the native answer unchanged; no latching or filtering of the flag is
                // done on this side.
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorJammerDetected((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorResetINS
        public unsafe bool ErrorResetINS
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorResetINS((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorIMUCommunication
        public unsafe bool ErrorIMUCommunication
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorIMUCommunication((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorAlmanac
        public unsafe bool ErrorAlmanac
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorAlmanac((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorPosition
        public unsafe bool ErrorPosition
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorPosition((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorPositionFIX
        public unsafe bool ErrorPositionFIX
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorPositionFIX((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorClockSteering
        public unsafe bool ErrorClockSteering
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorClockSteering((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorClockModel
        public unsafe bool ErrorClockModel
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorClockModel((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

        // ErrorOscillator
        public unsafe bool ErrorOscillator
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // The last flag follows the same shape as the rest: pointer check, inline cast of
                // the base pointer, then one CNOV_HasError* call; a new flag needs the same check
                // to keep the false fallback.
                if (HasValidPtr())
                    return NativeBindings.valrarixMsgInLayer.CNOV_HasErrorOscillator((NativeBindings.CNOVString*)base.GetNativePtr());
                else
                    return false;
            }
        }

    }
    // <<<<<<<<<<<<<<<<<<<<<<<<<<
}
