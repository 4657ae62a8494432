/*
 * Exposes a dimension command of the host to managed code through IDispatch late binding. Every
 * member is reached by the DispId in its attribute, so the member names and their casing here play
 * no part in binding. Properties with setters, such as NOMINAL, Plus, Minus, AXIS, Feat1 to Feat3
 * and the datum references, write to the host object. Results such as Measured, Deviation, Min,
 * Max and OutTol have only getters. Evaluate and AddAxes take no arguments and return nothing,
 * while GetProfilePointInfos and GetReferencedFeature return data or commands that the host
 * produces.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PCDLRN
{
    /// <summary>
    /// The Guid identifies this interface to COM. Because of TypeIdentifier, other assemblies that
    /// embed an interface with this Guid see the same type, so the value must match the host
    /// exactly.
    /// </summary>
    [ComImport, Guid("EB3ECBD4-0B76-11D2-94F0-0060084043B5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface IDimensionCmd
    {
        /// <summary>
        /// DispIds run from 1 to 47 with no gaps, one per member. Renumbering any one of them sends
        /// calls to a different host member, or to none.
        /// </summary>
        [DispId(1)]
        double Angle { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] set; }
        /// <summary>
        /// Bonus, Deviation and DevAngle have getters only, so code that assigns to them does not
        /// compile.
        /// </summary>
        [DispId(2)]
        double Bonus { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; }
        [DispId(3)]
        double Deviation { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; }
        [DispId(4)]
        double DevAngle { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; }
        [DispId(5)]
        string ID { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] set; }
        [DispId(6)]
        string Feat1 { [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] set; }
        [DispId(7)]
        string Feat2 { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] set; }
        [DispId(8)]
        string Feat3 { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] set; }
        [DispId(9)]
        double Length { [MethodImpl(MethodImplOptions.InternalCall), DispId(9)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(9)] set; }
        /// <summary>
        /// NOMINAL binds through DispId 10. Renaming it in C# would change only the C# callers, not
        /// which host member is reached.
        /// </summary>
        [DispId(10)]
        double NOMINAL { [MethodImpl(MethodImplOptions.InternalCall), DispId(10)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(10)] set; }
        /// <summary>
        /// Max, Measured and Min are read-only, unlike Minus and Plus, which follow and can be set.
        /// </summary>
        [DispId(11)]
        double Max { [MethodImpl(MethodImplOptions.InternalCall), DispId(11)] get; }
        [DispId(12)]
        double Measured { [MethodImpl(MethodImplOptions.InternalCall), DispId(12)] get; }
        [DispId(13)]
        double Min { [MethodImpl(MethodImplOptions.InternalCall), DispId(13)] get; }
        [DispId(14)]
        double Minus { [MethodImpl(MethodImplOptions.InternalCall), DispId(14)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(14)] set; }
        [DispId(15)]
        double Plus { [MethodImpl(MethodImplOptions.InternalCall), DispId(15)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(15)] set; }
        [DispId(16)]
        double OutTol { [MethodImpl(MethodImplOptions.InternalCall), DispId(16)] get; }
        /// <summary>
        /// Parent returns a host object wrapped as Command, giving access to the members that type
        /// exposes.
        /// </summary>
        [DispId(17)]
        Command Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(17)] get; }
        /// <summary>
        /// AXIS and the later enum-typed properties take values of the PCDLRN enums named in their
        /// types. These values cross to the host as their underlying integers.
        /// </summary>
        [DispId(18)]
        ENUM_DIM_AXISTYPE AXIS { [MethodImpl(MethodImplOptions.InternalCall), DispId(18)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(18)] set; }
        [DispId(19)]
        bool GraphicalAnalysis { [MethodImpl(MethodImplOptions.InternalCall), DispId(19)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(19)] set; }
        [DispId(20)]
        bool TextualAnalysis { [MethodImpl(MethodImplOptions.InternalCall), DispId(20)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(20)] set; }
        [DispId(21)]
        double ArrowMultiplier { [MethodImpl(MethodImplOptions.InternalCall), DispId(21)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(21)] set; }
        [DispId(22)]
        ENUM_DIM_OUTPUTTYPE OutputMode { [MethodImpl(MethodImplOptions.InternalCall), DispId(22)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(22)] set; }
        [DispId(23)]
        ENUM_DIM_PERP_PARALLEL ParallelPerpendicular { [MethodImpl(MethodImplOptions.InternalCall), DispId(23)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(23)] set; }
        [DispId(24)]
        ENUM_DIM_RADIUS_TYPE RadiusType { [MethodImpl(MethodImplOptions.InternalCall), DispId(24)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(24)] set; }
        [DispId(25)]
        UNITTYPE Units { [MethodImpl(MethodImplOptions.InternalCall), DispId(25)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(25)] set; }
        [DispId(26)]
        ENUM_DIM_PROF_TYPE Profile { [MethodImpl(MethodImplOptions.InternalCall), DispId(26)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(26)] set; }
        [DispId(27)]
        ENUM_DIM_TP_MODIFIER TruePositionModifier { [MethodImpl(MethodImplOptions.InternalCall), DispId(27)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(27)] set; }
        [DispId(28)]
        ENUM_DIM_TP_USE_AXIS TruePosUseAxis { [MethodImpl(MethodImplOptions.InternalCall), DispId(28)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(28)] set; }
        /// <summary>
        /// AxisLetter, IsLocationAxis and IsTruePosAxis are getter-only, so they report on the
        /// dimension without letting a caller change it.
        /// </summary>
        [DispId(29)]
        string AxisLetter { [MethodImpl(MethodImplOptions.InternalCall), DispId(29)] get; }
        [DispId(30)]
        bool IsLocationAxis { [MethodImpl(MethodImplOptions.InternalCall), DispId(30)] get; }
        [DispId(31)]
        bool IsTruePosAxis { [MethodImpl(MethodImplOptions.InternalCall), DispId(31)] get; }
        /// <summary>
        /// Datum1, DATUM2 and Datum3 differ in casing only on the C# side. Each one binds by its
        /// own DispId, 32 to 34.
        /// </summary>
        [DispId(32)]
        string Datum1 { [MethodImpl(MethodImplOptions.InternalCall), DispId(32)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(32)] set; }
        [DispId(33)]
        string DATUM2 { [MethodImpl(MethodImplOptions.InternalCall), DispId(33)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(33)] set; }
        [DispId(34)]
        string Datum3 { [MethodImpl(MethodImplOptions.InternalCall), DispId(34)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(34)] set; }
        /// <summary>
        /// Five properties share the ENUM_DIM_TP_MATERIAL_CONDITION type: this one at DispId 35,
        /// and DimensionModifier plus the three datum modifiers at DispIds 37 to 40.
        /// </summary>
        [DispId(35)]
        ENUM_DIM_TP_MATERIAL_CONDITION TruePositionDatumModifier { [MethodImpl(MethodImplOptions.InternalCall), DispId(35)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(35)] set; }
        /// <summary>
        /// Evaluate takes no arguments and returns nothing, so a caller sees its effect only by
        /// reading properties afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(36)]
        void Evaluate();
        [DispId(37)]
        ENUM_DIM_TP_MATERIAL_CONDITION DimensionModifier { [MethodImpl(MethodImplOptions.InternalCall), DispId(37)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(37)] set; }
        [DispId(38)]
        ENUM_DIM_TP_MATERIAL_CONDITION Datum1Modifier { [MethodImpl(MethodImplOptions.InternalCall), DispId(38)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(38)] set; }
        [DispId(39)]
        ENUM_DIM_TP_MATERIAL_CONDITION Datum2Modifier { [MethodImpl(MethodImplOptions.InternalCall), DispId(39)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(39)] set; }
        [DispId(40)]
        ENUM_DIM_TP_MATERIAL_CONDITION Datum3Modifier { [MethodImpl(MethodImplOptions.InternalCall), DispId(40)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(40)] set; }
        /// <summary>
        /// AddAxes, like Evaluate, is void and takes no arguments. Any change it makes shows up
        /// only through the properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(41)]
        void AddAxes();
        [DispId(42)]
        bool IsProfileDimension { [MethodImpl(MethodImplOptions.InternalCall), DispId(42)] get; }
        /// <summary>
        /// ProfilePointInfoCount is a plain int from the host. This interface has no indexer for
        /// the point infos, only the bulk GetProfilePointInfos call.
        /// </summary>
        [DispId(43)]
        int ProfilePointInfoCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(43)] get; }
        /// <summary>
        /// The return is marshalled as a VARIANT (UnmanagedType.Struct) and surfaced as object, so
        /// callers must inspect or cast it. Its arguments are passed as an ENUM_POINT_INFO_TYPES
        /// value, an FDATA_COORDSYS value and a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(44)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProfilePointInfos(ENUM_POINT_INFO_TYPES InfoType, FDATA_COORDSYS CoordSystem, [MarshalAs(UnmanagedType.BStr)] string Alignment);
        /// <summary>
        /// Angle2DToFrom and Angle2DSupplemental are typed int rather than bool or enum. The
        /// declaration therefore accepts any integer, and range checking rests with the host.
        /// </summary>
        [DispId(45)]
        int Angle2DToFrom { [MethodImpl(MethodImplOptions.InternalCall), DispId(45)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(45)] set; }
        [DispId(46)]
        int Angle2DSupplemental { [MethodImpl(MethodImplOptions.InternalCall), DispId(46)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(46)] set; }
        /// <summary>
        /// GetReferencedFeature returns a COM interface pointer wrapped as Command. Num is an int
        /// that is not range-checked on the managed side.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(47)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Command GetReferencedFeature(int Num);
    }
}
