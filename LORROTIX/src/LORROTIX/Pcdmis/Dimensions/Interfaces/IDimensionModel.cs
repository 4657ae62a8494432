/*
 * Every property is read-write, so builders fill a row step by step. Text fields hold identifiers,
 * symbols and datum and feature references; doubles hold the nominal, the tolerances, the measured
 * value, the deviation and the limits; flags mark true-position, marked, skipped and main-axis
 * rows.
 */
using LORROTIX.Pcdmis.Dimensions.ENUMS;

namespace LORROTIX.Pcdmis.Dimensions.Interfaces
{
    /// <summary>
    /// One report row of a dimension command.
    /// </summary>
    public interface IDimensionModel
    {
        DimensionType DimType { get; set; }
        string Id { get; set; }
        string DisplayId { get; set; }
        string UniqId { get; set; }
        string Unit { get; set; }
        string Type { get; set; }
        string Symbol { get; set; }
        string AxisLetter { get; set; }
        string OutputMode { get; set; }
        string TpModifier { get; set; }
        bool IsTruePosition { get; set; }
        string IsoToleranceCode { get; set; }
        string Datum1 { get; set; }
        string Datum2 { get; set; }
        string Datum3 { get; set; }
        string Feat1 { get; set; }
        string Feat2 { get; set; }
        string Feat3 { get; set; }
        /// <summary>
        /// In the rows the tests check, LTol carries its sign: an ASME lower tolerance of 0.02
        /// reads -0.02 unless minus tolerances are shown negative.
        /// </summary>
        double LTol { get; set; }
        double UTol { get; set; }
        double Nom { get; set; }
        double Dev { get; set; }
        double Oot { get; set; }
        double Mes { get; set; }
        double Min { get; set; }
        double Max { get; set; }
        double Bonus { get; set; }
        bool IsMarked { get; set; }
        bool IsSkipped { get; set; }
        bool IsMainAxis { get; set; }
        EnumTolZoneType TolZoneType { get; set; }
    }
}
