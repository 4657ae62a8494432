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
    /// READ_TEMPERATURE dimension command of [DIMENSION_COMMAND] type. 
    /// Creates DIMENSION wrapper as BindingList with specified content.   
    /// </summary>
    public class GageTemperature : IDisposable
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
        private readonly DimensionCmd dimCmd;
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
        /// Initializes a new instance of the <see cref="GageTemperature" /> class.
        /// </summary>
        /// <param name="_cmd">Wrapped PC-DMIS Command.</param>
        public GageTemperature(Command _cmd)
        {
            cmd = _cmd;
            // This field reference is released in Dispose. GetDimensionItems fetches a separate
            // local reference of its own.
            dimCmd = cmd?.DimensionCommand;
            Items = GetDimensionItems();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GageTemperature"/> class.
        /// </summary>
        /// <param name="_cmd">Wrapped PC-DMIS Command.</param>
        /// <param name="_minusTolShowNegative">Whether to show minus tolerances as negative</param>
        public GageTemperature(Command _cmd, bool _minusTolShowNegative)
        {
            cmd = _cmd;
            dimCmd = cmd?.DimensionCommand;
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

            // Only READ_TEMPERATURE commands produce rows. Any other type, or a null command,
            // gives an empty list.
            if (cmd == null || cmd.Type != OBTYPE.READ_TEMPERATURE) return result;

            #region Parameters local references
            string id = cmd.ID;
            string dId = cmd.DisplayID;
            // This local hides the field of the same name. The rows below use this freshly fetched
            // reference.
            DimensionCmd dimCmd = cmd.DimensionCommand;

            string mode = Converter.EnumToStringConverter(dimCmd.OutputMode);
            string symbol = Helper.DimSymbol(cmd);
            string f1 = dimCmd.Feat1, f2 = dimCmd.Feat2, f3 = dimCmd.Feat3;
            #endregion

            #region Scanning through other array members
            // Rows come from the commands that follow, up to END_READ_TEMPERATURE or the end of
            // the program, one row per command. For example, READ_TEMPERATURE, two axis commands,
            // END_READ_TEMPERATURE gives two rows.
            Command axcmd = cmd.GetNext();
            while (axcmd != null)
            {
                // The break leaves axcmd holding the END command, which is released after the
                // loop.
                if (axcmd.Type == OBTYPE.END_READ_TEMPERATURE) break;

                WrappedDimensionCommand wDim = new(axcmd);
                // Type, Marked and Skipped come from each row's parent. Id, mode, symbol and
                // features are shared by every row from the READ_TEMPERATURE command.
                Command parent = wDim.Parent;

                result.Add(new DimensionModel()
                {
                    Id = id,
                    DisplayId = dId,
                    UniqId = Converter.UniqueIdToStringConverter(wDim.UId),
                    Unit = "C",
                    Type = parent.Type.ToString(),
                    OutputMode = mode,
                    AxisLetter = wDim.AxisLetter,
                    Symbol = symbol,
                    Feat1 = f1, 
                    Feat2 = f2, 
                    Feat3 = f3,
                    LTol = Helper.MapLtol(wDim.Minus, minusTolShowNegative),
                    UTol = wDim.Plus,
                    Nom = wDim.NOMINAL,
                    Mes = wDim.Measured,
                    Dev = wDim.Deviation,
                    Oot = wDim.OutTol,
                    Min = wDim.Min,
                    Max = wDim.Max,
                    Bonus = wDim.Bonus,
                    IsMarked = parent.Marked,
                    IsSkipped = parent.Skipped,
                    DimType = DimensionType.TempGage
                });

                // The next command is fetched before the current one is released, because GetNext
                // is called on the current object.
                Command nextCmd = axcmd.GetNext();
                Marshal.ReleaseComObject(axcmd);
                axcmd = nextCmd;
            }
            // axcmd is non-null here only when the loop ended at END_READ_TEMPERATURE.
            if (axcmd != null) Marshal.ReleaseComObject(axcmd);
            #endregion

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
                // dimCmd is released before the Command it was obtained from, whether disposing is
                // true or false.
                if (dimCmd != null)
                    Marshal.ReleaseComObject(dimCmd);
                if (cmd != null)
                    Marshal.ReleaseComObject(cmd);
                disposed = true;
            }
        }
        /// <summary>
        /// Releases the resources used by the current instance of the <see cref="GageTemperature"/> class.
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
