/*
 * Declares native entry points that take a native object as their first `_this` argument,
 * alongside imports from kernel32, wlanapi, OLE32 and the C runtime, and a set of fixed-address
 * static fields. Module1 holds the managed side: a licence check that strips the key, decodes it
 * from Base32, runs modular exponentiation over it and compares the result with an FNV-1 hash of
 * the licensed data. Module1 also holds the callbacks that native listeners invoke. Each callback
 * follows a GCHandle stored inside the listener back to its IpcNMEAClient and raises the matching
 * event, or does nothing when the handle has no target. The alphabet, exponent, modulus and client
 * handles all live in native structs as GCHandle values, so they must be allocated before any
 * reader runs, and the Free helpers zero them afterwards.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Numerics;
using CoreNET;

/// <summary>
/// An older generation of the native functions: bodiless externs that nothing calls and that the CLR refuses to
/// load, so they stay in a class of their own that nothing touches.
/// </summary>
internal partial class Module1Externs
{
    /// <summary>
    /// FixedAddressValueType keeps each of these static fields at one address for the field's whole
    /// lifetime, so native code can hold a pointer to the field without it moving. The attribute is
    /// repeated on every field in this group.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress MainProgress;

    [FixedAddressValueType]
    internal static int UnloadGuard;

    [FixedAddressValueType]
    internal static b.Progress SecondaryProgress;

    [FixedAddressValueType]
    internal static int UnloadHandlerCount;

    [FixedAddressValueType]
    internal static b.Progress ExitProgress;

    [FixedAddressValueType]
    internal static bool StartupComplete;

    [FixedAddressValueType]
    internal static b.Progress UnloadProgress;

    /// <summary>
    /// Its type is a pointer to a sequence of pointers to parameterless unmanaged functions, not a
    /// single function pointer. __onexitend_app_domain below has the same type, and the uint field
    /// __exit_list_size_app_domain sits beside them.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    [FixedAddressValueType]
    internal static unsafe void* ExitHandleHolder;

    [FixedAddressValueType]
    internal static int AtExitDepth;

    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// ReliabilityContract with Cer.Success declares that the call succeeds and leaves state
    /// intact, which lets it run inside a constrained execution region. DecodePointer reverses a
    /// value produced by EncodePointer in the same process.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DllImport("KERNEL32.dll")]
    [SecurityCritical]
    public unsafe extern static void* DecodePointer(void* _Ptr);

    /// <summary>
    /// EncodePointer mixes the pointer with a per-process value. The stored result is meaningless
    /// until DecodePointer is applied in the same process, so a value encoded in one process cannot
    /// be decoded in another.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DllImport("KERNEL32.dll")]
    [SecurityCritical]
    public unsafe extern static void* EncodePointer(void* _Ptr);

    /// <summary>
    /// Unmanaged together with PreserveSig means the native return value reaches the caller exactly
    /// as returned, with no HRESULT translation. As in every binding below that has a `_this`
    /// parameter, the first pointer names the native object the call acts on. Besides the returned
    /// double, this call receives p_pDist as a pointer to a double.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static double CalcAngleDistance(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CAngle* _this,
      ushort* p_pFirst,
      ushort* p_pSecond,
      double* p_pDist);

    /// <summary>
    /// Receives the same kind of `_this` storage that AngleConstruct fills. After this call that
    /// storage should not be read as an angle again.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void AngleDestruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CAngle* _this);

    /// <summary>
    /// The construct bindings take caller-supplied storage as `_this` and return a pointer of the
    /// same type, so the caller owns the memory. The SYSTEM enum is marshalled as a 4-byte integer,
    /// which means its numeric values must agree with the native side.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CAngle* AngleConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CAngle* _this,
      double p_dDegrees,
      [MarshalAs(UnmanagedType.I4)] NativeBindings.CAngle.SYSTEM p_eSys);

    /// <summary>
    /// Getter and setter for the double held by a CCoordGeo at `_this`. The altitude pair that
    /// follows uses the same shape.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static double CoordGeoGetValue(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CCoordGeo* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void CoordGeoSetValue(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CCoordGeo* _this,
      double p_dValue);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static double CoordGeoGetAltMsl(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CCoordGeo* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void CoordGeoSetAltMsl(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CCoordGeo* _this,
      double p_dAltMslmM);

    /// <summary>
    /// Takes the same CCoordGeo storage that CoordGeoConstruct fills, which is the parameterless
    /// constructor below.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void CoordGeoDestruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CCoordGeo* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CCoordGeo* CoordGeoConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CCoordGeo* _this);

    /// <summary>
    /// The format text arrives as ANSI bytes with an explicit length in p_uFmtLen, while the log
    /// directory arrives as a wide string. p_pvArgs points to p_nArgs consecutive CVtArg structs,
    /// so the count must not exceed the array that is actually passed.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void WriteLogEntry(byte p_Level,
      [MarshalAs(UnmanagedType.LPStr)] sbyte* p_pszFmt,
      uint p_uFmtLen,
      [MarshalAs(UnmanagedType.LPStr)] sbyte* p_pszPath,
      [MarshalAs(UnmanagedType.LPWStr)] char* p_pszLogDir,
      [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct)] NativeBindings.CVtArg* p_pvArgs,
      uint p_nArgs);

    /// <summary>
    /// The packet id is a plain uint that CmdSetPacketId and CmdGetPacketId exchange with the
    /// command object.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void CmdSetPacketId(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this,
      uint p_nPacketId);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static uint CmdGetPacketId(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this);

    /// <summary>
    /// The caller supplies the CAString that receives the packet, and the char pointer is returned
    /// as well. CmdGetNmea below follows the same in/out pattern.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* CmdGetPacket(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this,
      [MarshalAs(UnmanagedType.LPStruct), In, Out] NativeBindings.CAString* p_pkt);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* CmdGetNmea(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this,
      [MarshalAs(UnmanagedType.LPStruct), In, Out] NativeBindings.CAString* p_nmea);

    /// <summary>
    /// Default construct of a CAString in caller storage. Overloads further down build the string
    /// from a q pointer or from a char pointer, and C# picks the overload by the static type of the
    /// second argument.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CAString* AStringConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CAString* _this);

    /// <summary>
    /// Takes the same CAString storage that one of the AStringConstruct overloads fills.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void AStringDestruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CAString* _this);

    /// <summary>
    /// Returns a q pointer. The second AStringConstruct overload below accepts exactly that type.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.q* CmdGetBuffer(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CAString* AStringConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CAString* _this,
      [In, MarshalAs(UnmanagedType.LPStruct)] NativeBindings.q* _iter);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* AStringGetChars(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CAString* _this);

    /// <summary>
    /// CmdGetCommand and CmdSetCommand exchange the command text as an ANSI byte string.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* CmdGetCommand(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void CmdSetCommand(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this,
      [In, MarshalAs(UnmanagedType.LPStr)] sbyte* p_pszCommand);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* CmdGetText(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this);

    /// <summary>
    /// The acknowledgement value travels as a uint in both directions, through CmdSetAck and
    /// CmdGetAck.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void CmdSetAck(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this,
      uint p_iAck);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static uint CmdGetAck(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this);

    /// <summary>
    /// MarshalAs I1 makes the return a one-byte boolean instead of the default four-byte Win32
    /// BOOL. Every bool-returning native binding here uses the same setting.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool CmdIsValid(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this);

    /// <summary>
    /// Each of the four string parameters is marked In and Out, so each must point at a writable
    /// ANSI buffer that the native call can fill.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static uint CmdParseAck(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this,
      [MarshalAs(UnmanagedType.LPStr), In, Out] sbyte* p_pszAck,
      [MarshalAs(UnmanagedType.LPStr), In, Out] sbyte* p_pszUid,
      [MarshalAs(UnmanagedType.LPStr), In, Out] sbyte* p_pszDate,
      [MarshalAs(UnmanagedType.LPStr), In, Out] sbyte* p_pszCheck);

    /// <summary>
    /// The overload with a single argument default-constructs a command. The next overload copies
    /// from `_other` into `_this`.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CDeviceCommand* CmdConstruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CDeviceCommand* CmdConstruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _other);

    /// <summary>
    /// Sized delete: the byte count travels with the pointer. The unsized overload further down
    /// takes only the pointer.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void delete(void* p0, uint size);

    /// <summary>
    /// The @ prefix is required because `new` is a C# keyword. It returns raw memory of sz bytes as
    /// void*.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void* @new(uint sz);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void DeleteArray(void* p0, uint size);

    /// <summary>
    /// LocalFree returns null on success. On failure it returns the handle it was given.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, DllImport("KERNEL32.dll")]
    internal unsafe extern static void* LocalFree(void* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void* NewArray(uint sz);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void delete(void* p0);

    /// <summary>
    /// memmove from the C runtime uses the cdecl convention and copies correctly when source and
    /// destination overlap. The count is in bytes and is limited to the uint range.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, DllImport("MSVCR120.dll", CallingConvention = CallingConvention.Cdecl)]
    internal unsafe extern static void* memmove(void* dest, void* src, uint count);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void DeleteArray(void* p0);

    /// <summary>
    /// TcpModeReset clears the TCP settings object at `_this`. The paired getters and setters below
    /// handle the IP text, the IPv4 value, the port, the user and the password.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void TcpModeReset(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this);

    /// <summary>
    /// The IP arrives as a wide string. The one-byte bool return carries the native result of the
    /// set.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool TcpModeSetIp(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this,
      [In, MarshalAs(UnmanagedType.LPWStr)] char* p_pszIp);

    /// <summary>
    /// Writes into the caller's CWString and also returns a wide char pointer.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static char* TcpModeGetIp(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CWString* p_wsIpOut);

    /// <summary>
    /// Here the IPv4 address is a bare uint. Byte order is whatever the native side uses.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void TcpModeSetIpv4(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this,
      uint p_iIpv4Addr);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static uint TcpModeGetIpv4(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this);

    /// <summary>
    /// The port is a ushort, which limits it to 0 through 65535.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void TcpModeSetPort(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this,
      ushort p_iPort);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static ushort TcpModeGetPort(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void TcpModeSetUser(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this,
      [In, MarshalAs(UnmanagedType.LPWStr)] char* p_pszUser);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static char* TcpModeGetUser(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void TcpModeSetPassword(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this,
      [In, MarshalAs(UnmanagedType.LPWStr)] char* p_pszPass);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static char* TcpModeGetPassword(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool TcpModeIsValid(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this);

    /// <summary>
    /// Default construct of CTcpIpMode. The overload that takes `_other` copies settings from an
    /// existing object.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CTcpIpMode* TcpModeConstruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this);

    /// <summary>
    /// Unlike WriteLogEntry, this call takes the log directory as ANSI and has no argument array.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void WriteLogLine(byte p_Level,
    [MarshalAs(UnmanagedType.LPStr)] sbyte* p_pszFmt,
      uint p_uFmtLen,
    [MarshalAs(UnmanagedType.LPStr)] sbyte* p_pszPath,
    [MarshalAs(UnmanagedType.LPStr)] sbyte* p_pszLogDir);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal extern static bool LogIsOpen();

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal extern static void LogSetFlags([MarshalAs(UnmanagedType.I1)] byte p_Flags);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal extern static void LogClose();

    /// <summary>
    /// Takes the log directory as a wide string and the flag as a one-byte bool.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void LogInit(
      [MarshalAs(UnmanagedType.LPWStr)] char* p_pszLogDir,
      [MarshalAs(UnmanagedType.I1)] bool p_bMaxLogs);

    /// <summary>
    /// WlanFreeMemory releases memory that the Wlan API allocated for the caller, such as the lists
    /// returned by WlanEnumInterfaces and WlanGetAvailableNetworkList.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, DllImport("wlanapi.dll")]
    internal unsafe extern static void WlanFreeMemory(void* pMemory);

    /// <summary>
    /// Each wlanapi call returns a Win32 error code, where 0 means success. The returned list
    /// pointer should be passed to WlanFreeMemory when done, and pReserved must be null.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, DllImport("wlanapi.dll")]
    internal unsafe extern static uint WlanGetAvailableNetworkList(void* phClientHandle, _GUID* pInterfaceGuid, uint dwFlags, void* pReserved, _WLAN_AVAILABLE_NETWORK_LIST** ppAvailableNetworkList);

    /// <summary>
    /// StringFromGUID2 writes the braced text form of the GUID into lpsz. It needs room for 39
    /// chars including the terminator. It returns the number of chars written including the
    /// terminator, or 0 when cchMax is too small.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, DllImport("OLE32.DLL")]
    internal unsafe extern static int StringFromGUID2(_GUID* rguid, [Out] char* lpsz, int cchMax);

    /// <summary>
    /// The client handle passed here is the one that WlanOpenHandle produced.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, DllImport("wlanapi.dll")]
    internal unsafe extern static uint WlanEnumInterfaces(void* phClientHandle, void* pReserved, _WLAN_INTERFACE_INFO_LIST** ppInterfaceList);

    [SuppressUnmanagedCodeSecurity, DllImport("wlanapi.dll")]
    internal unsafe extern static uint WlanCloseHandle(void* phClientHandle, void* pReserved);

    /// <summary>
    /// WlanOpenHandle writes the negotiated version and a client handle. That handle must later go
    /// to WlanCloseHandle.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, DllImport("wlanapi.dll")]
    internal unsafe extern static uint WlanOpenHandle(uint dwClientVersion, void* pReserved, uint* pdwNegotiatedVersion, void** phClientHandle);

    /// <summary>
    /// _cexit runs the C runtime's termination processing, such as atexit handlers and stream
    /// flushing, without ending the process.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, DllImport("MSVCR120.dll", CallingConvention = CallingConvention.Cdecl)]
    internal extern static void _cexit();

    /// <summary>
    /// The numbered float getters on the GGA sentence object differ only by entry point. Each
    /// returns one float field of the parsed sentence.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GgaGetFloatValue1(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGGAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GgaGetFloatValue2(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGGAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GgaGetFloatValue3(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGGAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static ushort GgaGetUShortValue(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGGAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static byte GgaGetByteValue(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGGAString* _this);

    /// <summary>
    /// The enum comes back as the raw return value, so the enum's size and numbering must match the
    /// native definition.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CGGAString.GPSQUALITY GgaGetQuality(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGGAString* _this);

    /// <summary>
    /// Returns a pointer to a CNMEATime. The same kind of getter appears for GST, RMC and the NOV
    /// type.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CNMEATime* GgaGetTime(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGGAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static double CoordGetValue(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CCoord* _this);

    /// <summary>
    /// Returns the position as a CCoordGeo pointer. CoordGeoGetValue and CoordGeoGetAltMsl above
    /// can then read it.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CCoordGeo* GgaGetPosition(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGGAString* _this);

    /// <summary>
    /// Builds a GGA object from sentence text passed as a byte pointer. The overload after it
    /// copies from an existing CGGAString instead. GSA, GST, GSV, HDT and RMC all follow the same
    /// pair.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CGGAString* GgaConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGGAString* _this,
      [In] sbyte* p_pszValue);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CGGAString* GgaConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGGAString* _this,
      [In, MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGGAString* p_pstr);

    /// <summary>
    /// Returns a q pointer for the GSA sentence's satellite list.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.q* GsaGetSatellites(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GsaGetFloatValue1(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GsaGetFloatValue2(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GsaGetFloatValue3(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSAString* _this);

    /// <summary>
    /// The GSA fix mode and selection come back as enums nested in CGSAString.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CGSAString.FIXMODE GsaGetFixMode(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CGSAString.SELECTION GsaGetSelection(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CGSAString* GsaConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSAString* _this,
      [In] sbyte* p_pszValue);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CGSAString* GsaConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSAString* _this,
      [In, MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSAString* p_pstr);

    /// <summary>
    /// GST has eight float getters, numbered 1 to 8, all with the same shape.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GstGetFloatValue1(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSTString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GstGetFloatValue2(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSTString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GstGetFloatValue3(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSTString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GstGetFloatValue4(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSTString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GstGetFloatValue5(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSTString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GstGetFloatValue6(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSTString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GstGetFloatValue7(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSTString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float GstGetFloatValue8(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSTString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CNMEATime* GstGetTime(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSTString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CGSTString* GstConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSTString* _this,
      [In] sbyte* p_pszValue);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CGSTString* GstConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSTString* _this,
      [In, MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSTString* p_pstr);

    /// <summary>
    /// Reads the satellite at index p_iSvIndex into the caller's _tSatData. The struct is marked In
    /// and Out, so the caller's storage must stay valid for the whole call.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool GsvGetSatData(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSVString* _this,
      [MarshalAs(UnmanagedType.I1)] byte p_iSvIndex,
      [MarshalAs(UnmanagedType.LPStruct), In, Out] NativeBindings.CGSVString._tSatData* p_sd);

    /// <summary>
    /// GsvIsComplete takes only the sentence object and returns a one-byte bool.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool GsvIsComplete([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSVString* _this);

    /// <summary>
    /// Four byte getters on the GSV sentence share one shape and differ only by entry point.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static byte GsvGetByteValue1(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static byte GsvGetByteValue2(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static byte GsvGetByteValue3(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static byte GsvGetByteValue4(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CGSVString* GsvConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSVString* _this,
      [In] sbyte* p_pszValue);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CGSVString* GsvConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSVString* _this,
      [In, MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CGSVString* p_pstr);

    /// <summary>
    /// Reads the heading of an HDT sentence as a float.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float HdtGetHeading(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CHDTString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CHDTString* HdtConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CHDTString* _this,
      [In] sbyte* p_pszValue);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CHDTString* HdtConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CHDTString* _this,
      [In, MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CHDTString* p_pstr);

    /// <summary>
    /// Registration takes a group enum plus a uint mask, so several bits can be registered in one
    /// call. IpcUnregister takes the same pair.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool IpcRegister(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CIpcClient* _this,
        NativeBindings.IpcGroups.GROUPS p_eGroup,
      uint p_uIpcMask);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool IpcUnregister(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CIpcClient* _this,
      NativeBindings.IpcGroups.GROUPS p_eGroup,
      uint p_uIpcMask);

    /// <summary>
    /// There are four overloads that differ only in the pointer type of the second argument. The
    /// same four types also have ReleaseHandle overloads in Module1.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void IpcClientSetListener([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CIpcNMEAClient* _this,
    NativeBindings.ao* _struct);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void IpcClientSetListener([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CIpcNMEAClient* _this,
    NativeBindings.am* _struct);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void IpcClientSetListener([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CIpcNMEAClient* _this,
    NativeBindings.al* _struct);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void IpcClientSetListener([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CIpcNMEAClient* _this,
    NativeBindings.an* _struct);

    /// <summary>
    /// Constructs the IPC NMEA client in storage that the caller supplies.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CIpcNMEAClient* IpcClientConstruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CIpcNMEAClient* _this);

    /// <summary>
    /// Both ServerClose and ServerWrite take the selection choice as a one-byte bool.
    /// ServerSendCommand and ServerSetSelectChar take a byte instead.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void ServerClose([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAServer* _this, [MarshalAs(UnmanagedType.I1)] bool p_bSelectNextChar);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void ServerSetSelectChar(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAServer* _this,
      byte p_iSelectNextChar);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static byte ServerGetSelectChar(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAServer* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void ServerStop([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAServer* _this);

    /// <summary>
    /// The command object is passed by pointer and is not consumed. The caller still owns it and
    /// passes it to CmdDestruct.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool ServerSendCommand(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAServer* _this,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* p_cmd,
      byte p_iSelectNextChar);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void CmdDestruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceCommand* _this);

    /// <summary>
    /// Opens the server from a wide command string. The TCP and serial variants below take settings
    /// objects instead.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool ServerOpen(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAServer* _this,
      [In, MarshalAs(UnmanagedType.LPWStr)] char* p_pszCmd);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void ServerWrite(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAServer* _this,
      [MarshalAs(UnmanagedType.LPWStr), In] char* p_pszCmd,
      [MarshalAs(UnmanagedType.I1)] bool p_bSelectNextChar);

    /// <summary>
    /// The TCP settings travel as a pointer to a CTcpIpMode that the caller built with
    /// TcpModeConstruct.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool ServerOpenTcp(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAServer* _this,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* p_settings,
      [MarshalAs(UnmanagedType.I1)] bool p_bSelectNextChar);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void TcpModeDestruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CTcpIpMode* TcpModeConstruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _this,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CTcpIpMode* _other);

    /// <summary>
    /// The serial settings come from a CSerialMode built with one of the SerialModeConstruct
    /// overloads.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool ServerOpenSerial(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAServer* _this,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CSerialMode* p_serial);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void SerialModeDestruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CSerialMode* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CSerialMode* SerialModeConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CSerialMode* _this,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CSerialMode* p_serMode);

    /// <summary>
    /// p_iCount is a uint that travels with the wide string.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool ServerSendString(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAServer* _this,
      [MarshalAs(UnmanagedType.LPWStr), In] char* p_pszCmd,
      [MarshalAs(UnmanagedType.I1)] bool p_bSelectNextChar,
      uint p_iCount);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void ServerSetSelect(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAServer* _this,
      [MarshalAs(UnmanagedType.I1)] bool p_bSelect);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void ServerDestruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAServer* _this);

    /// <summary>
    /// The IPC server starts on a ushort port.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool IpcServerStart(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CIpcNMEAServer* _this,
      ushort p_uPort);

    /// <summary>
    /// Reports which DeviceSources.SOURCE the server is using, as a raw enum return.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.DeviceSources.SOURCE ServerGetSource(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAServer* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CIpcNMEAServer* IpcServerConstruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CIpcNMEAServer* _this);

    /// <summary>
    /// Six parameterless flag queries follow. Each returns a one-byte bool and differs from the
    /// others only by entry point.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal extern static bool GetNativeFlag1();

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal extern static bool GetNativeFlag2();

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal extern static bool GetNativeFlag3();

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal extern static bool GetNativeFlag4();

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal extern static bool GetNativeFlag5();

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal extern static bool GetNativeFlag6();

    /// <summary>
    /// Fills the caller's CLicInfo from the wide licence text and returns a CLicInfo pointer.
    /// LicenceRenew, LicenceSetStatus and LicenceCreate have the same return shape.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CLicInfo* LicenceCheck(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CLicence* _this,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CLicInfo* lic,
      [MarshalAs(UnmanagedType.LPWStr)] char* pszLicence);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CLicInfo* LicenceRenew(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CLicence* _this,
      NativeBindings.CLicInfo.LIC_APPS p_eApp,
      uint p_iNewFreeDays,
      [MarshalAs(UnmanagedType.LPWStr)] char* pszLicence);

    /// <summary>
    /// Takes the key as a native wide string object, not a char pointer, so the caller must
    /// construct a CWString first.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool IsLicenceKeyValid([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CWString* itemData);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CLicInfo* LicenceSetStatus(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CLicence* _this,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CLicInfo* lic,
      NativeBindings.CLicInfo.LIC_STATUS p_eNewStatus,
      [MarshalAs(UnmanagedType.LPWStr)] char* p_pszNewStatusText);

    /// <summary>
    /// Resets a CLicInfo in place. The constructor and destructor for the same type follow nearby.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void LicInfoReset([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CLicInfo* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CLicInfo* LicInfoConstruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CLicInfo* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void WStringDestruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CWString* _this);

    /// <summary>
    /// Default construct of a CWString. The overload further down builds one from a wide char
    /// pointer.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CWString* WStringConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CWString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CLicInfo* LicenceCreate(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CLicence* _this,
      NativeBindings.CLicInfo.LIC_APPS p_eApp,
      uint p_iFreeDays,
      [MarshalAs(UnmanagedType.LPWStr)] char* pszLicence);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CLicence* LicenceConstruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CLicence* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CWString* WStringConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CWString* _this,
      [MarshalAs(UnmanagedType.LPWStr)] char* p_pszValue);

    /// <summary>
    /// Assigns ANSI text to an existing CAString and returns a pointer of the same type.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CAString* AStringAssign(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CAString* _this,
      [In] sbyte* p_pszValue);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void LicInfoDestruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CLicInfo* _this);

    /// <summary>
    /// Returns the wide characters held by a CWString.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static char* WStringGetChars(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CWString* _this);

    /// <summary>
    /// ListBegin and ListEnd fill caller-supplied iterators. This comparison, the increment and the
    /// value getter then work on those iterators, and IteratorDestruct releases each one.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool IteratorNotEqual([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList.CBaseConstIterator* _left,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList.CBaseConstIterator* _right);

    /// <summary>
    /// The overload with two arguments copies p_iter into p_ret. The one-argument overload below
    /// default-constructs p_ret.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CArrayList.CBaseConstIterator* IteratorConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList.CBaseConstIterator* p_ret,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList.CBaseConstIterator* p_iter);

    /// <summary>
    /// Returns the current element as an untyped pointer. The caller casts it to the element type
    /// the list holds.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void* IteratorGetValue([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList.CBaseConstIterator* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CArrayList.CBaseConstIterator* IteratorIncrement(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList.CBaseConstIterator* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CArrayList.CBaseConstIterator* IteratorAssign([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList.CBaseConstIterator* _left,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList.CBaseConstIterator* _right);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CArrayList.CBaseConstIterator* IteratorConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList.CBaseConstIterator* p_ret);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CArrayList.CBaseConstIterator* ListBegin(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList* _this,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList.CBaseConstIterator* _iter);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void IteratorDestruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList.CBaseConstIterator* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CArrayList.CBaseConstIterator* ListEnd(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList* _this,
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList.CBaseConstIterator* _iter);

    /// <summary>
    /// Returns the string length as a uint.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static uint AStringGetLength(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CAString* _this);

    /// <summary>
    /// This overload is picked for a char pointer, yet its MarshalAs asks for an ANSI string.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CAString* AStringConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CAString* _this,
      [MarshalAs(UnmanagedType.LPStr), In] char* p_pszValue);

    /// <summary>
    /// The APN getters take a bare pointer with no MarshalAs attribute, unlike most bindings here.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static char* ApnGetText1(NativeBindings.CModemAPN* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static char* ApnGetText2(NativeBindings.CModemAPN* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static char* ApnGetText3(NativeBindings.CModemAPN* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static char* ApnGetText4(NativeBindings.CModemAPN* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static char* ApnGetText5(NativeBindings.CModemAPN* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool ApnGetFlag(NativeBindings.CModemAPN* _this);

    /// <summary>
    /// ListGetCount returns a uint. ListIsEmpty below returns a one-byte bool.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static uint ListGetCount(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool ListIsEmpty([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CArrayList* _this);

    /// <summary>
    /// Returns a bm pointer taken from the APN table.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.bm* ApnTableGetList([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CModemAPNTable* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CModemAPNTable* ApnTableConstruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CModemAPNTable* _this);

    /// <summary>
    /// Parses an ANSI string into a single byte.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static byte StringToByte(
      [In, MarshalAs(UnmanagedType.LPStr)] sbyte* p_s);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool AStringIsEmpty(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CAString* _this);

    /// <summary>
    /// Builds the NMEA object from the given CAString. The one-byte bool p_bAddChecksum is passed
    /// through, and a one-byte bool comes back.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NmeaBuild(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAString* _this,
      [MarshalAs(UnmanagedType.LPStruct), In] NativeBindings.CAString* p_cmd,
      [MarshalAs(UnmanagedType.I1)] bool p_bAddChecksum);

    /// <summary>
    /// NmeaGetChecksum returns the checksum as a byte. NmeaGetSource returns a nested NMEASOURCE
    /// enum.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static byte NmeaGetChecksum(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CNMEAString.NMEASOURCE NmeaGetSource(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* NmeaGetText1(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* NmeaGetText2(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NmeaIsValid(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CNMEAString* NmeaConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAString* _this,
      [In] sbyte* p_pszValue);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CNMEAString* NmeaConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAString* _this,
      [In, MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNMEAString* p_pstr);

    /// <summary>
    /// The NOV type has twenty-two numbered one-byte bool getters. They differ only by entry point.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag1(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag2(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag3(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag4(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag5(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag6(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag7(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag8(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag9(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag10(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag11(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag12(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag13([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag14([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag15(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag16([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag17([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag18(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag19(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag20(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag21(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NovGetFlag22(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    /// <summary>
    /// These integer, float and double getters on the NOV type follow the same numbered pattern as
    /// the flags.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static uint NovGetUIntValue1(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static ushort NovGetUShortValue(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static uint NovGetUIntValue2(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float NovGetFloatValue1(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float NovGetFloatValue2(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float NovGetFloatValue3(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float NovGetFloatValue4(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float NovGetFloatValue5(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float NovGetFloatValue6(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float NovGetFloatValue7(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float NovGetFloatValue8(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float NovGetFloatValue9(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static double NovGetDoubleValue1(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static double NovGetDoubleValue2(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static double NovGetDoubleValue3(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    /// <summary>
    /// This is the only NOV getter that takes an extra argument, a one-byte bool.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static double NovGetDoubleValueSqrt(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this,
      [MarshalAs(UnmanagedType.I1)] bool p_bInSqrtAcen);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static double NovGetDoubleValue4(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static double NovGetDoubleValue5(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static double NovGetDoubleValue6(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CNMEATime* NovGetTime(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CCoordGeo* NovGetPosition(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CNOVString.NOVTYPE NovGetType(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    /// <summary>
    /// NOV is constructed from nothing, or copied from another object, rather than built from
    /// sentence text like the other sentence types.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CNOVString* NovConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CNOVString* NovConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* _this,
      [In, MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNOVString* p_pvalue);

    /// <summary>
    /// Single-value getters on an NTRIP source: a short, a bool, two chars and nine ANSI text
    /// getters.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static short NtripSourceGetShortValue(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripSource* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool NtripSourceGetFlag(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripSource* _this);

    /// <summary>
    /// One overload takes a wide user name and the other takes none. Both return a bq pointer.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.bq* NtripTableGetSources(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripTable* _this,
      [MarshalAs(UnmanagedType.LPWStr), In] char* p_pszUserName);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.bq* NtripTableGetSources(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripTable* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte NtripSourceGetCharValue1(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripSource* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte NtripSourceGetCharValue2(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripSource* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* NtripSourceGetText1(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripSource* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* NtripSourceGetText2(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripSource* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* NtripSourceGetText3(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripSource* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* NtripSourceGetText4(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripSource* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* NtripSourceGetText5(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripSource* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* NtripSourceGetText6(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripSource* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* NtripSourceGetText7(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripSource* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* NtripSourceGetText8(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripSource* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static sbyte* NtripSourceGetText9(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripSource* _this);

    /// <summary>
    /// Searches by an ANSI mount name and a ushort port, and returns the same bq pointer type.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.bq* NtripTableFindSources(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripTable* _this,
      [MarshalAs(UnmanagedType.LPStr)] sbyte* p_pszMntName,
      ushort p_iPort);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CNtripTable* NtripTableConstruct([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CNtripTable* _this);

    /// <summary>
    /// RMC has four float getters plus a time getter.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float RmcGetFloatValue1(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CRMCString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float RmcGetFloatValue2(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CRMCString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float RmcGetFloatValue3(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CRMCString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static float RmcGetFloatValue4(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CRMCString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CNMEATime* RmcGetTime(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CRMCString* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CRMCString* RmcConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CRMCString* _this,
      [In] sbyte* p_pszValue);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CRMCString* RmcConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CRMCString* _this,
      [In, MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CRMCString* p_pstr);

    /// <summary>
    /// Writes the text form into the caller's CWString and returns its wide characters.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static char* DeviceModeToString(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceMode* _this,
      [In, MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CWString* p_f);

    /// <summary>
    /// The flow control, parity and stop bit enums are each marshalled as 4-byte integers in both
    /// directions.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void DeviceModeSetFlowControl(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceMode* _this,
      [MarshalAs(UnmanagedType.I4)] NativeBindings.CDeviceMode.FLOWCTRL p_e);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CDeviceMode.FLOWCTRL DeviceModeGetFlowControl(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceMode* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void DeviceModeSetParity(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceMode* _this,
      [MarshalAs(UnmanagedType.I4)] NativeBindings.CDeviceMode.PARITY p_e);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CDeviceMode.PARITY DeviceModeGetParity(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceMode* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void DeviceModeSetStopBits(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceMode* _this,
      [MarshalAs(UnmanagedType.I4)] NativeBindings.CDeviceMode.STOPBITS p_e);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CDeviceMode.STOPBITS DeviceModeGetStopBits(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceMode* _this);

    /// <summary>
    /// The data bits setter takes a plain byte, while the getter returns the DATABITS enum.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void DeviceModeSetDataBits(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceMode* _this,
      [MarshalAs(UnmanagedType.I1)] byte p_e);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CDeviceMode.DATABITS DeviceModeGetDataBits(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceMode* _this);

    /// <summary>
    /// The baud rate is a plain uint in both directions.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void DeviceModeSetBaudRate(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceMode* _this,
      uint p_u);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static uint DeviceModeGetBaudRate(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CDeviceMode* _this);

    /// <summary>
    /// The serial port name is passed as a wide string.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static void SerialModeSetPort([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CSerialMode* _this,
      [In, MarshalAs(UnmanagedType.LPWStr)] char* p_s);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static char* SerialModeGetPort([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CSerialMode* _this);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe extern static bool SerialModeIsValid([MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CSerialMode* _this);

    /// <summary>
    /// Default construct. The other SerialModeConstruct overload copies from p_serMode.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal unsafe extern static NativeBindings.CSerialMode* SerialModeConstruct(
      [MarshalAs(UnmanagedType.LPStruct)] NativeBindings.CSerialMode* _this);

}

/// <summary>
/// The managed helpers of the module: the licence key check and the bridges that raise the IPC client events.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// Checks a licence key against the data it licenses. `h` must already hold valid GCHandles for
    /// the alphabet, exponent and modulus, because both the decoder and the verifier read through
    /// them.
    /// </summary>
    [return: MarshalAs(UnmanagedType.I1)]
    internal static unsafe bool IsLicenseValid(CoreNET.CGSSimpleRSA* h, string data, string licKey, string appVersion)
    {
        // A null or empty data or licKey never reaches the decoder, and the method returns false.
        if (data != null && licKey != null && data.Length != 0 && licKey.Length != 0)
        {
            // Every '9' and every '-' is removed before decoding, so neither counts toward the
            // decoded length. A key such as "AB-CD" decodes as "ABCD".
            byte[] sig = DecodeBase32(h, licKey.Replace("9", "").Replace("-", ""));
            // The decoder returns null for a character outside the alphabet or for fewer than two
            // characters. If the stripped key is empty, the decoder returns a single zero byte
            // rather than null.
            if (sig == null)
                return false;

            // The decoder never returns an empty array, so sig[length - 1] below is always a valid
            // index.
            int length = sig.Length;

            // BigInteger reads a byte array as little-endian two's complement, so a high bit set
            // in the last byte would make the number negative. For example, {0x12, 0x9A} would
            // read as -26094, but with a zero byte appended it reads as 39442.
            if (sig[(length - 1)] > 127)
            {
                // Copies the signature into an array one byte longer. The extra byte stays zero
                // and becomes the new top byte.
                byte[] numArray2 = new byte[(length + 1)];

                for (int i = 0; i < length; i++)
                {
                    numArray2[i] = sig[i];
                }

                numArray2[length] = 0;
                sig = numArray2;
            }

            // Encoding.ASCII turns any non-ASCII character into '?', so two data strings that
            // differ only outside ASCII produce the same bytes.
            if (!VerifySignature(h, Encoding.ASCII.GetBytes(data), sig))
            {
                return false;
            }

            return true;
        }

        // Reached only when data or licKey is null or empty.
        return false;
    }


    /// <summary>
    /// Decodes text five bits per character into bytes, using the alphabet string held through h.
    /// It returns null when the input is too short or contains a character outside the alphabet.
    /// </summary>
    internal static unsafe byte[] DecodeBase32(CoreNET.CGSSimpleRSA* h, string b32Data)
    {
        byte[] data;
        // A null or empty input skips decoding and yields the one-byte array built in the else
        // branch.
        if ((b32Data != null) && (b32Data != string.Empty))
        {
            int index;
            int num2;
            int num3;
            int shift;
            int num5;
            int num6;
            int length;
            int num7;
            // Case is folded first, so the alphabet lookup sees only upper-case characters.
            string upper = b32Data.ToUpperInvariant();
            // The output holds only whole bytes. For example, 8 characters give 40 bits and 5
            // bytes, while 13 characters give 65 bits and 8 bytes, and the last bit is dropped.
            data = new byte[(upper.Length * 5) / 8];
            length = data.Length;
            // One character gives 5 bits, which is not a whole byte, so the output length is 0 and
            // null is returned.
            if (length == 0)
            {
                return null;
            }
            // num5 is the index of the input character, num2 counts the bits already taken from
            // that character, index is the output byte, and num3 counts the bits already placed in
            // that byte.
            num5 = 0;
            num2 = 0;
            index = 0;
            num3 = 0;
            do
            {
                // The alphabet string is fetched through the GCHandle on every pass, and a
                // character's value is its position in that string.
                num7 = GetStringFromHandle(&h->alphabet).IndexOf(upper[num5]);
                // A character missing from the alphabet ends the decode with null instead of a
                // partial result.
                if (num7 < 0)
                {
                    return null;
                }
                // Each step moves as many bits as both sides allow, taking whichever is smaller:
                // the bits left in the character or the room left in the byte. For example, with 2
                // bits left in the character and 8 bits of room, the step moves 2 bits.
                shift = Math.Min((int)(5 - num2), (int)(8 - num3));
                // The byte is shifted left to make room for the incoming bits. The cast to byte
                // drops anything pushed past bit 7.
                data[index] = (byte)(data[index] << shift);
                data[index] = (byte)(data[index] | (num7 >> ((5 - shift) - num2)));
                num3 += shift;
                // After eight bits the output byte is complete, so decoding moves on to the next
                // one.
                if (num3 >= 8)
                {
                    index++;
                    num3 = 0;
                }
                num2 += shift;
                // After five bits the character is used up, so the next character is read on the
                // following pass.
                if (num2 >= 5)
                {
                    num5++;
                    num2 = 0;
                }
            }
            while (index < length);
        }
        else
        {
            // A null or empty input is the only case that produces this single zero byte.
            data = new byte[1];
            data[0] = 0;
        }
        return data;
    }

    /// <summary>
    /// Verifies a signature by raising it to the exponent modulo the modulus. It then compares the
    /// first four bytes of the result with the FNV-1 hash of pCheckData.
    /// </summary>
    [return: MarshalAs(UnmanagedType.I1)]
    internal static unsafe bool VerifySignature(CoreNET.CGSSimpleRSA* h, byte[] pCheckData, byte[] pSignature)
    {
        byte[] bytes;
        // The caller has already padded pSignature with a zero byte when needed, so the value here
        // is never negative.
        BigInteger data = new BigInteger(pSignature);

        // The GCHandle targets are unboxed straight to BigInteger. A boxed value of any other type
        // throws InvalidCastException.
        BigInteger exp = (BigInteger)GetValueFromHandle(&h->exponent);
        BigInteger mod = (BigInteger)GetValueFromHandle(&h->modulus);

        // ModPow throws DivideByZeroException when the modulus is zero, and
        // ArgumentOutOfRangeException when the exponent is negative.
        BigInteger localInt = BigInteger.ModPow(data, exp, mod);

        // ToByteArray uses the shortest two's complement form, so the length is exactly 8 only for
        // values from 2^56 to 2^63 - 1. A value of 2^63 or more needs a ninth sign byte, and a
        // value below 2^56 needs fewer bytes, so both fail.
        byte[] y = localInt.ToByteArray();
        if ((y != null) && (y.Length == 8))
        {
            bytes = new byte[8];
            // BitConverter writes the 32-bit hash into bytes 0 to 3 in the machine's byte order.
            Buffer.BlockCopy((Array)BitConverter.GetBytes(ComputeFnvHash(h, pCheckData)), 0, bytes, 0, 4);
            bytes[5] = 0;
            // The epoch is built from the year constant. Together with the line below, it gives
            // the whole number of days from that epoch to the current local time.
            DateTime time = new DateTime(0x7d0, 1, 1);
            TimeSpan span = (TimeSpan)(DateTime.Now - time);
            // Only the low two bytes of the day count go into bytes 6 and 7. For example, on a
            // little-endian machine 9000 days, which is 0x2328, stores 0x28 then 0x23.
            Buffer.BlockCopy((Array)BitConverter.GetBytes(span.Days), 0, bytes, 6, 2);
            // Sums all eight bytes modulo 256. Byte 4 is still zero at this point, so it adds
            // nothing.
            byte num = 0;
            int index = 0;
            do
            {
                num = (byte)(bytes[index] + num);
                index++;
            }
            while (index < 8);
            // Byte 4 receives the negated sum, so the eight bytes then add up to 0 modulo 256. For
            // example, if the other bytes add up to 0x1F3, num is 0xF3 and byte 4 becomes 0x0D.
            bytes[4] = (byte)-num;
            // Reads only bytes 0 to 3 of each array as an Int32. The result's leading four bytes
            // must therefore equal the hash.
            return BitConverter.ToInt32(bytes, 0) == BitConverter.ToInt32(y, 0);
        }
        // Reached when the exponentiation result does not take exactly eight bytes.
        return false;
    }

    /// <summary>
    /// A 32-bit FNV-1 hash: each step multiplies first and then XORs in the next byte. For example,
    /// the single byte 0x61 ('a') hashes to 0x050C5D7E.
    /// </summary>
    internal static unsafe uint ComputeFnvHash(CoreNET.CGSSimpleRSA* h, byte[] pBytes)
    {
        // The hash starts from the FNV offset basis, so an empty array returns exactly this value.
        System.UInt32 uDigits = 0x811C9DC5u;  // 2166136261;
        for (int idx = 0; idx < pBytes.Length; ++idx)
        {
            // The multiply overflows 32 bits, and the (uint) cast keeps only the low 32 bits
            // before the next byte is mixed in.
            uDigits = ((uint)((pBytes[idx]) ^ ((uDigits) * (16777619))));
        }

        return uDigits;
    }
    /// <summary>
    /// Turns the IntPtr stored in the handle field back into a GCHandle and returns its target as a
    /// String. A zero handle throws InvalidOperationException, and a target of another type throws
    /// InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe String GetStringFromHandle(u* h)
    {
        IntPtr _local1 = h->handle;
        GCHandle _local = (GCHandle)_local1;
        String _local2 = (String)_local.Target;
        return _local2;

    }
    /// <summary>
    /// Frees the GCHandle behind the field, after which its target can be collected. The field must
    /// not be freed twice.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void FreeStringHandle(u* h)
    {
        {
            IntPtr _local1 = h->handle;
            GCHandle _local = (GCHandle)_local1;
            _local.Free();
        }
        // The field is zeroed so that a later read fails on a zero handle instead of resolving a
        // freed one.
        h->handle = IntPtr.Zero;
    }
    /// <summary>
    /// Returns the handle's target as a boxed value. VerifySignature then unboxes it to BigInteger.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe ValueType GetValueFromHandle(v* h)
    {
        IntPtr _local1 = h->handle;
        GCHandle _local = (GCHandle)_local1;
        ValueType _local2 = (ValueType)_local.Target;
        return _local2;
    }
    /// <summary>
    /// Replaces the target of a handle that already exists without allocating a new handle, and
    /// returns the same pointer so calls can be chained.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe v* SetHandleTarget(v* h, ValueType obj)
    {
        IntPtr _local1 = h->handle;
        GCHandle _local = (GCHandle)_local1;
        _local.Target = obj;
        return h;
    }
    /// <summary>
    /// Frees a value handle and zeroes the field, the same way FreeStringHandle does for strings.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void FreeValueHandle(v* h)
    {
        {
            IntPtr _local1 = h->handle;
            GCHandle _local = (GCHandle)_local1;
            _local.Free();
        }
        h->handle = IntPtr.Zero;
    }

    /// <summary>
    /// A native listener calls this when a sentence arrives. The handle that leads to the managed
    /// IpcNMEAClient sits 8 bytes into the listener, and the overloads below use the same offset.
    /// </summary>
    internal static unsafe void FireNmeaReceived(CoreNET.CNMEAListener* h, NativeBindings.CNMEAString* nmea)
    {
        // The listener is cast to a byte pointer so that the 8 is counted in bytes rather than in
        // listener-sized steps.
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        // A handle whose target is null gives a null client, and then the sentence is dropped
        // without raising an event.
        if (_local != null)
        {
            // Wraps the native sentence pointer in the managed NMEAString before raising the
            // event. The overloads that follow do the same with their own sentence types.
            _local.FireNMEAReceived(new NMEAString(nmea));
        }
    }
    internal static unsafe void FireNmeaReceived(CoreNET.CNMEAListener* h, NativeBindings.CGGAString* gga)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireNMEAReceived(new GGAString(gga));
        }
    }

    internal static unsafe void FireNmeaReceived(CoreNET.CNMEAListener* h, NativeBindings.CGSAString* gsa)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireNMEAReceived(new GSAString(gsa));
        }
    }

    internal static unsafe void FireNmeaReceived(CoreNET.CNMEAListener* h, NativeBindings.CGSTString* gst)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireNMEAReceived(new GSTString(gst));
        }
    }

    internal static unsafe void FireNmeaReceived(CoreNET.CNMEAListener* h, NativeBindings.CGSVString* gsv)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireNMEAReceived(new GSVString(gsv));
        }
    }

    internal static unsafe void FireNmeaReceived(CoreNET.CNMEAListener* h, NativeBindings.CHDTString* hdt)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireNMEAReceived(new HDTString(hdt));
        }
    }

    internal static unsafe void FireNmeaReceived(CoreNET.CNMEAListener* h, NativeBindings.CRMCString* rmc)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireNMEAReceived(new RMCString(rmc));
        }
    }

    internal static unsafe void FireNmeaReceived(CoreNET.CNMEAListener* h, NativeBindings.CNOVString* nov)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireNMEAReceived(new NOVString(nov));
        }
    }

    internal static unsafe void FireNmeaReceived(CoreNET.CNMEAListener* h, NativeBindings.CGLLString* gll)
    {
    }
    internal static unsafe void FireNmeaReceived(CoreNET.CNMEAListener* h, NativeBindings.CZDAString* zda)
    {
    }

    internal static unsafe void FireNmeaReceived(CoreNET.CNMEAListener* h, NativeBindings.CPTLString* ptl)
    {
    }

    /// <summary>
    /// A GSV sequence that the native side reports as complete is passed on through FireGSVComplete
    /// rather than the general received event.
    /// </summary>
    internal static unsafe void FireGsvComplete(CoreNET.CNMEAListener* h, NativeBindings.CGSVString* gsv)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireGSVComplete(new GSVString(gsv));
        }
    }

    /// <summary>
    /// The cast keeps the numeric value, so the native NMEATYPE and the managed NMEATypes must
    /// number their members alike. since is passed through unchanged.
    /// </summary>
    internal static unsafe void FireNmeaStringMissing(CNMEAListener* h, NativeBindings.CNMEAString.NMEATYPE nmeaType, uint since)
    {
        IpcNMEAClient _Ipc = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_Ipc != null)
        {
            _Ipc.FireNMEAStringMissing((NMEATypes)nmeaType, since);
        }
    }

    /// <summary>
    /// Turns a raw native data block into a string and raises it as received raw data for the given
    /// source.
    /// </summary>
    internal static unsafe void FireRawDataBlock(CRawListener* h, NativeBindings.DeviceSources.SOURCE dataSrc, NativeBindings.q* dataBlock)
    {

        IpcNMEAClient _Ipc = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_Ipc != null)
        {
            // Reads the data pointer stored 16 bytes into the block.
            sbyte* p = *(sbyte**)((byte*)dataBlock + 16);
            String sData;
            // Reads the byte count stored 8 bytes into the block, as an int.
            uint len = (uint)(*(int*)((byte*)dataBlock + 8));

            // The explicit length means embedded zero bytes are kept and no terminator is needed.
            // A length of 0 gives an empty string.
            sData = new String((sbyte*)p, 0, (int)len);
            // The source enum is converted by numeric value, as in FireNmeaStringMissing.
            _Ipc.FireRawDataReceived((EDeviceSources)dataSrc, sData);

        }
    }

    /// <summary>
    /// Raises one raw line that ends with a zero byte. wasBinary is passed through unchanged.
    /// </summary>
    internal static unsafe void FireRawLine(CRawListener* h, NativeBindings.DeviceSources.SOURCE dataSrc, [MarshalAs(UnmanagedType.LPStr)] sbyte* pszRawLine, [MarshalAs(UnmanagedType.I1)] bool wasBinary)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        // A null line pointer raises no event, just as a missing client does.
        if ((_local != null) && (pszRawLine != null))
        {
            sbyte* localPtr = pszRawLine;
            // The length is found by scanning for the terminating zero. The first-character test
            // skips the scan for an empty line.
            if (0 != *pszRawLine)
            {
                do
                {
                    localPtr += 1;
                }
                while (0 != *localPtr);
            }
            // The length is the distance from the start to the terminator. For example, "$GP"
            // followed by a zero gives 3, and an empty line gives 0.
            int length = (int)(((long)localPtr) - ((long)pszRawLine));
            _local.FireRawLineReceived((EDeviceSources)dataSrc, new string(pszRawLine, 0, length), wasBinary);
        }
    }

    /// <summary>
    /// A status listener reports a source being opened, and the source enum is converted by numeric
    /// value.
    /// </summary>
    internal static unsafe void FireNmeaStatusOpened(CNMEAStatusListener* h, NativeBindings.DeviceSources.SOURCE devSource)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireNMEAStatusOpened((EDeviceSources)devSource);
        }
    }

    internal static unsafe void FireNmeaStatusClosed(CNMEAStatusListener* h, NativeBindings.DeviceSources.SOURCE devSource)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireNMEAStatusClosed((EDeviceSources)devSource);
        }
    }

    /// <summary>
    /// since arrives as a uint and is passed through unchanged.
    /// </summary>
    internal static unsafe void FireNmeaDataMissing(CNMEAStatusListener* h, uint since)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireNMEADataMissing(since);
        }
    }

    internal static unsafe void FireCommPortDataInfo(CNMEAStatusListener* h)
    {
    }

    /// <summary>
    /// The read and send baud rates are passed through in that order.
    /// </summary>
    internal static unsafe void FireNmeaStatusBaudrates(CNMEAStatusListener* h, uint read, uint send)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireNMEAStatusBaudrates(read, send);
        }
    }

    /// <summary>
    /// Wraps the native command in the managed DeviceCommand and passes the native sendError code
    /// through unchanged.
    /// </summary>
    internal static unsafe void FireDevCommandSent(CDevCommandListener* h, NativeBindings.CDeviceCommand* cmd, uint sendError)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireDevCommandSent(new DeviceCommand(cmd), sendError);
        }
    }

    internal static unsafe void FireDevCommandGotAck(CDevCommandListener* h, NativeBindings.CDeviceCommand* cmd)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireDevCommandGotAck(new DeviceCommand(cmd));
        }
    }

    internal static unsafe void FireDevCommandGotNak(CDevCommandListener* h, NativeBindings.CDeviceCommand* cmd)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireDevCommandGotNak(new DeviceCommand(cmd));
        }
    }

    internal static unsafe void FireDevBoardDetected(CDevCommandListener* h, NativeBindings.CDeviceCommand* cmd)
    {
        IpcNMEAClient _local = GetIpcNmeaClient((ak*)((byte*)h + 8));
        if (_local != null)
        {
            _local.FireDevBoardDetected(new DeviceCommand(cmd));
        }
    }

    /// <summary>
    /// Resolves the handle field to its IpcNMEAClient. A null target returns null. A zero handle
    /// throws InvalidOperationException, and a target of another type throws InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe IpcNMEAClient GetIpcNmeaClient(ak* h)
    {
        IntPtr _local1 = h->handle;
        GCHandle _local = (GCHandle)_local1;
        IpcNMEAClient _local2 = (IpcNMEAClient)_local.Target;
        return _local2;
    }
    /// <summary>
    /// After the GCHandle is freed the client can be collected. Zeroing the field makes any later
    /// callback that reads it fail on a zero handle instead of resolving a freed one.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void FreeIpcClientHandle(ak* h)
    {
        {
            IntPtr _local1 = h->handle;
            GCHandle _local = (GCHandle)_local1;
            _local.Free();
        }
        h->handle = IntPtr.Zero;
    }

    /// <summary>
    /// Reads the first pointer-sized word of the struct and passes it to lr only when it is not
    /// zero. The overloads for am, an and ao that follow repeat this exactly.
    /// </summary>
    internal static unsafe void ReleaseHandle(NativeBindings.al* h)
    {
        var _param = *((nuint*)h);
        if (0 != _param)
        {
            lr(_param);
        }
    }
    internal static unsafe void ReleaseHandle(NativeBindings.am* h)
    {
        var _param = *((nuint*)h);
        if (0 != _param)
        {
            lr(_param);
        }
    }
    internal static unsafe void ReleaseHandle(NativeBindings.an* h)
    {
        var _param = *((nuint*)h);
        if (0 != _param)
        {
            lr(_param);
        }
    }
    internal static unsafe void ReleaseHandle(NativeBindings.ao* h)
    {
        var _param = *((nuint*)h);
        if (0 != _param)
        {
            lr(_param);
        }
    }
    /// <summary>
    /// Copies a native GUID into a System.Guid field by field, without marshalling the whole struct
    /// at once.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe System.Guid ToGuid(_GUID* guid)
    {
        // The layout is a uint at offset 0, ushorts at offsets 4 and 6, and eight single bytes
        // from 8 to 15. The three multi-byte fields are read in the machine's byte order.
        return new Guid(*(uint*)guid,
                       *(ushort*)((byte*)guid + 4),
                       *(ushort*)((byte*)guid + 6),
                       *((byte*)guid + 8), *((byte*)guid + 9),
                       *((byte*)guid + 10), *((byte*)guid + 11),
                       *((byte*)guid + 12), *((byte*)guid + 13),
                       *((byte*)guid + 14), *((byte*)guid + 15));
    }
}
