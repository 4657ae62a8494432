using PCDLRN;
using System.ComponentModel;
namespace LORROTIX.Pcdmis.Wrapped
{
    using LORROTIX.Pcdmis.Dimensions.Helpers;
    /// <summary>
    /// WrappedDimensionCommand
    /// </summary>
    public class WrappedDimensionCommand : IDimensionCmd
    {
        /// <summary>
        /// The CMD
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly DimensionCmd dimCmd;

        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedDimensionCommand"/> class.
        /// </summary>
        /// <param name="_cmd">The cMD.</param>
        public WrappedDimensionCommand(Command _cmd)
        {
            // Only the DimensionCommand view is kept; the Command itself is reached again through
            // dimCmd.Parent. Pass a command whose IsDimension is true, because nothing here checks
            // it, and a null _cmd throws at this line.
            dimCmd = _cmd.DimensionCommand;
        }
        /// <summary>
        /// Built from the parent Command, the same kind of argument WrappedCommand.UId passes,
        /// rather than from the dimension view. A new PcdUniqueId is made on each read.
        /// </summary>
        public PcdUniqueId UId => new PcdUniqueId(dimCmd.Parent);
        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string Type
        {
            // A string from the parent's OBTYPE enum name, unlike WrappedCommand.Type, which
            // returns the enum itself. Each read goes through Parent.
            get { return dimCmd.Parent.Type.ToString(); }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public Command Parent
        {
            // Here Parent is the owning Command, whereas WrappedCommand.Parent is the Commands
            // collection.
            get { return dimCmd.Parent; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string ID
        {
            get { return dimCmd.ID; }
            set { dimCmd.ID = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public double Angle
        {
            get { return dimCmd.Angle; }
            set { dimCmd.Angle = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public double Bonus
        {
            // Bonus, DevAngle, Deviation, Min, Max, Measured and OutTol have no setter in this
            // class. NOMINAL, Plus and Minus are the settable values.
            get { return dimCmd.Bonus; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public double DevAngle
        {
            get { return dimCmd.DevAngle; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public double Deviation
        {
            get { return dimCmd.Deviation; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string Datum1
        {
            get { return dimCmd.Datum1; }
            set { dimCmd.Datum1 = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string DATUM2
        {
            // Spelled DATUM2 to match the underlying member, unlike Datum1 and Datum3.
            get { return dimCmd.DATUM2; }
            set { dimCmd.DATUM2 = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string Datum3
        {
            get { return dimCmd.Datum3; }
            set { dimCmd.Datum3 = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string Feat1
        {
            get { return dimCmd.Feat1; }
            set { dimCmd.Feat1 = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string Feat2
        {
            get { return dimCmd.Feat2; }
            set { dimCmd.Feat2 = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string Feat3
        {
            get { return dimCmd.Feat3; }
            set { dimCmd.Feat3 = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public double Length
        {
            get { return dimCmd.Length; }
            set { dimCmd.Length = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public double NOMINAL
        {
            get { return dimCmd.NOMINAL; }
            set { dimCmd.NOMINAL = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public double Min
        {
            get { return dimCmd.Min; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public double Max
        {
            get { return dimCmd.Max; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public double Measured
        {
            get { return dimCmd.Measured; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public double OutTol
        {
            get { return dimCmd.OutTol; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public double Minus
        {
            get { return dimCmd.Minus; }
            set { dimCmd.Minus = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public double Plus
        {
            get { return dimCmd.Plus; }
            set { dimCmd.Plus = value; }
        }

        /// <summary>
        /// Gets or sets the graphical analysis.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [graphical analysis]; otherwise, <c>false</c>.
        /// </value>
        public bool GraphicalAnalysis
        {
            get { return dimCmd.GraphicalAnalysis; }
            set { dimCmd.GraphicalAnalysis = value; }
        }

        /// <summary>
        /// Gets or sets the textual analysis.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [textual analysis]; otherwise, <c>false</c>.
        /// </value>
        public bool TextualAnalysis
        {
            get { return dimCmd.TextualAnalysis; }
            set { dimCmd.TextualAnalysis = value; }
        }

        /// <summary>
        /// Gets or sets the arrow multiplier.
        /// </summary>
        /// <value>
        /// The arrow multiplier.
        /// </value>
        public double ArrowMultiplier
        {
            get { return dimCmd.ArrowMultiplier; }
            set { dimCmd.ArrowMultiplier = value; }
        }

        /// <summary>
        /// Gets the axis letter.
        /// </summary>
        /// <value>
        /// The axis letter.
        /// </value>
        public string AxisLetter
        {
            // Trimmed and never null, so callers can compare it without a null check. Example: " X
            // " gives "X", and a null axis letter gives "".
            get { return dimCmd.AxisLetter ?.Trim() ?? string.Empty; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsLocationAxis
        {
            get { return dimCmd.IsLocationAxis; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsTruePosAxis
        {
            get { return dimCmd.IsTruePosAxis; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsProfileDimension
        {
            get { return dimCmd.IsProfileDimension; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public int ProfilePointInfoCount
        {
            get { return dimCmd.ProfilePointInfoCount; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public int Angle2DToFrom
        {
            get { return dimCmd.Angle2DToFrom; }
            set { dimCmd.Angle2DToFrom = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public int Angle2DSupplemental
        {
            get { return dimCmd.Angle2DSupplemental; }
            set { dimCmd.Angle2DSupplemental = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_DIM_AXISTYPE AXIS
        {
            get { return dimCmd.AXIS; }
            set { dimCmd.AXIS = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_DIM_OUTPUTTYPE OutputMode
        {
            get { return dimCmd.OutputMode; }
            set { dimCmd.OutputMode = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_DIM_PERP_PARALLEL ParallelPerpendicular
        {
            get { return dimCmd.ParallelPerpendicular; }
            set { dimCmd.ParallelPerpendicular = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_DIM_RADIUS_TYPE RadiusType
        {
            get { return dimCmd.RadiusType; }
            set { dimCmd.RadiusType = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public UNITTYPE Units
        {
            get { return dimCmd.Units; }
            set { dimCmd.Units = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_DIM_PROF_TYPE Profile
        {
            get { return dimCmd.Profile; }
            set { dimCmd.Profile = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_DIM_TP_MODIFIER TruePositionModifier
        {
            get { return dimCmd.TruePositionModifier; }
            set { dimCmd.TruePositionModifier = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_DIM_TP_USE_AXIS TruePosUseAxis
        {
            get { return dimCmd.TruePosUseAxis; }
            set { dimCmd.TruePosUseAxis = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_DIM_TP_MATERIAL_CONDITION TruePositionDatumModifier
        {
            get { return dimCmd.TruePositionDatumModifier; }
            set { dimCmd.TruePositionDatumModifier = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_DIM_TP_MATERIAL_CONDITION DimensionModifier
        {
            get { return dimCmd.DimensionModifier; }
            set { dimCmd.DimensionModifier = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_DIM_TP_MATERIAL_CONDITION Datum1Modifier
        {
            get { return dimCmd.Datum1Modifier; }
            set { dimCmd.Datum1Modifier = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_DIM_TP_MATERIAL_CONDITION Datum2Modifier
        {
            get { return dimCmd.Datum2Modifier; }
            set { dimCmd.Datum2Modifier = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_DIM_TP_MATERIAL_CONDITION Datum3Modifier
        {
            get { return dimCmd.Datum3Modifier; }
            set { dimCmd.Datum3Modifier = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public void Evaluate()
        {
            // Forwards to the underlying evaluation. The read-only properties above are read from
            // the same dimension object.
            dimCmd.Evaluate();
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public void AddAxes()
        {
            dimCmd.AddAxes();
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public object GetProfilePointInfos(ENUM_POINT_INFO_TYPES InfoType, FDATA_COORDSYS CoordSystem, string Alignment)
        {
            // Returns an untyped object straight from the automation call; nothing here converts
            // it.
            return dimCmd.GetProfilePointInfos(InfoType, CoordSystem, Alignment);
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public Command GetReferencedFeature(int Num)
        {
            // Returns the raw Command. Wrap it to get UId or ToString.
            return dimCmd.GetReferencedFeature(Num);
        }

        /// <summary>
        /// Not a method on <see cref="DimensionCmd" />, it just fetches the data from the CmdMsg parent
        /// </summary>
        public string DimRefId(int index)
        {
            // Reads the REF_ID field text from the parent Command, with index as that field's type
            // index. Returns null rather than throwing when the dimension view or its parent is
            // null.
            return dimCmd?.Parent?.GetText(ENUM_FIELD_TYPES.REF_ID, index);
        }
        public override string ToString()
        {
            // Type first, then ID, the reverse of WrappedCommand.ToString. Example: a dimension
            // with ID "DIM1" renders as its parent's OBTYPE name, a comma and a space, then
            // "DIM1".
            return $"{Type}, {ID}";
        }
    }
}
