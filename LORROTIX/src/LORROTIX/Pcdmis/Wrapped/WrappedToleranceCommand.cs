/*
 * Exposes a PC-DMIS tolerance command through the IToleranceCommand interface. The constructor
 * reads the ToleranceCommand object from a Command once and keeps it in the single field tolCmd.
 * Every property and method then reads straight through to that object, so each call returns
 * whatever PC-DMIS holds at that moment. Index, segment and feature arguments are passed on
 * unchanged, with no range check in this class. The unique identifier is built from the tolerance
 * command's parent Command, and ToString joins the ID with the tolerance symbol.
 */
using LORROTIX.Pcdmis.Dimensions.Helpers;
using PCDLRN;
using System.ComponentModel;

namespace LORROTIX.Pcdmis.Wrapped
{
    /// <summary>
    /// Wrapped PC-DMIS Tolerance command.
    /// </summary>
    public class WrappedToleranceCommand : IToleranceCommand
    {
        /// <summary>
        /// Do not expose internal PC-DMIS Command to .NET
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly ToleranceCommand tolCmd;

        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedToleranceCommand"/> class.
        /// </summary>
        public WrappedToleranceCommand(Command _cmd)
        {
            // Reading ToleranceCommand here binds the wrapper to one tolerance object for its
            // whole life. Because _cmd is dereferenced without a null check, a null Command throws
            // a NullReferenceException at construction rather than on first use.
            tolCmd = _cmd.ToleranceCommand;
        }
        /// <summary>
        /// Gets the unique PC-DMIS dimenension identifier (read from TOLERANCE::PARENT).
        /// </summary>
        /// <value>
        /// The unique PC-DMIS identifier.
        /// </value>
        public PcdUniqueId UId => new(tolCmd.Parent);
        /// <summary>
        /// Gets the Application object.
        /// </summary>
        public Application Application => tolCmd.Application;
        /// <summary>
        /// Gets the Command object type.
        /// </summary>
        public Command Parent => tolCmd.Parent;
        /// <summary>
        /// Gets the ID of the tolerance command.
        /// </summary>
        public string ID => tolCmd.ID;
        /// <summary>
        /// Gets the number of segments.
        /// </summary>
        public int SegmentCount => tolCmd.SegmentCount;
        /// <summary>
        /// Gets the number of features.
        /// </summary>
        public int FeatureCount => tolCmd.FeatureCount;
        /// <summary>
        /// Gets the number of sizes for each feature.
        /// </summary>
        public int SizeCount => tolCmd.SizeCount;
        /// <summary>
        /// Gets the tolerance symbol.
        /// </summary>
        public string gdtSymbol => tolCmd.gdtSymbol;
        /// <summary>
        /// Gets report option for "report datum features of size results".
        /// </summary>
        public bool ReportDatumFeaturesOfSize => tolCmd.ReportDatumFeaturesOfSize;
        /// <summary>
        /// Gets report option for "report local size results".
        /// </summary>
        public bool ReportLocalSize => tolCmd.ReportLocalSize;
        /// <summary>
        /// Gets whether tolerance evaluation has succeeded.
        /// </summary>
        public bool EvaluationSucceeded => tolCmd.EvaluationSucceeded;
        /// <summary>
        /// Gets the text in the Specifications dialog.
        /// </summary>
        public string SpecificationString => tolCmd.SpecificationString;
        /// <summary>
        /// Gets the Measurement units (mm or inch).
        /// </summary>
        public string ReportUnits => tolCmd.ReportUnits;
        /// <summary>
        /// Gets whether results are ready to report.
        /// </summary>
        public bool AreResultsReadyToReport => tolCmd.AreResultsReadyToReport;
        /// <summary>
        /// Gets size count combined.
        /// </summary>
        public int SizeCountCombined => tolCmd.SizeCountCombined;
        /// <summary>
        /// The index reaches PC-DMIS as is. Nothing here compares it with FeatureCount, so any
        /// range check or failure comes from the ToleranceCommand call itself.
        /// </summary>
        public string FeatureID(int index)
        {
            return tolCmd.FeatureID(index);
        }
        public int FeatureType(int index)
        {
            return tolCmd.FeatureType(index);
        }
        public int DatumSizeCount(int index)
        {
            return tolCmd.DatumSizeCount(index);
        }
        public int SegmentSummaryAxisCount(int index)
        {
            return tolCmd.SegmentSummaryAxisCount(index);
        }
        public string ReferenceID(int index)
        {
            return tolCmd.ReferenceID(index);
        }
        /// <summary>
        /// The one-index Size* methods from here down each forward their index to the matching
        /// ToleranceCommand member. Callers that loop over sizes must choose the bound themselves,
        /// for example SizeCount or SizeCountCombined.
        /// </summary>
        public string SizeAxis(int index)
        {
            return tolCmd.SizeAxis(index);
        }
        public double SizeNominal(int index)
        {
            return tolCmd.SizeNominal(index);
        }
        public double SizePlusTol(int index)
        {
            return tolCmd.SizePlusTol(index);
        }
        /// <summary>
        /// The minus tolerance is returned as PC-DMIS gives it, with no sign mapping. The dimension
        /// classes apply Helper.MapLtol for that, so a caller wanting the same display rule must
        /// apply it after this call.
        /// </summary>
        public double SizeMinusTol(int index)
        {
            return tolCmd.SizeMinusTol(index);
        }
        /// <summary>
        /// The Upper and Lower pairs from here through SizeLowerOutOfTol read the two sides of one
        /// size as separate calls with the same index.
        /// </summary>
        public string SizeUpperText(int index)
        {
            return tolCmd.SizeUpperText(index);
        }
        public string SizeLowerText(int index)
        {
            return tolCmd.SizeLowerText(index);
        }
        public double SizeUpperMeasured(int index)
        {
            return tolCmd.SizeUpperMeasured(index);
        }
        public double SizeLowerMeasured(int index)
        {
            return tolCmd.SizeLowerMeasured(index);
        }
        public double SizeUpperDeviation(int index)
        {
            return tolCmd.SizeUpperDeviation(index);
        }
        public double SizeLowerDeviation(int index)
        {
            return tolCmd.SizeLowerDeviation(index);
        }
        public double SizeUpperOutOfTol(int index)
        {
            return tolCmd.SizeUpperOutOfTol(index);
        }
        public double SizeLowerOutOfTol(int index)
        {
            return tolCmd.SizeLowerOutOfTol(index);
        }
        public string SegmentAxis(int index)
        {
            return tolCmd.SegmentAxis(index);
        }
        public string SegmentCallout(int index)
        {
            return tolCmd.SegmentCallout(index);
        }
        /// <summary>
        /// The two-argument Segment* methods take the segment first and the feature second, and
        /// forward them in that same order. Swapping the arguments silently asks PC-DMIS for a
        /// different cell instead of failing.
        /// </summary>
        public double SegmentDimNominal(int segment, int Feature)
        {
            return tolCmd.SegmentDimNominal(segment, Feature);
        }
        public double SegmentDimMeasured(int segment, int Feature)
        {
            return tolCmd.SegmentDimMeasured(segment, Feature);
        }
        public double SegmentDimPlusTol(int segment, int Feature)
        {
            return tolCmd.SegmentDimPlusTol(segment, Feature);
        }
        public double SegmentDimMinusTol(int segment, int Feature)
        {
            return tolCmd.SegmentDimMinusTol(segment, Feature);
        }
        public double SegmentDimDeviation(int segment, int Feature)
        {
            return tolCmd.SegmentDimDeviation(segment, Feature);
        }
        /// <summary>
        /// SegmentDimMax and SegmentDimMin are separate reads of the same segment and feature. If
        /// the command is re-evaluated between the two calls, they can come from different
        /// evaluations.
        /// </summary>
        public double SegmentDimMax(int segment, int Feature)
        {
            return tolCmd.SegmentDimMax(segment, Feature);
        }
        public double SegmentDimMin(int segment, int Feature)
        {
            return tolCmd.SegmentDimMin(segment, Feature);
        }
        public double SegmentDimBonus(int segment, int Feature)
        {
            return tolCmd.SegmentDimBonus(segment, Feature);
        }
        public double SegmentDimOutTol(int segment, int Feature)
        {
            return tolCmd.SegmentDimOutTol(segment, Feature);
        }
        /// <summary>
        /// This returns the deviation angle for the given segment and feature as a double straight
        /// from PC-DMIS, with no unit conversion.
        /// </summary>
        public double SegmentDimDevAngle(int segment, int Feature)
        {
            return tolCmd.SegmentDimDevAngle(segment, Feature);
        }
        /// <summary>
        /// The Summary* methods use the same segment-then-feature argument order as the Segment*
        /// group. SegmentSummaryAxisCount above gives the per-segment count that callers may use to
        /// choose their range.
        /// </summary>
        public string SummaryAxis(int segment, int Feature)
        {
            return tolCmd.SummaryAxis(segment, Feature);
        }
        public double SummaryNominal(int segment, int Feature)
        {
            return tolCmd.SummaryNominal(segment, Feature);
        }
        public double SummaryMeasured(int segment, int Feature)
        {
            return tolCmd.SummaryMeasured(segment, Feature);
        }
        public double SummaryPlusTol(int segment, int Feature)
        {
            return tolCmd.SummaryPlusTol(segment, Feature);
        }
        public double SummaryMinusTol(int segment, int Feature)
        {
            return tolCmd.SummaryMinusTol(segment, Feature);
        }
        public double SummaryDeviation(int segment, int Feature)
        {
            return tolCmd.SummaryDeviation(segment, Feature);
        }
        public double SummaryOutTol(int segment, int Feature)
        {
            return tolCmd.SummaryOutTol(segment, Feature);
        }
        /// <summary>
        /// The DatumFos* methods each take one index and forward it unchanged. Reading them is
        /// independent of the ReportDatumFeaturesOfSize property, because nothing here checks that
        /// flag first.
        /// </summary>
        public string DatumFosId(int index)
        {
            return tolCmd.DatumFosId(index);
        }
        public double DatumFosNominal(int index)
        {
            return tolCmd.DatumFosNominal(index);
        }
        public double DatumFosMeasured(int index)
        {
            return tolCmd.DatumFosMeasured(index);
        }
        public double DatumFosPlusTol(int index)
        {
            return tolCmd.DatumFosPlusTol(index);
        }
        public double DatumFosMinusTol(int index)
        {
            return tolCmd.DatumFosMinusTol(index);
        }
        public double DatumFosDeviation(int index)
        {
            return tolCmd.DatumFosDeviation(index);
        }
        public double DatumFosOutTol(int index)
        {
            return tolCmd.DatumFosOutTol(index);
        }
        /// <summary>
        /// SizeText, SizeMeasured, SizeDeviation and SizeOutOfTol return one value per size index.
        /// The Upper and Lower methods above return two sides per index.
        /// </summary>
        public string SizeText(int index)
        {
            return tolCmd.SizeText(index);
        }
        public double SizeMeasured(int index)
        {
            return tolCmd.SizeMeasured(index);
        }
        public double SizeDeviation(int index)
        {
            return tolCmd.SizeDeviation(index);
        }
        public double SizeOutOfTol(int index)
        {
            return tolCmd.SizeOutOfTol(index);
        }
        /// <summary>
        /// Both parts are fetched live from PC-DMIS on each call. An ID of "FCF1" therefore yields
        /// "FCF1, " followed by the current gdtSymbol text, and that text reflects any change made
        /// since construction.
        /// </summary>
        public override string ToString()
        {
            return $"{ID}, {gdtSymbol}";
        }
    }
}
