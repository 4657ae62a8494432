using LORROTIX.Pcdmis.Dimensions.ENUMS;
using LORROTIX.Pcdmis.Dimensions.Interfaces;
using PCDLRN;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace LORROTIX.Pcdmis.Dimensions
{
    /// <summary>
    /// Base class for all Dimensions commands with factory method 
    /// </summary>
    [ComVisible(true)]
    public class DimensionBase : IDisposable
    {
        /// <summary>
        /// Do not expose internal PC-DMIS Command to .NET
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly Command cmd;
        /// <summary>
        /// Do not expose internal PC-DMIS Command to .NET
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool disposed = false;
        /// <summary>
        /// Do not expose internal PC-DMIS Command to .NET
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly bool minusTolShowNegative;
        /// <summary>
        /// Gets dimension specific wrapped PC-DMIS Command as BindingList.
        /// </summary>
        public BindingList<DimensionModel> Items { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="DimensionBase"/> class.
        /// </summary>
        public DimensionBase()
        {
            // The parameterless constructor leaves cmd null. Items is empty, and Dispose has
            // nothing to release.
            Items = new BindingList<DimensionModel>();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DimensionBase"/> class.
        /// </summary>
        /// <param name="_cmmd">Wrapped PC-DMIS Command.</param>
        public DimensionBase(Command _cmmd)
        {
            cmd = _cmmd;
            // Items is built once during construction. Later changes to the command are not
            // reflected until a new instance is created.
            Items = GetDimensionItems();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DimensionBase"/> class.
        /// </summary>
        /// <param name="_cmmd">Wrapped PC-DMIS Command.</param>
        /// <param name="_minusTolShowNegative">Whether to show minus tolerances as negative</param>
        public DimensionBase(Command _cmmd, bool _minusTolShowNegative)
        {
            cmd = _cmmd;
            minusTolShowNegative = _minusTolShowNegative;
            Items = GetDimensionItems();
        }
        /// <summary>
        /// Gets the dimension items.
        /// </summary>
        /// <returns></returns>
        private BindingList<DimensionModel> GetDimensionItems()
        {
            // A null command gives an empty list rather than null, so binding code can always
            // enumerate Items.
            if (cmd == null) return [];

            // Each type wrapper is created only to read its Items and is not disposed here. KeyIn,
            // Legacy and ThicknessGage take only cmd, so minusTolShowNegative does not affect
            // them.
            return GetDimensionType() switch
            {
                DimensionType.Size => new SIZE(cmd, minusTolShowNegative).Items,
                DimensionType.GeoTol => new GEOTOL(cmd, minusTolShowNegative).Items,
                DimensionType.TempGage => new GageTemperature(cmd, minusTolShowNegative).Items,
                DimensionType.CaliperGage => new GageCaliper(cmd, minusTolShowNegative).Items,
                DimensionType.KeyIn => new KEYIN(cmd).Items,
                DimensionType.Legacy => new LEGACY(cmd).Items,
                DimensionType.ThicknessGage => new GageThickness(cmd).Items,
                _ => [],
            };
        }
        /// <summary>
        /// Gets the type of the dimension.
        /// </summary>
        /// <returns></returns>
        private DimensionType GetDimensionType()
        {
            // This walks three Parent levels to the Application and discards the result. Any
            // failure is swallowed so that classification continues.
            void LogUnsupportedCommand(string commandType)
            {
                try
                {
                    var _ = cmd?.Parent?.Parent?.Parent?.Application?.VersionString;
                }
                catch { }
            }

            if (cmd == null) return DimensionType.None;

            OBTYPE cmdType;
            try
            {
                // Reading Type can throw for some commands. Those commands are classified as None
                // instead of propagating the exception.
                cmdType = cmd.Type;
            }
            catch
            {
                LogUnsupportedCommand("Command.Type property");
                return DimensionType.None;
            }
            // Datum definitions are excluded before any other test.
            if (cmdType == OBTYPE.DATDEF_COMMAND) return DimensionType.None;

            // Explicit type matches come before the IsDimension test, so these types never reach
            // the GeoTol or Legacy branches.
            if (cmdType == OBTYPE.ASME_SIZE_COMMAND || cmdType == OBTYPE.ISO_SIZE_COMMAND)
            {
                return DimensionType.Size;
            }
            if (cmdType == OBTYPE.DIMENSION_KEYIN)
            {
                return DimensionType.KeyIn;
            }
            if (cmdType == OBTYPE.READ_TEMPERATURE)
            {
                return DimensionType.TempGage;
            }
            if(cmdType == OBTYPE.THICKNESS_GAGE)
            {
                return DimensionType.ThicknessGage;
            }

            // If reading IsDimension fails, it counts as false and falls through to the
            // gage-feature check.
            bool isDimension = false;
            try
            {
                isDimension = cmd.IsDimension;
            }
            catch
            {
                LogUnsupportedCommand("IsDimension property");
            }
            if (isDimension)
            {
                try
                {
                    // Tolerance commands are also dimensions, so they are taken as GeoTol before
                    // the neighbour test. If this check throws, they fall through to that test.
                    if (cmd.IsToleranceCommand)
                    {
                        return DimensionType.GeoTol;
                    }
                }
                catch
                {
                    LogUnsupportedCommand("Tolerance commands");
                }

                Command? prevCmd = null;
                Command? nextCmd = null;
                try
                {
                    prevCmd = cmd.GetPrev();
                    nextCmd = cmd.GetNext();

                    // A dimension preceded by a thickness gage or followed by END_MEASURED_FEATURE
                    // yields None. Every other dimension that reaches this point is Legacy.
                    if ((prevCmd != null && prevCmd.Type == OBTYPE.THICKNESS_GAGE) ||
                        (nextCmd != null && nextCmd.Type == OBTYPE.END_MEASURED_FEATURE))
                    {
                        return DimensionType.None;
                    }
                    return DimensionType.Legacy;
                }
                catch
                {
                    LogUnsupportedCommand("GetPrev() or GetNext() method");
                    return DimensionType.None;
                }
                finally
                {
                    // The finally block releases both neighbours on every exit, including the
                    // returns inside the try block.
                    if (prevCmd != null) Marshal.ReleaseComObject(prevCmd);
                    if (nextCmd != null) Marshal.ReleaseComObject(nextCmd);
                }
            }

            try
            {
                // Both conditions are needed: a GAGE_FEATURE that is not a constructed feature
                // yields None.
                if (cmd.IsConstructedFeature && cmdType == OBTYPE.GAGE_FEATURE)
                {
                    return DimensionType.CaliperGage;
                }
            }
            catch
            {
                LogUnsupportedCommand("Gage Feature commands");
            }
            return DimensionType.None;
        }
        /// <summary>
        /// Performs actual objects cleanup.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The Command is released whether disposing is true or false. Parameterless
                // instances skip this because cmd is null.
                if (cmd != null)
                    Marshal.ReleaseComObject(cmd);
                disposed = true;
            }
        }
        /// <summary>
        /// Releases the resources used by the current instance of the <see cref="DimensionBase"/> class.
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
