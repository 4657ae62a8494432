/*
 * Declares a late-bound COM view of a tolerance command object: every member is reached through
 * IDispatch by its DispId, so the managed side holds no implementation and each call crosses into
 * the COM server. Read-only properties expose counts, identifiers, flags and a specification
 * string. Methods taking one int fetch per-item text and double values, and methods taking two
 * ints take a segment and a feature index. Nothing is cached on the managed side, so each read
 * asks the COM object again and can differ from an earlier read if that object has changed
 * meanwhile.
 */
namespace PCDLRN {
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    #pragma warning disable CS0108 // disable naming conflict warning

    /// IToleranceCommand
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("5B1FB875-BF48-494D-A526-3183D7EA7CF4")]
    [ComImport()]
    public interface IToleranceCommand {
        /// <summary>
        /// The DispId, not the member name or its place in the interface, selects what
        /// IDispatch::Invoke runs. The getter repeats the same number, and changing either one
        /// would quietly call a different COM member.
        /// </summary>
        [DispId(1)]
        Application Application {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(2)]
        Command Parent {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(3)]
        string ID {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Counts are int properties with no setter, so C# can only read them. Nothing in this
        /// interface ties them to the indexes the methods below accept.
        /// </summary>
        [DispId(4)]
        int SegmentCount {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(5)]
        int FeatureCount {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// DispIds jump from 5 to 8 here and later to 57. Gaps and out-of-order numbers do no harm,
        /// because dispatch looks members up by number and not by slot order.
        /// </summary>
        [DispId(8)]
        int SizeCount {
            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Property strings carry no MarshalAs, yet they still arrive as BSTR, the default for
        /// strings in COM interop. They therefore match the string methods below that are marked
        /// BStr explicitly.
        /// </summary>
        [DispId(12)]
        string gdtSymbol {
            [DispId(12)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(13)]
        bool ReportDatumFeaturesOfSize {
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(14)]
        bool ReportLocalSize {
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(15)]
        string ReportUnits {
            [DispId(15)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(17)]
        bool AreResultsReadyToReport {
            [DispId(17)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(18)]
        bool EvaluationSucceeded {
            [DispId(18)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(32)]
        string SpecificationString {
            [DispId(32)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// This sits at DispId 57, apart from SizeCount at 8. The two are separate dispatch
        /// members, and neither is computed from the other on the managed side.
        /// </summary>
        [DispId(57)]
        int SizeCountCombined {
            [DispId(57)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The BStr return attribute makes the runtime turn the returned BSTR into a managed
        /// string.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string FeatureID(int index);

        /// <summary>
        /// The type comes back as a bare int with no enum applied here, so callers must interpret
        /// the number themselves.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int FeatureType(int index);

        /// <summary>
        /// This takes an index and returns a count, so it gives one count per item, unlike the
        /// parameterless count properties above.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int DatumSizeCount(int index);

        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int SegmentSummaryAxisCount(int index);

        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ReferenceID(int index);

        [DispId(16)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SizeAxis(int index);

        /// <summary>
        /// The Size methods from here to DispId 29 share one int index parameter. Each is a
        /// separate dispatch call, so reading the nominal, tolerances and measured values for one
        /// index costs one COM round trip per value.
        /// </summary>
        [DispId(19)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SizeNominal(int index);

        [DispId(20)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SizePlusTol(int index);

        [DispId(21)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SizeMinusTol(int index);

        /// <summary>
        /// These two text members return BSTR strings for the same index that the neighbouring
        /// double members take. Text and number for one index need two separate calls.
        /// </summary>
        [DispId(22)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SizeUpperText(int index);

        [DispId(23)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SizeLowerText(int index);

        [DispId(24)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SizeUpperMeasured(int index);

        [DispId(25)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SizeLowerMeasured(int index);

        [DispId(26)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SizeUpperDeviation(int index);

        [DispId(27)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SizeLowerDeviation(int index);

        [DispId(28)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SizeUpperOutOfTol(int index);

        [DispId(29)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SizeLowerOutOfTol(int index);

        [DispId(30)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SegmentAxis(int index);

        [DispId(31)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SegmentCallout(int index);

        /// <summary>
        /// From here to DispId 49, each method takes two ints passed by position, segment first and
        /// then Feature. Swapping the arguments still compiles because both are int, and the COM
        /// side would then read a different entry.
        /// </summary>
        [DispId(33)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SegmentDimNominal(int segment, int Feature);

        [DispId(34)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SegmentDimMeasured(int segment, int Feature);

        [DispId(35)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SegmentDimPlusTol(int segment, int Feature);

        [DispId(36)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SegmentDimMinusTol(int segment, int Feature);

        [DispId(37)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SegmentDimDeviation(int segment, int Feature);

        [DispId(38)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SegmentDimMax(int segment, int Feature);

        [DispId(39)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SegmentDimMin(int segment, int Feature);

        [DispId(40)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SegmentDimBonus(int segment, int Feature);

        [DispId(41)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SegmentDimOutTol(int segment, int Feature);

        [DispId(42)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SegmentDimDevAngle(int segment, int Feature);

        /// <summary>
        /// This is the only string member in the two-index run. It is marshalled as BSTR like the
        /// single-index string methods.
        /// </summary>
        [DispId(43)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SummaryAxis(int segment, int Feature);

        [DispId(44)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SummaryNominal(int segment, int Feature);

        [DispId(45)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SummaryMeasured(int segment, int Feature);

        [DispId(46)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SummaryPlusTol(int segment, int Feature);

        [DispId(47)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SummaryMinusTol(int segment, int Feature);

        [DispId(48)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SummaryDeviation(int segment, int Feature);

        [DispId(49)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SummaryOutTol(int segment, int Feature);

        /// <summary>
        /// DispIds 50 to 56 form a single-index group: one string identifier followed by six
        /// doubles. The same index goes to each, and nothing here checks it against any count
        /// property.
        /// </summary>
        [DispId(50)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string DatumFosId(int index);

        [DispId(51)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double DatumFosNominal(int index);

        [DispId(52)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double DatumFosMeasured(int index);

        [DispId(53)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double DatumFosPlusTol(int index);

        [DispId(54)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double DatumFosMinusTol(int index);

        [DispId(55)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double DatumFosDeviation(int index);

        [DispId(56)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double DatumFosOutTol(int index);

        /// <summary>
        /// DispIds 58 to 61 take one index and return one text and three doubles, without the upper
        /// and lower split used by DispIds 22 to 29.
        /// </summary>
        [DispId(58)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SizeText(int index);

        [DispId(59)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SizeMeasured(int index);

        [DispId(60)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SizeDeviation(int index);

        [DispId(61)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double SizeOutOfTol(int index);
    }
}
