using PCDLRN;
using System.Runtime.InteropServices;

namespace LORROTIX.Pcdmis.Dimensions.Helpers
{

    /// <summary>
    /// Provides utility methods for working with PC-DMIS commands and field types.
    /// </summary>
    internal static class Helper
    {

        /// <summary>
        /// The comparison is exact and case-sensitive, so only M and TP count as a main axis.
        /// </summary>
        internal static bool CheckIsMainAxis(string axisLetter) =>
            axisLetter == "M" || axisLetter == "TP";

        /// <summary>
        /// This gives the type name for non-M rows of multi-axis legacy dimensions. Matching is
        /// case-sensitive, and any unlisted letter gives UNKNOWN.
        /// </summary>
        internal static string DimensionAxisType(string axisLetter) => axisLetter switch
        {
            "X" => "DIMENSION_TRUE_X_LOCATION",
            "Y" => "DIMENSION_TRUE_Y_LOCATION",
            "Z" => "DIMENSION_TRUE_Z_LOCATION",
            "PR" => "DIMENSION_TRUE_PR_LOCATION",
            "PA" => "DIMENSION_TRUE_PA_LOCATION",
            "D1" => "DIMENSION_TRUE_D1_LOCATION",
            "D2" => "DIMENSION_TRUE_D2_LOCATION",
            "D3" => "DIMENSION_TRUE_D3_LOCATION",
            "DF" => "DIMENSION_TRUE_DF_LOCATION",
            "D" => "DIMENSION_TRUE_DIAM_LOCATION",
            "RN" => "DIMENSION_TRUE_ROUNDNESS_LOCATION",
            _ => "UNKNOWN"
        };

        /// <summary>
        /// A null command or a blank ID gives an empty symbol without reading the GDT field.
        /// </summary>
        internal static string DimSymbol(Command _cmmd) =>
            _cmmd == null || string.IsNullOrWhiteSpace(_cmmd.ID)
                ? string.Empty
                : _cmmd.GetText(ENUM_FIELD_TYPES.GDT_SYMBOL, 0);


        /// <summary>
        /// Determines the geometric dimensioning and tolerancing (GDT) symbol associated with the specified dimension type.
        /// </summary>
        /// <remarks>
        /// This method is useful when displaying dimension information in user interfaces or reports, as it
        /// provides a standardized symbolic representation for each supported dimension type. Each symbol
        /// corresponds to a standard notation used in engineering drawings and documentation. When adding new
        /// dimension types, extend the method to ensure all relevant cases are covered.
        /// </remarks>
        /// <param name="oType">The dimension type to evaluate. Valid values are represented by the <see cref="OBTYPE"/> type.</param>
        /// <returns>A string containing the symbol that represents the specified dimension type. Returns a default
        /// symbol if the dimension type is unrecognized.</returns>
        internal static string DimSymbolByType(OBTYPE oType) => oType.ToString() switch
        {
            "ANGULARITY" or "DIMENSION_ANGULARITY" => "[⌧]",
            "PERPENDICULARITY" or "DIMENSION_PERPENDICULARITY" => "[⌨]",
            "FLATNESS" or "DIMENSION_FLATNESS" or "DIMENSION_FLATNESS_LOCATION" or "DIMENSION_TRUE_FLATNESS_LOCATION" => "[⌡]",
            "PROFILE" or "PROFILE_SURFACE" or "DIMENSION_PROFILE" or "DIMENSION_PROFILE_SURFACE" => "[⌥]",
            "ROUNDNESS" or "CIRCULARITY" or "DIMENSION_ROUNDNESS" or "DIMENSION_ROUNDNESS_LOCATION" or "DIMENSION_TRUE_ROUNDNESS_LOCATION" => "[⌢]",
            "PARALLELISM" or "DIMENSION_PARALLELISM" => "[〈]",
            "CYLINDRICITY" or "DIMENSION_CYLINDRICITY" => "[⌣]",
            "DIMENSION_RUNOUT" or "CIRCULAR_RUNOUT" or "DIMENSION_CIRCULAR_RUNOUT" or "RUNOUT" => "[⌭]",
            "SYMMETRY" or "DIMENSION_SYMMETRY" => "[⌬]",
            "POSITION" or "DIMENSION_TRUE_DIAM_LOCATION" => "[〉]",
            "PROFILE_LINE" or "DIMENSION_PROFILE_LINE" => "[⌤]",
            "DIMENSION_D_LOCATION" or "DIMENSION_TRUE_D1_LOCATION" or "DIMENSION_TRUE_D2_LOCATION" or "DIMENSION_TRUE_D3_LOCATION" or "DIMENSION_TRUE_DF_LOCATION" => @"⌕",
            "CONCENTRICITY" or "DIMENSION_CONCENTRICITY" => "[⌫]",
            "COAXIALITY" or "DIMENSION_COAXIALITY" => "[⌶]",
            "SIZE" => @"⌛",
            "TOTAL_RUNOUT" or "DIMENSION_TOTAL_RUNOUT" => "[⌮]",
            "STRAIGHTNESS" or "DIMENSION_STRAIGHTNESS_LOCATION" or "DIMENSION_TRUE_STRAIGHTNESS_LOCATION" => "[⌠]",
            "THICKNESS_GAGE" => @"⍕",
            "READ_TEMPERATURE" or "PART_TEMPERATURE" or "X_TEMPERATURE" or "Y_TEMPERATURE" or "Z_TEMPERATURE" => @"⌿",
            "DIMENSION_A_LOCATION" => @"⌘",
            "DIMENSION_2D_ANGLE" => @"2D ⌘",
            "DIMENSION_3D_ANGLE" => @"3D ⌘",
            "CALIPER" or "DISTANCE_GAGE" => @"⌞",
            "DIMENSION_2D_DISTANCE" => @"2D ⭰⭲",
            "DIMENSION_3D_DISTANCE" => @"3D ⭰⭲",
            "DIMENSION_KEYIN" => @"⌝",
            _ => @"⌜",
        };

        /// <summary>
        /// Maps a raw PC-DMIS minus tolerance to the desired display convention.
        /// </summary>
        /// <param name="rawMinusTol">The value returned by PCDLRN (often treated as the magnitude).</param>
        /// <param name="minusTolShowNegative">
        /// If true, the raw value is kept (e.g. -2.0 stays -2.0).  
        /// If false, the sign is inverted (e.g. -2.0 → 2.0).
        /// </param>
        /// <param name="zeroEpsilon">Tolerance below which the value is considered zero.</param>
        public static double MapLtol(double rawMinusTol, bool minusTolShowNegative, double zeroEpsilon = 1e-12)
        {
            // The sign is chosen first and the zero check is applied after. With the flag false,
            // 0.25 gives -0.25, -2.0 gives 2.0, and 5e-13 or -0 gives 0.0.
            double mapped = minusTolShowNegative ? rawMinusTol : -rawMinusTol;

            // smooth out floating noise near zero
            if (Math.Abs(mapped) <= zeroEpsilon)
                return 0.0;

            return mapped;
        }
        
    }


    /// <summary>
    /// Represents the unique identifier parts of a PC-DMIS command.
    /// </summary>
    public class PcdUniqueId
    {
        /// <summary>
        /// Primary identifier component (high part).
        /// </summary>
        public int Hi { get; private set; }

        /// <summary>
        /// Secondary identifier component (low part).
        /// </summary>
        public int Lo { get; private set; }

        /// <summary>
        /// Leaves both parts at zero.
        /// </summary>
        public PcdUniqueId() { }

        public PcdUniqueId(Command cmmd)
        {

            // Both parts start at zero because ref arguments must be assigned first. They stay
            // zero when the command is null, matching the parameterless constructor.
            int high = 0;
            int low = 0;

            if (cmmd != null)
                cmmd.GetUniqueID(ref high, ref low);

            Hi = high;
            Lo = low;

        }

        /// <returns>A string showing the high and low IDs.</returns>
        public override string ToString() => $"Hight part {Hi}, Low part {Lo}";


    }
}
