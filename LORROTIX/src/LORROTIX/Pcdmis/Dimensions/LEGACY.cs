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
    /// Provides a strongly typed representation of legacy dimension commands
    /// exposed by the PC-DMIS Learn interface.
    /// </summary>
    /// <remarks>
    /// This type acts as a managed wrapper around COM-based dimension commands.
    /// It is responsible for detecting legacy dimension types, extracting numeric
    /// and textual tolerance data, and projecting commands into
    /// <see cref="DimensionModel"/> instances for safe consumption.
    /// <para>
    /// The class supports representation of real, true, and location based
    /// dimensions, and explicitly handles negative lower tolerance (LTol) values
    /// by mapping LTol to its display convention:
    /// -0 (raw) is shown as 0 (exported string),
    /// -2.0 stays -2.0,
    /// +0.25 (raw) becomes -0.25.
    /// </para>
    /// <para>
    /// Instances implement <see cref="IDisposable"/> to ensure deterministic release
    /// of COM references. Always dispose instances after use to prevent memory leaks.
    /// </para>
    /// </remarks>
    public class LEGACY : IDisposable
    {
        /// <summary>
        /// Gets the underlying PC-DMIS command object associated with this legacy dimension.
        /// </summary>
        /// <remarks>
        /// The command is maintained for interoperability and future extension scenarios.
        /// It is not exposed externally to avoid leaking COM-dependent state.
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly Command cmd;

        /// <summary>
        /// Gets the collection of dimension models derived from the legacy command.
        /// </summary>
        /// <remarks>
        /// Each entry represents a logical dimension axis (for example X, Y, Z,
        /// true location, profile, or geometric control) normalized into a
        /// consumer-friendly model.
        /// </remarks>
        public BindingList<DimensionModel> Items { get; set; }

        /// <summary>
        /// Set once the command has been released, so a second Dispose call does not release it
        /// again.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool disposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="LEGACY"/> class from a <see cref="Command"/> instance.
        /// </summary>
        /// <param name="_cmd">The PC-DMIS legacy dimension Command object.</param>
        /// <remarks>
        /// Constructor sets up the dimension model by extracting relevant properties like IDs,
        /// units, types, datums, features, and tolerances from the provided command.
        /// Units are converted using <see cref="UNITTYPE"/> to a friendly string.
        /// </remarks>
        public LEGACY(Command _cmd)
        {
            // The field must be assigned before building the rows because GetDimensionItems reads
            // it. All COM reads happen here in the constructor, so Items is a snapshot and is not
            // refreshed later.
            cmd = _cmd;
            Items = GetDimensionItems();
        }

        /// <summary>
        /// Extracts legacy dimension items.
        /// </summary>
        /// <returns>A BindingList of DimensionModel objects containing all legacy dimension data.</returns>
        /// <remarks>
        /// Responsible for extracting legacy dimension information from the underlying
        /// <see cref="Command"/> instance.
        ///
        /// This method supports both classic axis-based legacy dimensions
        /// (X, Y, Z, TP, etc.) and modern location-based dimensions
        /// (e.g. DIMENSION_TRUE_PR_LOCATION), which may not expose
        /// traditional axis metadata.
        ///
        /// <para>
        /// Tolerance mapping reflects intended user semantics:
        /// Raw -0: Exported string shows "0" (neutral tolerance).
        /// Raw -2.0: Exported string "-2.0" (unchanged).
        /// Raw +0.25: Exported string shows "-0.25" for positive minus tolerance.
        /// </para>
        ///
        /// <para>
        /// Guarantees that at least one dimension row is returned whenever
        /// the command contains valid dimension information. This prevents
        /// empty dimension collections and improves UI and automation reliability.
        /// </para>
        /// </remarks>
        /// <code >
        /// var dim = new LEGACY(cmd); // cmd is modern dimension command
        /// var items = dim.Items;
        /// </code>
        BindingList<DimensionModel> GetDimensionItems()
        {
            // The capacity of 4 is only a starting size, and a location group can add more rows.
            List<DimensionModel> datasource = new(4);
            BindingList<DimensionModel> legacyDimension = new(datasource);

            // A null command or one with an empty ID yields an empty list without any further COM
            // calls.
            if (cmd == null || string.IsNullOrEmpty(cmd.ID))
                return legacyDimension;

            DimensionCmd dimensionCommand = cmd.DimensionCommand;
            // Output mode is read once from the root command and shared by every row it produces.
            string legacyOutMode = Converter.EnumToStringConverter(dimensionCommand.OutputMode);
            OBTYPE rootType = cmd.Type;

            // A start marker opens a group. Every command after it, up to the matching end marker,
            // becomes one row. IDs, unit, datums and features come from the start command and are
            // repeated on each row.
            if (rootType is OBTYPE.DIMENSION_START_LOCATION or OBTYPE.DIMENSION_TRUE_START_POSITION)
            {
                string id = cmd.ID;
                string dID = cmd.DisplayID;
                string legacyUnit = Converter.EnumToStringConverter(dimensionCommand.Units);
                string datum1 = dimensionCommand.Datum1;
                string datum2 = dimensionCommand.DATUM2;
                string datum3 = dimensionCommand.Datum3;
                string feat1 = dimensionCommand.Feat1;
                string feat2 = dimensionCommand.Feat2;
                string feat3 = dimensionCommand.Feat3;

                // Each step of the walk holds a fresh COM reference in endCmd, and this loop
                // releases it rather than the caller.
                Command endCmd = cmd.GetNext();
                OBTYPE endType;
                WrappedDimensionCommand wrapped;
                Command parent;
                OBTYPE type;
                string datumAxis;

                // If the program ends before an end marker, GetNext returns null and the loop
                // stops with the rows found so far.
                while (endCmd != null)
                {
                    endType = endCmd.Type;

                    // The end marker itself produces no row.
                    if (endType is OBTYPE.DIMENSION_END_LOCATION or OBTYPE.DIMENSION_TRUE_END_POSITION)
                        break;

                    // Type, TP modifier, marked and skipped come from each member's parent, not
                    // from the start command.
                    wrapped = new(endCmd);
                    parent = wrapped.Parent;
                    type = parent.Type;
                    datumAxis = wrapped.AxisLetter;

                    // LTol is stored as zero or a negative number. A raw minus of 0 or -0 gives 0,
                    // -2.0 stays -2.0, and 0.25 becomes -0.25.
                    legacyDimension.Add(new DimensionModel
                    {
                        Id = id,
                        DisplayId = dID,
                        UniqId = Converter.UniqueIdToStringConverter(wrapped.UId),
                        Unit = legacyUnit,
                        Type = type.ToString(),
                        OutputMode = legacyOutMode,
                        AxisLetter = datumAxis,
                        Symbol = Helper.DimSymbolByType(type),
                        TpModifier = parent.GetText(ENUM_FIELD_TYPES.TP_MODIFIER, 0),
                        Datum1 = datum1,
                        Datum2 = datum2,
                        Datum3 = datum3,
                        Feat1 = feat1,
                        Feat2 = feat2,
                        Feat3 = feat3,
                        LTol = wrapped.Minus == 0 ? 0 : -Math.Abs(wrapped.Minus),
                        UTol = wrapped.Plus,
                        Nom = wrapped.NOMINAL,
                        Mes = wrapped.Measured,
                        Dev = wrapped.Deviation,
                        Oot = wrapped.OutTol,
                        Min = wrapped.Min,
                        Max = wrapped.Max,
                        Bonus = wrapped.Bonus,
                        IsMarked = parent.Marked,
                        IsSkipped = parent.Skipped,
                        DimType = DimensionType.Legacy,
                        IsMainAxis = Helper.CheckIsMainAxis(datumAxis),
                        IsTruePosition = datumAxis.Equals("TP", StringComparison.OrdinalIgnoreCase)
                    });

                    // The next command must be fetched before the current one is released, since a
                    // released reference may no longer be usable.
                    Command nextCmd = endCmd.GetNext();
                    _ = Marshal.ReleaseComObject(endCmd);
                    endCmd = nextCmd;
                }

                // endCmd is non-null here only when the loop stopped on an end marker, and that
                // marker still needs releasing.
                if (endCmd != null)
                    _ = Marshal.ReleaseComObject(endCmd);
            }
            else
            {
                // Any other type is read as a single command whose axes are listed by the AXIS
                // field.
                WrappedDimensionCommand wrapped = new(cmd);
                string legacyUnit = Converter.EnumToStringConverter(wrapped.Units);

                List<string> legacyAxisLetter = new(3);
                // Axis codes are read at indexes 1 to 3, and collection stops at the first
                // repeated code. The list keeps distinct codes in order, so X, Y, Y gives X and Y.
                for (int i = 1; i <= 3; i++)
                {
                    string axisCode = cmd.GetText(ENUM_FIELD_TYPES.AXIS, i);
                    if (!legacyAxisLetter.Contains(axisCode))
                        legacyAxisLetter.Add(axisCode);
                    else break;
                }

                if (legacyAxisLetter.Count == 0)
                    return legacyDimension;

                Command parent = wrapped.Parent;
                OBTYPE oType = parent.Type;
                string oTypeStr = oType.ToString();
                string symbol = Helper.DimSymbolByType(oType);

                string id = cmd.ID;
                string dID = cmd.DisplayID;
                string uniqId = Converter.UniqueIdToStringConverter(wrapped.UId);
                string datum1 = wrapped.Datum1;
                string datum2 = wrapped.DATUM2;
                string datum3 = wrapped.Datum3;
                string feat1 = wrapped.Feat1;
                string feat2 = wrapped.Feat2;
                string feat3 = wrapped.Feat3;

                // With one axis, the row is filled from the wrapper's properties rather than from
                // indexed field text.
                if (legacyAxisLetter.Count == 1)
                {
                    string axisCode = wrapped.AxisLetter;

                    legacyDimension.Add(new DimensionModel
                    {
                        Id = id,
                        DisplayId = dID,
                        UniqId = uniqId,
                        Unit = legacyUnit,
                        Type = oTypeStr,
                        OutputMode = legacyOutMode,
                        AxisLetter = axisCode,
                        Symbol = symbol,
                        TpModifier = parent.GetText(ENUM_FIELD_TYPES.TP_MODIFIER, 0),
                        Datum1 = datum1,
                        Datum2 = datum2,
                        Datum3 = datum3,
                        Feat1 = feat1,
                        Feat2 = feat2,
                        Feat3 = feat3,
                        LTol = wrapped.Minus == 0 ? 0 : -Math.Abs(wrapped.Minus),
                        UTol = wrapped.Plus,
                        Nom = wrapped.NOMINAL,
                        Mes = wrapped.Measured,
                        Dev = wrapped.Deviation,
                        Oot = wrapped.OutTol,
                        Min = wrapped.Min,
                        Max = wrapped.Max,
                        Bonus = wrapped.Bonus,
                        IsMarked = parent.Marked,
                        IsSkipped = parent.Skipped,
                        DimType = DimensionType.Legacy,
                        IsMainAxis = Helper.CheckIsMainAxis(axisCode),
                        IsTruePosition = axisCode.Equals("TP", StringComparison.OrdinalIgnoreCase)
                    });
                }
                else
                {
                    // With several axes, each row reads its values at index idx. This is the same
                    // 1-based index used when collecting the axis codes, so row order follows the
                    // AXIS field order.
                    string typeStr = rootType.ToString();
                    bool marked = cmd.Marked;
                    bool skipped = cmd.Skipped;

                    for (int i = 0; i < legacyAxisLetter.Count; i++)
                    {
                        string axisLetter = legacyAxisLetter[i];
                        // Only the M row keeps the root type and the TP modifier. Other axes get a
                        // type name from their letter and an empty modifier.
                        bool isM = axisLetter == "M";
                        int idx = i + 1;

                        // These values come from field text and pass through
                        // StringToDoubleConverter. The same LTol rule as above is then applied, so
                        // 0.25 still becomes -0.25.
                        double rawMinusTol = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.F_MINUS_TOL, idx));

                        legacyDimension.Add(new DimensionModel
                        {
                            Id = id,
                            DisplayId = dID,
                            UniqId = uniqId,
                            Unit = legacyUnit,
                            Type = isM ? typeStr : Helper.DimensionAxisType(axisLetter),
                            OutputMode = legacyOutMode,
                            AxisLetter = axisLetter,
                            Symbol = symbol,
                            TpModifier = isM ? cmd.GetText(ENUM_FIELD_TYPES.TP_MODIFIER, 1) : string.Empty,
                            Datum1 = datum1,
                            Datum2 = datum2,
                            Datum3 = datum3,
                            Feat1 = feat1,
                            Feat2 = feat2,
                            Feat3 = feat3,
                            LTol = rawMinusTol == 0 ? 0 : -Math.Abs(rawMinusTol),
                            UTol = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.F_PLUS_TOL, idx)),
                            Nom = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.NOMINAL, idx)),
                            Mes = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.DIM_MEASURED, idx)),
                            Dev = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.DIM_DEVIATION, idx)),
                            Oot = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.DIM_OUTTOL, idx)),
                            Bonus = Converter.StringToDoubleConverter(cmd.GetText(ENUM_FIELD_TYPES.DIM_BONUS, idx)),
                            IsMarked = marked,
                            IsSkipped = skipped,
                            DimType = DimensionType.Legacy,
                            IsMainAxis = Helper.CheckIsMainAxis(axisLetter),
                            IsTruePosition = axisLetter.Equals("TP", StringComparison.OrdinalIgnoreCase)
                        });
                    }
                }
            }

            return legacyDimension;
        }

        /// <summary>
        /// Releases the unmanaged PC-DMIS command reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The command passed to the constructor is released here, so the caller's reference to
            // it may no longer be usable after Dispose.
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
        /// <returns>String containing a concise overview of the dimension collection.</returns>
        public override string ToString() => Items?.ToString() ?? string.Empty;
    }
}
