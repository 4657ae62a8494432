using LORROTIX.Pcdmis.Dimensions.ENUMS;
using System.Runtime.InteropServices;

namespace LORROTIX.Pcdmis.Dimensions.Interfaces
{
    /// <summary>
    /// Represents a dimension entity for PC-DMIS, including associated texts and identifiers.
    /// </summary>
    [ComVisible(true)]
    public class DimensionModel : IDimensionModel
    {
        /// <summary>
        /// Gets or sets the kind of dimension the row was built from (for example legacy or size).
        /// </summary>
        public DimensionType DimType { get; set; }

        /// <summary>
        /// Gets or sets the identifier for the dimension.
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the display ID of the dimension.
        /// F300:D299 (AXIS = 'X')
        /// </summary>
        public string DisplayId { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the unique ID of the dimension.
        /// Unique composite ID (high/low parts) as string.
        /// </summary>
        public string UniqId { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the unit of measurement for the dimension.
        /// </summary>
        public string Unit { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the type identifier or category for the dimension.
        /// </summary>
        public string Type { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the symbol associated with the dimension, if any.
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the axis letter used by the legacy dimension (X, Y, Z, M...).
        /// </summary>
        public string AxisLetter { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the output mode text (XYZ, Polar, etc.).
        /// </summary>
        public string OutputMode { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the TP modifier text (vec, proj, TBD).
        /// </summary>
        public string TpModifier { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether this is the true position axis row.
        /// </summary>
        public bool IsTruePosition { get; set; }

        /// <summary>
        /// Gets or sets the ISO tolerance code (e.g. 9, 11, 0).
        /// </summary>
        public string IsoToleranceCode { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the primary datum reference.
        /// </summary>
        public string Datum1 { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the secondary datum reference.
        /// </summary>
        public string Datum2 { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the tertiary datum reference.
        /// </summary>
        public string Datum3 { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the primary feature reference.
        /// </summary>
        public string Feat1 { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the secondary feature reference.
        /// </summary>
        public string Feat2 { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the tertiary feature reference.
        /// </summary>
        public string Feat3 { get; set; } = string.Empty;


        /// <summary>
        /// Gets or sets the lower tolerance value.
        /// </summary>
        public double LTol { get; set; }

        /// <summary>
        /// Gets or sets the upper tolerance value.
        /// </summary>
        public double UTol { get; set; }

        /// <summary>
        /// Gets or sets the nominal value of the dimension.
        /// </summary>
        public double Nom { get; set; }

        /// <summary>
        /// Gets or sets the deviation value of the dimension.
        /// </summary>
        public double Dev { get; set; }

        /// <summary>
        /// Gets or sets the OOT (Out of Tolerance) value.
        /// </summary>
        public double Oot { get; set; }

        /// <summary>
        /// Gets or sets the measured value of the dimension.
        /// </summary>
        public double Mes { get; set; }

        /// <summary>
        /// Gets or sets the min value of the dimension.
        /// </summary>
        public double Min { get; set; }

        /// <summary>
        /// Gets or sets the max value of the dimension.
        /// </summary>
        public double Max { get; set; }

        /// <summary>
        /// Gets or sets the bonus value applied to the dimension, if any.
        /// </summary>
        public double Bonus { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the dimension is marked in the program.
        /// </summary>
        public bool IsMarked { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the dimension is skipped in the program.
        /// </summary>
        public bool IsSkipped { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is the main axis row.
        /// </summary>
        public bool IsMainAxis { get; set; }

        /// <summary>
        /// Gets or sets the tolerance zone type of the dimension.
        /// </summary>
        public EnumTolZoneType TolZoneType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DimensionModel"/> class.
        /// </summary>
        /// <remarks>
        /// - All properties default to their type defaults.  
        /// - String properties default to <see cref="string.Empty"/>.  
        /// - Numeric properties default to 0.  
        /// - Boolean properties default to false.
        /// </remarks>
        public DimensionModel() { }

        /// <summary>
        /// Returns a concise string representation of this dimension model.
        /// </summary>
        public override string ToString() => $"{Id}, {Type}, {AxisLetter}";
    }
}
