using LORROTIX.Pcdmis.Dimensions.Converters;
using LORROTIX.Pcdmis.Dimensions.ENUMS;
using LORROTIX.Pcdmis.Dimensions.Helpers;
using LORROTIX.Pcdmis.Dimensions.Interfaces;
using LORROTIX.Pcdmis.Wrapped;
using PCDLRN;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace LORROTIX.Pcdmis.Dimensions
{
    /// <summary>
    /// Represents a <c>SIZE</c> dimension command from PC-DMIS (Learn Mode).
    /// Supports ASME (upper and lower row) and ISO (one or two rows depending on the mode) as <see cref="DimensionModel"/> rows.
    /// </summary>
    public class SIZE : IDisposable
    {
        /// <summary>
        /// Gets the underlying PC-DMIS command object used for COM interop.
        /// Do not use the returned object directly; it is maintained for unmanaged operations.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly Command cmd;

        /// <summary>
        /// Gets the collection of <see cref="DimensionModel"/> items derived from the legacy size command.
        /// Each model represents a single tolerance or dimension row.
        /// </summary>
        public BindingList<DimensionModel> Items { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool disposed = false;

        /// <summary>
        /// Defaults to false, so the single-argument constructor inverts the sign of the raw lower
        /// tolerance.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly bool minusTolShowNegative;

        /// <summary>
        /// Initializes a new instance with default configuration (sign of the minus tolerance inverted).
        /// </summary>
        public SIZE(Command _cmd)
        {
            cmd = _cmd;
            Items = GetDimensionItems();
        }

        /// <summary>
        /// Initializes a new instance specifying sign normalization for lower tolerance (LTOL).
        /// </summary>
        /// <param name="_cmd">Underlying PC-DMIS Size command.</param>
        /// <param name="_minusTolShowNegative">
        /// If true - raw lower tolerances are shown unchanged (e.g. -0.2 stays -0.2).  
        /// If false - the sign is inverted (0.2 instead of -0.2).
        /// </param>
        public SIZE(Command _cmd, bool _minusTolShowNegative)
        {
            cmd = _cmd;
            // The flag must be set before GetDimensionItems runs, because DimModel reads it while
            // the rows are built.
            minusTolShowNegative = _minusTolShowNegative;
            Items = GetDimensionItems();
        }

        /// <summary>
        /// Internal mapping logic. Returns a populated list of <see cref="DimensionModel"/> entries.
        /// </summary>
        private BindingList<DimensionModel> GetDimensionItems()
        {
            List<DimensionModel> datasource = new(2);
            BindingList<DimensionModel> dims = new(datasource);

            // A null command or an empty ID gives an empty list without touching any size fields.
            if (cmd == null || string.IsNullOrEmpty(cmd.ID))
                return dims;

            // Any exception during mapping reaches the caller, so an ASME command whose lower row
            // fails does not return only the upper row.
            try
            {
                OBTYPE oType = cmd.Type;

                // ASME always gives two rows: the upper size at index 1 and the lower size at
                // index 2.
                if (oType == OBTYPE.ASME_SIZE_COMMAND)
                {
                    AddIfNotNull(dims, DimModel(ENUM_FIELD_TYPES.UPPER_SIZE, 1));
                    AddIfNotNull(dims, DimModel(ENUM_FIELD_TYPES.LOWER_SIZE, 2));
                }
                else if (oType == OBTYPE.ISO_SIZE_COMMAND)
                {
                    // ISO mode 3 gives a single deviation row, and modes 1 and 2 give upper and
                    // lower rows. Any other value gives no rows.
                    int mode = cmd.get_GetToggleValue(ENUM_FIELD_TYPES.MODE_TYPE, 0);

                    if (mode == 3)
                    {
                        AddIfNotNull(dims, DimModel(ENUM_FIELD_TYPES.DIM_DEVIATION, 1));
                    }
                    else if (mode is 1 or 2)
                    {
                        AddIfNotNull(dims, DimModel(ENUM_FIELD_TYPES.UPPER_SIZE, 1));
                        AddIfNotNull(dims, DimModel(ENUM_FIELD_TYPES.LOWER_SIZE, 2));
                    }
                }
            }
            catch (Exception) { throw; }

            return dims;
        }

        /// <summary>
        /// Builds a <see cref="DimensionModel"/> row from a specific ASME/ISO index value.
        /// Axis letters typically: modifier or "M" for ASME rows; joined letters for ISO.
        /// </summary>
        /// <param name="modeType">Field type enum constant for dimension.</param>
        /// <param name="index">Row index (1-based) from PC-DMIS relative to ASME/ISO row count.</param>
        private DimensionModel DimModel(ENUM_FIELD_TYPES modeType, int index)
        {
            // Each call builds its own wrapper over the same command. Type and TP modifier come
            // from the wrapper's parent.
            WrappedDimensionCommand wrapped = new(cmd);
            Command parent = wrapped.Parent;

            // For example, a raw -0.2 maps to 0.2 with the default flag and stays -0.2 when the
            // flag is true. Values within 1e-12 of zero become 0.
            double minusTOL = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.LOWER_TOLERANCE, index));

            return new DimensionModel
            {
                Id = cmd.ID,
                DisplayId = cmd.DisplayID,
                UniqId = Converter.UniqueIdToStringConverter(wrapped.UId),
                Unit = Converter.EnumToStringConverter(wrapped.Units),
                Type = parent.Type.ToString(),
                OutputMode = Converter.EnumToStringConverter(wrapped.OutputMode),
                AxisLetter = SizeAxisLetter(modeType, index),
                Symbol = cmd.GetText(ENUM_FIELD_TYPES.GDT_SYMBOL, 1),
                TpModifier = parent.GetText(ENUM_FIELD_TYPES.TP_MODIFIER, 0),
                IsoToleranceCode = parent.GetText(ENUM_FIELD_TYPES.TOLERANCE_CODE, index),
                Datum1 = wrapped.Datum1,
                Datum2 = wrapped.DATUM2,
                Datum3 = wrapped.Datum3,
                Feat1 = wrapped.Feat1,
                Feat2 = wrapped.Feat2,
                Feat3 = wrapped.Feat3,

                LTol = Helper.MapLtol(minusTOL, minusTolShowNegative),
                UTol = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.UPPER_TOLERANCE, index)),
                Nom = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.NOMINAL, index)),
                Mes = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.DIM_MEASURED, index)),
                Dev = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.DIM_DEVIATION, index)),
                Oot = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.DIM_OUTTOL, index)),
                IsMarked = cmd.Marked,
                IsSkipped = cmd.Skipped,
                DimType = DimensionType.Size
            };
        }

        /// <summary>
        /// Resolves the axis letter string for ASME/ISO rows. Returns "M" when empty.
        /// </summary>
        private string SizeAxisLetter(ENUM_FIELD_TYPES modeType, int index)
        {
            // A null command gives an empty letter, and so does any type other than ASME or ISO
            // size.
            if (cmd == null) return string.Empty;
            OBTYPE oType = cmd.Type;

            if (oType == OBTYPE.ASME_SIZE_COMMAND)
            {
                // An ASME row uses the modifier at its own index and falls back to M when none is
                // set.
                string modifier = cmd.GetText(ENUM_FIELD_TYPES.MODIFIER_LIST, index);
                return !string.IsNullOrEmpty(modifier) ? modifier : "M";
            }
            else if (oType == OBTYPE.ISO_SIZE_COMMAND)
            {
                // Deviation and lower rows take their letters from MEASUREMENT_TYPE, and the upper
                // row takes them from EES_TYPE.
                ENUM_FIELD_TYPES letterField = modeType is ENUM_FIELD_TYPES.DIM_DEVIATION or ENUM_FIELD_TYPES.LOWER_SIZE
                    ? ENUM_FIELD_TYPES.MEASUREMENT_TYPE
                    : ENUM_FIELD_TYPES.EES_TYPE;

                int count = cmd.get_GetDataTypeCount(letterField);
                if (count <= 0) return "M";

                List<string> tokens = new(count);
                for (int i = 1; i <= count; i++)
                {
                    string token = cmd.GetText(letterField, i);
                    // Empty entries and the __ placeholder are skipped, so A, __, B joins to A B.
                    if (!string.IsNullOrEmpty(token) && token != "__") tokens.Add(token);
                }

                // If every entry was skipped, M is returned, the same as for an empty field.
                if (tokens.Count == 0) return "M";

                string joined = string.Join(' ', tokens);
                return !String.IsNullOrEmpty(joined) ? joined : "M";
            }
            else return string.Empty;

        }

        /// <summary>
        /// Releases unmanaged COM references tied to the <see cref="Command"/> instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (cmd != null)
                    _ = Marshal.ReleaseComObject(cmd);
                disposed = true;
            }
        }

        /// <summary>
        /// Releases the associated <see cref="Command"/> COM object.
        /// Call when you are done with this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns a human-readable summary of the contained items.
        /// </summary>
        public override string ToString() => Items?.ToString() ?? string.Empty;


        /// <summary>
        /// Adds a model to the target binding list if not null.
        /// </summary>
        internal static void AddIfNotNull(BindingList<DimensionModel> target, DimensionModel dm)
        {
            // Null models are dropped instead of being added.
            if (dm != null) target.Add(dm);
        }
    }
}
