/*
 * Declares a dispatch-only COM view of a single command object. Every member is forwarded by the
 * runtime through IDispatch by its DispId, so no member has a managed body, and the numbers, not
 * the declaration order, decide what the server runs. Properties expose the command's identity,
 * kind flags and typed sub-command views. Methods read and write field text, expressions and
 * toggles, each addressed by an ENUM_FIELD_TYPES value plus a TypeIndex, and the Ex methods repeat
 * those calls with a trailing Content string. Strings cross as BSTRs, objects as VARIANTs and
 * bools as VARIANT_BOOL.
 */
namespace PCDLRN
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// ComImport with this GUID binds the declaration to an existing COM interface rather than a
    /// managed one. TypeIdentifier lets the runtime treat it as equivalent to any other declaration
    /// carrying the same GUID. The cast value 2 is ComInterfaceType.InterfaceIsIDispatch, so calls
    /// go through IDispatch::Invoke and vtable order does not matter, while changing the GUID or
    /// any DispId redirects or breaks calls.
    /// </summary>
    [ComImport, TypeIdentifier, InterfaceType((short) 2), Guid("FCCF1AEB-FA24-11D1-94DC-0060084043B5")]
    public interface ICommand
    {
        /// <summary>
        /// DispId 0 is DISPID_VALUE, so _ID is the object's default member for late-bound callers.
        /// It is a separate dispatch entry from ID at DispId 3, although both carry a string. The
        /// setter marshals the new value in as a BSTR.
        /// </summary>
        [DispId(0)]
        string _ID { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)] set; }

        /// <summary>
        /// Only a getter is declared, so Count is read-only from managed code, and assigning it
        /// does not compile.
        /// </summary>
        [DispId(1)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)] get; }

        [DispId(2)]
        ENUM_FEATURE_TYPES Feature { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)] get; }

        /// <summary>
        /// The getters of ID and _ID have no explicit return marshaling and rely on the COM default
        /// for string results, which is BSTR. TypeDescription and the later string properties state
        /// it explicitly.
        /// </summary>
        [DispId(3)]
        string ID { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)] set; }

        [DispId(4)]
        Application Application { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)] get; }

        [DispId(5)]
        Commands Parent { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)] get; }

        [DispId(6)]
        OBTYPE Type { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)] get; }

        /// <summary>
        /// From here, typed accessors return a more specific view of the command alongside a bool
        /// flag. For these first seven (DispIds 7 to 13) the matching flags sit together at 14 to
        /// 20, so AlignmentCommand 7 pairs with IsAlignment 14.
        /// </summary>
        [DispId(7)]
        AlignCmnd AlignmentCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)] get; }

        [DispId(8)]
        DimensionCmd DimensionCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)] get; }

        [DispId(9)]
        FeatCmd FeatureCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)] get; }

        [DispId(10)]
        ModalCmd ModalCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)] get; }

        [DispId(11)]
        MoveCmd MoveCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)] get; }

        [DispId(12)]
        FlowControlCmd FlowControlCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)] get; }

        /// <summary>
        /// BasicScanCommand and ScanCommand at DispId 69 both return IBasicScan, each marshaled as
        /// a plain COM interface pointer through MarshalAs Interface.
        /// </summary>
        [DispId(13)]
        IBasicScan BasicScanCommand { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(13)] get; }

        [DispId(14)]
        bool IsAlignment { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(14)] get; }

        [DispId(15)]
        bool IsFeature { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(15)] get; }

        [DispId(16)]
        bool IsBasicScan { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16)] get; }

        [DispId(17)]
        bool IsDimension { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(17)] get; }

        [DispId(18)]
        bool IsFlowControl { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(18)] get; }

        [DispId(19)]
        bool IsModal { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(19)] get; }

        [DispId(20)]
        bool IsMove { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(20)] get; }

        /// <summary>
        /// Marked can be read and written here, and the argument-free Mark method at DispId 0x20 is
        /// a separate dispatch entry.
        /// </summary>
        [DispId(21)]
        bool Marked { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(21)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(21)] set; }
        
        /// <summary>
        /// The properties jump from 21 to 33 because DispIds 22 to 32 belong to the methods below,
        /// from Next at 0x16 (22) through Mark at 0x20 (32). From 33 to 70 each accessor takes the
        /// odd DispId and its flag the next even one, for example CalibrationCommand 33 with
        /// IsCalibration 34.
        /// </summary>
        [DispId(33)]
        Calibration CalibrationCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(33)] get; }

        [DispId(34)]
        bool IsCalibration { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(34)] get; }

        [DispId(35)]
        Attach AttachCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(35)] get; }

        [DispId(36)]
        bool IsAttach { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(36)] get; }

        [DispId(37)]
        ExternalCommand ExternalCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(37)] get; }

        [DispId(38)]
        bool IsExternalCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(38)] get; }
        
        [DispId(39)]
        OPTIONPROBE OptionProbeCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(39)] get; }

        [DispId(40)]
        bool IsOptionProbe { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(40)] get; }

        [DispId(41)]
        LEAPFROG LeapfrogCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(41)] get; }

        [DispId(42)]
        bool IsLeapfrog { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(42)] get; }
        
        [DispId(43)]
        OptMotion OptMotionCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(43)] get; }

        [DispId(44)]
        bool IsOptMotion { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(44)] get; }

        [DispId(45)]
        ArrayIndex ArrayIndexCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(45)] get; }

        [DispId(46)]
        bool IsArrayIndex { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(46)] get; }

        [DispId(47)]
        FileIO FileIOCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(47)] get; }

        [DispId(48)]
        bool IsFileIOCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(48)] get; }

        [DispId(49)]
        TempComp TempCompCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(49)] get; }

        [DispId(50)]
        bool IsTempComp { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(50)] get; }
        
        [DispId(51)]
        DispMetaFile DisplayMetaFileCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(51)] get; }

        [DispId(52)]
        bool IsDisplayMetaFile { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(52)] get; }

        [DispId(53)]
        Comment CommentCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(53)] get; }

        [DispId(54)]
        bool IsComment { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(54)] get; }

        [DispId(55)]
        STATISTICS StatisticCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(55)] get; }

        [DispId(56)]
        bool IsStatistic { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(56)] get; }
        
        [DispId(57)]
        TRACEFIELD TraceFieldCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(57)] get; }

        [DispId(58)]
        bool IsTraceField { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(58)] get; }

        [DispId(59)]
        ActiveTip ActiveTipCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(59)] get; }

        [DispId(60)]
        bool IsActiveTip { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(60)] get; }

        [DispId(61)]
        LoadProbe LoadProbeCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(61)] get; }

        [DispId(62)]
        bool IsLoadProbe { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(62)] get; }
        
        [DispId(63)]
        DimFormat DimFormatCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(63)] get; }

        [DispId(64)]
        bool IsDimFormat { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(64)] get; }
        
        [DispId(65)]
        DimInfo DimInfoCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(65)] get; }

        [DispId(66)]
        bool IsDimInfo { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(66)] get; }
        
        [DispId(67)]
        LoadMachine LoadMachineCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(67)] get; }

        [DispId(68)]
        bool IsLoadMachine { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(68)] get; }
        
        [DispId(69)]
        IBasicScan ScanCommand { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(69)] get; }

        [DispId(70)]
        bool IsScan { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(70)] get; }
        
        /// <summary>
        /// The four flags from 71 to 74 have no paired accessor of their own in this interface.
        /// </summary>
        [DispId(71)]
        bool IsHit { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(71)] get; }

        [DispId(72)]
        bool IsMeasuredFeature { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(72)] get; }

        [DispId(73)]
        bool IsConstructedFeature { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(73)] get; }
        
        [DispId(74)]
        bool IsDCCFeature { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(74)] get; }

        /// <summary>
        /// SlaveArm, MasterArm (87) and BothArms (88) have no setters. The related calls are the
        /// methods SetSlaveArm, SetMasterArm and SetBothArms at 0x59, 90 and 0x5b, that is 89, 90
        /// and 91, which sit between BothArms and RecalculateINOUT at 92.
        /// </summary>
        [DispId(75)]
        bool SlaveArm { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(75)] get; }
        
        /// <summary>
        /// ShowIDOnCad and CopyMeasToNom are read-write. Their setters take the value In, as
        /// VARIANT_BOOL like every bool in this dispatch interface.
        /// </summary>
        [DispId(76)]
        bool ShowIDOnCad { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(76)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(76)] set; }
        
        [DispId(77)]
        bool CopyMeasToNom { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(77)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(77)] set; }
       
        /// <summary>
        /// The return is marshaled as a BSTR, so the caller receives a managed string copy of the
        /// text.
        /// </summary>
        [DispId(78)]
        string TypeDescription { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(78)] get; }
        
        /// <summary>
        /// DispIds 79 to 81, between TypeDescription at 78 and DataTypes at 82, belong to GetText
        /// (0x4f), PutText (80) and ReDraw (0x51).
        /// </summary>
        [DispId(82)]
        DataTypes DataTypes { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(82)] get; }

        [DispId(87)]
        bool MasterArm { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(87)] get; }

        [DispId(88)]
        bool BothArms { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(88)] get; }

        /// <summary>
        /// RecalculateINOUT and HasBreakpoint are plain read-write flags, and no method in this
        /// interface acts on them.
        /// </summary>
        [DispId(92)]
        bool RecalculateINOUT { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(92)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(92)] set; }

        [DispId(94)]
        bool HasBreakpoint { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(94)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(94)] set; }

        /// <summary>
        /// IPuid is marshaled as a BSTR in both directions.
        /// </summary>
        [DispId(97)]
        string IPuid { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(97)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(97)] set; }
        
        /// <summary>
        /// The count is read-write. CadPointerAdd at DispId 100 and CadPointerRemove at 0x65 (101)
        /// are separate dispatch calls.
        /// </summary>
        [DispId(99)]
        int CadPointerCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(99)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(99)] set; }
        
        [DispId(105)]
        int ItemIndex { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(105)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(105)] set; }

        /// <summary>
        /// Skipped, MissedHit and UnexpectedHit are read-only, while ExpectsMiss at 111 and
        /// TracksErrors at 108 accept writes.
        /// </summary>
        [DispId(107)]
        bool Skipped { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(107)] get; }

        [DispId(108)]
        bool TracksErrors { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(108)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(108)] set; }

        [DispId(109)]
        bool MissedHit { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(109)] get; }

        [DispId(110)]
        bool UnexpectedHit { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(110)] get; }

        [DispId(111)]
        bool ExpectsMiss { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(111)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(111)] set; }

        /// <summary>
        /// SlotType is a raw int with no enum type applied, so callers get the number exactly as
        /// the server reports it.
        /// </summary>
        [DispId(112)]
        int SlotType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(112)] get; }

        /// <summary>
        /// DimensionEndCommand returns the same DimensionCmd type as DimensionCommand at DispId 8,
        /// but it is a different dispatch entry.
        /// </summary>
        [DispId(113)]
        DimensionCmd DimensionEndCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(113)] get; }

        /// <summary>
        /// UserDefinedUniqueID is a single read-write int, separate from the two-part value filled
        /// by GetUniqueID.
        /// </summary>
        [DispId(114)]
        int UserDefinedUniqueID { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(114)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(114)] set; }

        /// <summary>
        /// IsToolkitCommand (116), ToolkitInternalCommands (127) and ToolkitParentCommand (132) are
        /// the toolkit members among the properties. ToolkitParentCommand returns a Command
        /// marshaled as an interface pointer.
        /// </summary>
        [DispId(116)]
        bool IsToolkitCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(116)] get; }

        [DispId(127)]
        ToolkitInternalCommands ToolkitInternalCommands { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(127)] get; }

        [DispId(128)]
        string DisplayID { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(128)] get; }
        
        [DispId(129)]
        Strategies Strategies { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(129)] get; }

        /// <summary>
        /// In the FCF pair the flag comes first (130) and the accessor second (131), the reverse of
        /// the 33 to 70 pattern.
        /// </summary>
        [DispId(130)]
        bool IsFCFCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(130)] get; }
        
        [DispId(131)]
        FCFCommand FCFCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(131)] get; }

        [DispId(132)]
        Command ToolkitParentCommand { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(132)] get; }

        /// <summary>
        /// CommandGUIDString returns text as a BSTR, not a Guid, so any parsing is left to the
        /// caller.
        /// </summary>
        [DispId(133)]
        string CommandGUIDString { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(133)] get; }

        /// <summary>
        /// The tolerance pair also puts the flag first (149, 150), while the blade pair at 151 and
        /// 152 puts the accessor first. These last four DispIds follow GetPrev at 0x94 (148).
        /// </summary>
        [DispId(149)]
        bool IsToleranceCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(149)] get; }
        
        [DispId(150)]
        ToleranceCommand ToleranceCommand { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(150)] get; }
        [DispId(151)]
        BladeScanCommand BladeScanCommand { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(151)] get; }

        [DispId(152)]
        bool IsBlade { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(152)] get; }

        /// <summary>
        /// Next and Prev return only a bool. GetNext and GetPrev at 0x93 and 0x94 (147, 148) return
        /// a Command instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x16)]
        bool Next();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x17)]
        bool Prev();

        /// <summary>
        /// Remove returns nothing, so no success flag comes back, and a failure HRESULT from the
        /// server surfaces as an exception.
        /// </summary>
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Remove();

        [DispId(0x19), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Dialog();

        /// <summary>
        /// Num is passed straight through as an int, and the result is marshaled as a COM interface
        /// pointer typed as Command.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1a)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Command Item(int Num);

        /// <summary>
        /// DialogObject is passed by reference, so the server may replace the caller's reference,
        /// and C# requires a variable here rather than a property or expression.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1b)]
        bool Dialog2([MarshalAs(UnmanagedType.Interface)] ref DmisDialog DialogObject);

        /// <summary>
        /// The pair FieldType and TypeIndex addresses one field. GetExpression, RemoveExpression,
        /// GetText, PutText, the toggle calls and the get_ field methods use the same addressing,
        /// so a given pair refers to one slot across all of them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1c)]
        bool SetExpression([In, MarshalAs(UnmanagedType.BStr)] string Expression, ENUM_FIELD_TYPES FieldType, int TypeIndex);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1d)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetExpression(ENUM_FIELD_TYPES FieldType, int TypeIndex);
        /// <summary>
        /// RemoveExpression's DispId 30 is written in decimal but is the same as 0x1e, placing it
        /// between GetExpression (0x1d = 29) and EXECUTE (0x1f = 31).
        /// </summary>
        [DispId(30), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RemoveExpression(ENUM_FIELD_TYPES FieldType, int TypeIndex);

        /// <summary>
        /// The runtime dispatches this call by DispId 0x1f, so only managed callers depend on the
        /// uppercase spelling.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1f)]
        bool EXECUTE();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x20)]
        void Mark();

        /// <summary>
        /// GetText uses 0x4f (79) and PutText uses decimal 80. Both address a field by DataType and
        /// TypeIndex.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x4f)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetText(ENUM_FIELD_TYPES DataType, int TypeIndex);

        /// <summary>
        /// The new text comes first and the field address after it, the same order SetExpression
        /// uses.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(80)]
        bool PutText([In, MarshalAs(UnmanagedType.BStr)] string NewVal, ENUM_FIELD_TYPES DataType, int TypeIndex);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x51)]
        void ReDraw();

        /// <summary>
        /// Both halves come back through ref parameters, so the caller must pass two initialized
        /// int variables, which the server overwrites.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x53)]
        void GetUniqueID(ref int HiPart, ref int LoPart);

        /// <summary>
        /// IsExpressionValid returns only a bool. SolveExpression at 0x55 (85) returns a Variable
        /// interface for the same kind of string argument.
        /// </summary>
        [DispId(0x54), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool IsExpressionValid([In, MarshalAs(UnmanagedType.BStr)] string Expression);

        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x55), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        Variable SolveExpression([In, MarshalAs(UnmanagedType.BStr)] string Expression);
        /// <summary>
        /// GetToggleString returns text, while SetToggleString at 0x5d (93) sets the toggle by an
        /// int ToggleIndex, not by text.
        /// </summary>
        [DispId(0x56), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetToggleString(ENUM_FIELD_TYPES DataType, int TypeIndex);

        [DispId(0x59), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool SetSlaveArm();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(90)]
        bool SetMasterArm();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x5b)]
        bool SetBothArms();

        /// <summary>
        /// ToggleIndex leads and the field address follows, so the argument order differs from
        /// PutText, where the value also leads but is a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x5d)]
        bool SetToggleString(int ToggleIndex, ENUM_FIELD_TYPES DataType, int TypeIndex);

        /// <summary>
        /// OptimizedSolveExpression has exactly SolveExpression's signature under its own DispId
        /// 0x5f (95). OptimizedSetExpression at 0x60 (96) does the same for SetExpression.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x5f)]
        Variable OptimizedSolveExpression([In, MarshalAs(UnmanagedType.BStr)] string Expression);

        [DispId(0x60), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool OptimizedSetExpression([In, MarshalAs(UnmanagedType.BStr)] string Expression, ENUM_FIELD_TYPES FieldType, int TypeIndex);

        /// <summary>
        /// The argument travels as a BSTR, and CadPointerRemove at 0x65 (101) returns a BSTR for
        /// the int index it is given.
        /// </summary>
        [DispId(100), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CadPointerAdd([In, MarshalAs(UnmanagedType.BStr)] string sNewValue);

        [DispId(0x65), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string CadPointerRemove(int index);
        /// <summary>
        /// The get_ prefix marks a property getter with parameters, which C# cannot declare by
        /// name. MarshalAs Struct maps object to a VARIANT, so the result arrives as whatever boxed
        /// type the VARIANT holds, and the caller must test or cast it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x66)]
        object get_GetFieldValue(ENUM_FIELD_TYPES DataType, int TypeIndex);

        /// <summary>
        /// get_HasField answers for a single DataType and TypeIndex pair through the same
        /// parameterized-getter form.
        /// </summary>
        [DispId(0x67), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool get_HasField(ENUM_FIELD_TYPES DataType, int TypeIndex);

        /// <summary>
        /// The toggle comes back as an int here, while GetToggleString returns the text for the
        /// same address.
        /// </summary>
        [DispId(0x68), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int get_GetToggleValue(ENUM_FIELD_TYPES DataType, int TypeIndex);

        /// <summary>
        /// The count is asked per DataType alone. get_GetDataTypeCountUniqueIndex at DispId 120
        /// also takes a TypeIndex.
        /// </summary>
        [DispId(0x6a), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int get_GetDataTypeCount(ENUM_FIELD_TYPES DataType);

        /// <summary>
        /// The bool argument has no marshaling attribute, so it crosses as VARIANT_BOOL, the
        /// default for this dispatch interface.
        /// </summary>
        [DispId(0x73), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void UpdateDimensionNominals(bool UpdateObjectText);
        /// <summary>
        /// The toolkit value is keyed by a BSTR and returned as a VARIANT. PutToolkitData takes the
        /// value first and the key second.
        /// </summary>
        [DispId(0x75), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetToolkitData([In, MarshalAs(UnmanagedType.BStr)] string sToolkitKey);
        [DispId(0x76), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool PutToolkitData([In, MarshalAs(UnmanagedType.Struct)] object Value, [In, MarshalAs(UnmanagedType.BStr)] string sToolkitKey);

        /// <summary>
        /// The argument is a VARIANT, so a managed string or a boxed int both marshal. Whether the
        /// server accepts the value is decided on its side, and the result is another Command.
        /// </summary>
        [DispId(0x77), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Command ToggleCommandType([In, MarshalAs(UnmanagedType.Struct)] object MinorWordOrToggleIndex);

        /// <summary>
        /// DispId 120 is written in decimal, the same as 0x78.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(120)]
        int get_GetDataTypeCountUniqueIndex(ENUM_FIELD_TYPES DataType, int TypeIndex);

        /// <summary>
        /// The bundle calls share StationIndex addressing: RemoveBundleInstance 0x79 (121),
        /// GetBundleInstance 0x7a (122) and AddBundleInstance 0x7b (123).
        /// </summary>
        [DispId(0x79), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool RemoveBundleInstance(int StationIndex);

        [DispId(0x7a), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Command GetBundleInstance(int StationIndex);

        [DispId(0x7b), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool AddBundleInstance(int StationIndex);

        /// <summary>
        /// CreateBundleFeatures takes no arguments and reports only a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7c)]
        bool CreateBundleFeatures();

        /// <summary>
        /// Unlike the Is flags above, IsBundledCommand is a method with its own DispId 0x7d (125),
        /// not a property.
        /// </summary>
        [DispId(0x7d), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool IsBundledCommand();

        /// <summary>
        /// Compute at 0x7e (126) takes no arguments and returns a bool, like EXECUTE.
        /// </summary>
        [DispId(0x7e), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Compute();

        /// <summary>
        /// From 0x86 (134) to 0x92 (146), each Ex member repeats an earlier field call with the
        /// same leading arguments plus a trailing Content BSTR. For example, SetExpressionEx
        /// mirrors SetExpression at 0x1c.
        /// </summary>
        [DispId(0x86), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool SetExpressionEx([In, MarshalAs(UnmanagedType.BStr)] string Expression, ENUM_FIELD_TYPES FieldType, int TypeIndex, [In, MarshalAs(UnmanagedType.BStr)] string Content);

        /// <summary>
        /// GetExpressionEx mirrors GetExpression (0x1d) with Content appended.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x87), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string GetExpressionEx(ENUM_FIELD_TYPES FieldType, int TypeIndex, [In, MarshalAs(UnmanagedType.BStr)] string Content);
        [DispId(0x88), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RemoveExpressionEx(ENUM_FIELD_TYPES FieldType, int TypeIndex, [In, MarshalAs(UnmanagedType.BStr)] string Content);

        /// <summary>
        /// GetTextEx and PutTextEx at 0x89 and 0x8a mirror GetText and PutText, keeping the new
        /// value first in the setter.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x89), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string GetTextEx(ENUM_FIELD_TYPES DataType, int TypeIndex, [In, MarshalAs(UnmanagedType.BStr)] string Content);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x8a)]
        bool PutTextEx([In, MarshalAs(UnmanagedType.BStr)] string NewVal, ENUM_FIELD_TYPES DataType, int TypeIndex, [In, MarshalAs(UnmanagedType.BStr)] string Content);

        /// <summary>
        /// The toggle pair at 0x8b and 0x8c keeps the non-Ex split: text comes back from the
        /// getter, and an int ToggleIndex goes into the setter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x8b)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetToggleStringEx(ENUM_FIELD_TYPES DataType, int TypeIndex, [In, MarshalAs(UnmanagedType.BStr)] string Content);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x8c)]
        bool SetToggleStringEx(int ToggleIndex, ENUM_FIELD_TYPES DataType, int TypeIndex, [In, MarshalAs(UnmanagedType.BStr)] string Content);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x8d)]
        bool OptimizedSetExpressionEx([In, MarshalAs(UnmanagedType.BStr)] string Expression, ENUM_FIELD_TYPES FieldType, int TypeIndex, [In, MarshalAs(UnmanagedType.BStr)] string Content);

        /// <summary>
        /// The result is a VARIANT, the same as get_GetFieldValue, so the same cast by the caller
        /// is needed.
        /// </summary>
        [DispId(0x8e), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_GetFieldValueEx(ENUM_FIELD_TYPES DataType, int TypeIndex, [In, MarshalAs(UnmanagedType.BStr)] string Content);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x8f)]
        bool get_HasFieldEx(ENUM_FIELD_TYPES DataType, int TypeIndex, [In, MarshalAs(UnmanagedType.BStr)] string Content);

        [DispId(0x90), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int get_GetToggleValueEx(ENUM_FIELD_TYPES DataType, int TypeIndex, [In, MarshalAs(UnmanagedType.BStr)] string Content);

        [DispId(0x91), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int get_GetDataTypeCountUniqueIndexEx(ENUM_FIELD_TYPES DataType, int TypeIndex, [In, MarshalAs(UnmanagedType.BStr)] string Content);

        /// <summary>
        /// Content follows DataType directly because this count, like get_GetDataTypeCount, takes
        /// no TypeIndex.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x92)]
        int get_GetDataTypeCountEx(ENUM_FIELD_TYPES DataType, [In, MarshalAs(UnmanagedType.BStr)] string Content);

        /// <summary>
        /// GetNext and GetPrev return a Command marshaled as an interface pointer, while Next and
        /// Prev at 0x16 and 0x17 return only a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x93)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Command GetNext();

        [DispId(0x94), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Command GetPrev();
    }
}
