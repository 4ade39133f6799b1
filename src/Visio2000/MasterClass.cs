/*
 * Wraps a COM master object as a .NET class. Every method is extern, so each call is forwarded by
 * the runtime to the COM object, with arguments converted as each parameter's MarshalAs attribute
 * directs. Drawing, dropping, importing and inserting return the new shape as a Shape interface
 * pointer, while the window, open and shortcut calls return Window, Master and MasterShortcut
 * wrappers. The formula and result methods share one pattern: a SAFEARRAY of shorts goes in, and
 * SAFEARRAYs of VARIANT come back out or are passed in. Events are reached through EMaster_Event.
 */
namespace Visio2000 {
  using System;
  using System.Runtime.InteropServices;
  
  /// <summary>
  /// ClassInterface 0 is ClassInterfaceType.None, so no class interface is generated and calls go
  /// through IVMaster and Master. ComSourceInterfaces names the outgoing event interface, and its
  /// trailing null ends the name list; this is what lets handlers attach through EMaster_Event.
  /// </summary>
  [ComImport()]
  [Guid("000D0A04-0000-0000-C000-000000000046")]
  [ClassInterface(((short)(0)))]
  [ComSourceInterfaces("Visio2000.EMaster\0")]
  public class MasterClass : IVMaster, Master, EMaster_Event {
    
    // The following extern methods were imported using attributes:
    [DispId(12)]
    public virtual extern void Delete();
    
    /// <summary>
    /// ObjectToDrop is marshaled as a plain IUnknown rather than a typed interface, while the
    /// position travels as two doubles.
    /// </summary>
    [DispId(16)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Shape Drop([In()] [MarshalAs(UnmanagedType.IUnknown)] object ObjectToDrop, [In()] double xPos, [In()] double yPos);
    
    [DispId(17)]
    public virtual extern void CenterDrawing();
    
    /// <summary>
    /// DrawLine, DrawRectangle and DrawOval each take the two corner coordinates as four separate
    /// doubles and return the created shape as a Shape interface.
    /// </summary>
    [DispId(20)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Shape DrawLine([In()] double xLeft, [In()] double yTop, [In()] double xRight, [In()] double yBottom);
    
    [DispId(21)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Shape DrawRectangle([In()] double xLeft, [In()] double yTop, [In()] double xRight, [In()] double yBottom);
    
    [DispId(22)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Shape DrawOval([In()] double xLeft, [In()] double yTop, [In()] double xRight, [In()] double yBottom);
    
    /// <summary>
    /// xyArray is passed by reference as a SAFEARRAY whose elements are VT_R8 doubles and is marked
    /// as input; Tolerance and Flags go by value.
    /// </summary>
    [DispId(23)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Shape DrawSpline([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] xyArray, [In()] double Tolerance, [In()] short Flags);
    
    /// <summary>
    /// Same array marshaling as DrawSpline, with degree taking the place of the tolerance.
    /// </summary>
    [DispId(24)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Shape DrawBezier([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] xyArray, [In()] short degree, [In()] short Flags);
    
    [DispId(25)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Shape DrawPolyline([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] xyArray, [In()] short Flags);
    
    [DispId(26)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Shape Import([In()] [MarshalAs(UnmanagedType.BStr)] string FileName);
    
    [DispId(27)]
    public virtual extern void Export([In()] [MarshalAs(UnmanagedType.BStr)] string FileName);
    
    [DispId(28)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Shape InsertFromFile([In()] [MarshalAs(UnmanagedType.BStr)] string FileName, [In()] short Flags);
    
    [DispId(29)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Shape InsertObject([In()] [MarshalAs(UnmanagedType.BStr)] string ClassOrProgID, [In()] short Flags);
    
    [DispId(30)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Window OpenDrawWindow();
    
    [DispId(31)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Window OpenIconWindow();
    
    [DispId(32)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Master Open();
    
    [DispId(33)]
    public virtual extern void Close();
    
    /// <summary>
    /// The objects go in as a SAFEARRAY of VARIANT and the coordinates as a SAFEARRAY of doubles.
    /// IDArray is an out parameter, so the COM side allocates it and any array the caller held
    /// beforehand is not sent.
    /// </summary>
    [DispId(34)]
    public virtual extern System.Int16 DropMany([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref object[] ObjectsToInstance, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] xyArray, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2)] out short[] IDArray);
    
    /// <summary>
    /// SID_SRCStream goes in as a SAFEARRAY of shorts, and formulaArray comes back as a newly
    /// allocated SAFEARRAY of VARIANT.
    /// </summary>
    [DispId(35)]
    public virtual extern void GetFormulas([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2)] ref System.Int16[] SID_SRCStream, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] out object[] formulaArray);
    
    /// <summary>
    /// UnitsNamesOrCodes is a VARIANT array, so each element can carry either a string or a number,
    /// and resultArray is allocated on return.
    /// </summary>
    [DispId(36)]
    public virtual extern void GetResults([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2)] ref short[] SID_SRCStream, [In()] short Flags, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref object[] UnitsNamesOrCodes, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] out object[] resultArray);
    
    /// <summary>
    /// Every array here is input: the short stream and a VARIANT array of formulas, with the short
    /// result passed back unchanged from the COM call.
    /// </summary>
    [DispId(37)]
    public virtual extern System.Int16 SetFormulas([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2)] ref short[] SID_SRCStream, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref object[] formulaArray, [In()] short Flags);
    
    [DispId(38)]
    public virtual extern System.Int16 SetResults([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2)] ref short[] SID_SRCStream, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref object[] UnitsNamesOrCodes, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref object[] resultArray, [In()] short Flags);
    
    [DispId(40)]
    public virtual extern void ImportIcon([In()] [MarshalAs(UnmanagedType.BStr)] string FileName);
    
    /// <summary>
    /// TypeLibFunc 64 is the hidden flag, so browsers built from the type library do not list this
    /// member, though it stays callable.
    /// </summary>
    [TypeLibFunc(((short)(64)))]
    [DispId(41)]
    public virtual extern void ExportIconTransparentAsBlack([In()] [MarshalAs(UnmanagedType.BStr)] string FileName, [In()] short Flags);
    
    [DispId(42)]
    public virtual extern void Layout();
    
    /// <summary>
    /// The four bounds come back through out doubles that the callee fills in; no array is
    /// allocated.
    /// </summary>
    [DispId(43)]
    public virtual extern void BoundingBox([In()] short Flags, out double lpr8Left, out double lpr8Bottom, out double lpr8Right, out double lpr8Top);
    
    [DispId(53)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern MasterShortcut CreateShortcut();
    
    /// <summary>
    /// This has the same parameters and marshaling as DropMany but is bound to a different dispatch
    /// identifier.
    /// </summary>
    [DispId(55)]
    public virtual extern System.Int16 DropManyU([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref object[] ObjectsToInstance, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] xyArray, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2)] out short[] IDArray);
    
    [DispId(56)]
    public virtual extern void GetFormulasU([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2)] ref System.Int16[] SID_SRCStream, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] out object[] formulaArray);
    
    /// <summary>
    /// weights is an optional VARIANT; when a C# caller leaves it out, Type.Missing is passed and
    /// marshaled as an omitted argument.
    /// </summary>
    [DispId(57)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Shape DrawNURBS([In()] short degree, [In()] short Flags, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] xyArray, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] knots, [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object weights);
    
    /// <summary>
    /// TransparentRGB behaves like the optional weights argument of DrawNURBS: it is a VARIANT that
    /// may be omitted.
    /// </summary>
    [DispId(58)]
    public virtual extern void ExportIcon([In()] [MarshalAs(UnmanagedType.BStr)] string FileName, [In()] short Flags, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object TransparentRGB);
  }
}
