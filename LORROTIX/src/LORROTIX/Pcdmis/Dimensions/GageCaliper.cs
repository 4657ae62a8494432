using LORROTIX.Pcdmis.Dimensions.Converters;
using LORROTIX.Pcdmis.Dimensions.ENUMS;
using LORROTIX.Pcdmis.Dimensions.Helpers;
using LORROTIX.Pcdmis.Dimensions.Interfaces;
using PCDLRN;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace LORROTIX.Pcdmis.Dimensions
{
    /// <summary>
    /// SIZE dimension command of [GAGE_FEATURE] type. 
    /// Creates DIMENSION wrapper as BindingList with specified content.   
    /// </summary>
    public class GageCaliper : IDisposable
    {
        /// <summary>
        /// Do not expose internal PC-DMIS Command to .NET.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly Command cmd;
        /// <summary>
        /// Do not expose internal PC-DMIS Command to .NET
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly bool minusTolShowNegative;
        /// <summary>
        /// Do not expose internal PC-DMIS Command to .NET
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool disposed = false;
        /// <summary>
        /// Gets the unique PC-DMIS dimenension identifier (read from DIMENSION::PARENT).
        /// </summary>
        /// <value>
        /// The unique PC-DMIS identifier.
        /// </value>
        public PcdUniqueId UId { get => cmd == null ? null : new PcdUniqueId(cmd); }
        /// <summary>
        /// Creates DIMENSION output wrapper as BindingList.
        /// </summary>
        public BindingList<DimensionModel> Items { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="GageCaliper" /> class.
        /// </summary>
        /// <param name="_cmd">Wrapped PC-DMIS Command.</param>
        public GageCaliper(Command _cmd)
        {
            cmd = _cmd;
            Items = GetDimensionItems();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GageCaliper" /> class.
        /// </summary>
        /// <param name="_cmd">Wrapped PC-DMIS Command.</param>
        /// <param name="_minusTolShowNegative">Whether to show minus tolerances as negative</param>
        public GageCaliper(Command _cmd, bool _minusTolShowNegative)
        {
            cmd = _cmd;
            minusTolShowNegative = _minusTolShowNegative;
            Items = GetDimensionItems();
        }
        /// <summary>
        /// Creates wrapped PCDMIS Dimension commands as DimensionModel model wrapped in BindingList.
        /// </summary>
        /// <returns>DimensionModel output view</returns>
        private BindingList<DimensionModel> GetDimensionItems()
        {
            BindingList<DimensionModel> result = [];

            // A null command or a blank ID gives an empty list, and no fields are read from COM.
            if (cmd == null || string.IsNullOrWhiteSpace(cmd.ID)) return result;

            // The minus tolerance is read as text and parsed first, so MapLtol can apply the sign
            // option before the model is built.
            double minus = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.F_MINUS_TOL, 0));

            // Exactly one row is produced per caliper command, with axis letter fixed to "M".
            // Values are read at field index 0, while feature references use indexes 1, 2 and 3.
            result.Add(new DimensionModel()
            {
                Id = cmd.ID,
                DisplayId = cmd.DisplayID,
                UniqId = Converter.UniqueIdToStringConverter(UId),
                Unit = Converter.UnitTypeEnumToStringConverter(cmd),
                Type = cmd.Type.ToString(),
                OutputMode = Converter.OutputTypeEnumToStringConverter(cmd),
                AxisLetter = "M",
                Symbol = Helper.DimSymbolByType(cmd.Type),
                Feat1 = cmd.GetText(ENUM_FIELD_TYPES.REF_ID, 1),
                Feat2 = cmd.GetText(ENUM_FIELD_TYPES.REF_ID, 2),
                Feat3 = cmd.GetText(ENUM_FIELD_TYPES.REF_ID, 3),
                LTol = Helper.MapLtol(minus, minusTolShowNegative),
                UTol = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.F_PLUS_TOL, 0)),
                Nom = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.NOMINAL, 0)),
                Mes = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.DIM_MEASURED, 0)),
                Dev = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.DIM_DEVIATION, 0)),
                Oot = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.DIM_OUTTOL, 0)),
                IsMarked = cmd.Marked,
                IsSkipped = cmd.Skipped,
                DimType = DimensionType.CaliperGage
            });

            return result;
        }
        /// <summary>
        /// Performs actual objects cleanup.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The Command passed to the constructor is released here, so the wrapper owns it
                // once it is constructed.
                if (cmd != null)
                    Marshal.ReleaseComObject(cmd);
                disposed = true;
            }
        }
        /// <summary>
        /// Releases the resources used by the current instance of the <see cref="GageCaliper"/> class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Gets the string representation of the wrapped PC-DMIS Command based on Dimension type.
        /// </summary>
        public override string ToString() => Items?.ToString() ?? string.Empty;
    }
}
