using LORROTIX.Pcdmis.Dimensions.Helpers;
using PCDLRN;
using System.ComponentModel;

namespace LORROTIX.Pcdmis.Wrapped
{
    /// <summary>
    /// WrappedCommand
    /// </summary>
    public class WrappedCommand : ICommand
    {
        /// <summary>
        /// The CMD
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly Command cmd;

        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedCommand"/> class.
        /// </summary>
        /// <param name="_cmd">The cMD.</param>
        public WrappedCommand(Command _cmd)
        {
            // Keeps the caller's Command reference as it is. This class neither copies nor
            // releases it, so the COM object's lifetime stays with whoever created it. A null
            // argument is accepted here and only fails on the first member access.
            cmd = _cmd;
        }

        /// <summary>
        /// Builds a new PcdUniqueId from the wrapped command on every read. Keep the result in a
        /// local when it is used several times, for example as a dictionary key inside a loop.
        /// </summary>
        public PcdUniqueId UId => new PcdUniqueId(cmd);

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string _ID
        {
            // Both _ID and ID below forward to separately named members of the underlying command.
            // Neither setter checks the value before passing it on.
            get { return cmd._ID; }
            set { cmd._ID = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public int Count
        {
            // Number of items reachable through Item(Num). No range check is made there, so an
            // index outside what the underlying command accepts is handled, or rejected, by that
            // command.
            get { return cmd.Count; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string ID
        {
            get { return cmd.ID; }
            set { cmd.ID = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public Application Application
        {
            // A read-only link into the automation object model. The returned object is not
            // wrapped and not tracked by this class.
            get { return cmd.Application; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public Commands Parent
        {
            // This is the owning Commands collection, not a Command.
            // WrappedDimensionCommand.Parent returns the owning Command instead.
            get { return cmd.Parent; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public OBTYPE Type
        {
            get { return cmd.Type; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public AlignCmnd AlignmentCommand
        {
            // This and the typed views that follow each expose the same command through a
            // different interface. Check the matching Is... flag first, because no type check
            // happens here before the underlying view is returned.
            get { return cmd.AlignmentCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public DimensionCmd DimensionCommand
        {
            get { return cmd.DimensionCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public FeatCmd FeatureCommand
        {
            get { return cmd.FeatureCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ModalCmd ModalCommand
        {
            get { return cmd.ModalCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public MoveCmd MoveCommand
        {
            get { return cmd.MoveCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public FlowControlCmd FlowControlCommand
        {
            get { return cmd.FlowControlCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public Calibration CalibrationCommand
        {
            get { return cmd.CalibrationCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public IBasicScan BasicScanCommand
        {
            // BasicScanCommand and ScanCommand both return IBasicScan through two separate
            // underlying members. Pair each with its own flag, IsBasicScan or IsScan.
            get { return cmd.BasicScanCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_FEATURE_TYPES Feature
        {
            get { return cmd.Feature; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsAlignment
        {
            get { return cmd.IsAlignment; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsArrayIndex
        {
            get { return cmd.IsArrayIndex; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsCalibration
        {
            get { return cmd.IsCalibration; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsAttach
        {
            get { return cmd.IsAttach; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsFeature
        {
            get { return cmd.IsFeature; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsBasicScan
        {
            get { return cmd.IsBasicScan; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsDimension
        {
            get { return cmd.IsDimension; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsFlowControl
        {
            get { return cmd.IsFlowControl; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsOptMotion
        {
            get { return cmd.IsOptMotion; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsOptionProbe
        {
            get { return cmd.IsOptionProbe; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsLeapfrog
        {
            get { return cmd.IsLeapfrog; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsModal
        {
            get { return cmd.IsModal; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsMove
        {
            get { return cmd.IsMove; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool Marked
        {
            // A settable flag. Mark() further down is a separate call on the underlying command
            // and is not routed through this setter.
            get { return cmd.Marked; }
            set { cmd.Marked = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public Attach AttachCommand
        {
            get { return cmd.AttachCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ExternalCommand ExternalCommand
        {
            get { return cmd.ExternalCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsExternalCommand
        {
            get { return cmd.IsExternalCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public OPTIONPROBE OptionProbeCommand
        {
            get { return cmd.OptionProbeCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public LEAPFROG LeapfrogCommand
        {
            get { return cmd.LeapfrogCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public OptMotion OptMotionCommand
        {
            get { return cmd.OptMotionCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ArrayIndex ArrayIndexCommand
        {
            get { return cmd.ArrayIndexCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public FileIO FileIOCommand
        {
            get { return cmd.FileIOCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsFileIOCommand
        {
            get { return cmd.IsFileIOCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsStatistic
        {
            get { return cmd.IsStatistic; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsTempComp
        {
            get { return cmd.IsTempComp; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsComment
        {
            get { return cmd.IsComment; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsDisplayMetaFile
        {
            get { return cmd.IsDisplayMetaFile; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public TempComp TempCompCommand
        {
            get { return cmd.TempCompCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public DispMetaFile DisplayMetaFileCommand
        {
            get { return cmd.DisplayMetaFileCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public Comment CommentCommand
        {
            get { return cmd.CommentCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public STATISTICS StatisticCommand
        {
            get { return cmd.StatisticCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public TRACEFIELD TraceFieldCommand
        {
            get { return cmd.TraceFieldCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsTraceField
        {
            get { return cmd.IsTraceField; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ActiveTip ActiveTipCommand
        {
            get { return cmd.ActiveTipCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsActiveTip
        {
            get { return cmd.IsActiveTip; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public LoadProbe LoadProbeCommand
        {
            get { return cmd.LoadProbeCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsLoadProbe
        {
            get { return cmd.IsLoadProbe; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public DimFormat DimFormatCommand
        {
            get { return cmd.DimFormatCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsDimFormat
        {
            get { return cmd.IsDimFormat; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public DimInfo DimInfoCommand
        {
            get { return cmd.DimInfoCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsDimInfo
        {
            get { return cmd.IsDimInfo; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public LoadMachine LoadMachineCommand
        {
            get { return cmd.LoadMachineCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsLoadMachine
        {
            get { return cmd.IsLoadMachine; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public IBasicScan ScanCommand
        {
            get { return cmd.ScanCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsScan
        {
            get { return cmd.IsScan; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsHit
        {
            get { return cmd.IsHit; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsMeasuredFeature
        {
            get { return cmd.IsMeasuredFeature; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsConstructedFeature
        {
            get { return cmd.IsConstructedFeature; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsDCCFeature
        {
            get { return cmd.IsDCCFeature; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool SlaveArm
        {
            // Arm membership is read-only here. Change it through SetSlaveArm, SetMasterArm or
            // SetBothArms, which report the outcome as a bool.
            get { return cmd.SlaveArm; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool ShowIDOnCad
        {
            get { return cmd.ShowIDOnCad; }
            set { cmd.ShowIDOnCad = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool CopyMeasToNom
        {
            get { return cmd.CopyMeasToNom; }
            set { cmd.CopyMeasToNom = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string TypeDescription
        {
            get { return cmd.TypeDescription; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public DataTypes DataTypes
        {
            get { return cmd.DataTypes; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool MasterArm
        {
            get { return cmd.MasterArm; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool BothArms
        {
            get { return cmd.BothArms; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool RecalculateINOUT
        {
            get { return cmd.RecalculateINOUT; }
            set { cmd.RecalculateINOUT = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool HasBreakpoint
        {
            get { return cmd.HasBreakpoint; }
            set { cmd.HasBreakpoint = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string IPuid
        {
            get { return cmd.IPuid; }
            set { cmd.IPuid = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public int CadPointerCount
        {
            // Settable here. CadPointerAdd, CadPointerRemove and the get_/set_CadPointer accessors
            // near the end reach related members of the underlying command.
            get { return cmd.CadPointerCount; }
            set { cmd.CadPointerCount = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public int ItemIndex
        {
            get { return cmd.ItemIndex; }
            set { cmd.ItemIndex = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool Skipped
        {
            // Read-only. Together with MissedHit and UnexpectedHit, this reflects the underlying
            // command's state and has no setter here; ExpectsMiss is the settable one.
            get { return cmd.Skipped; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool TracksErrors
        {
            get { return cmd.TracksErrors; }
            set { cmd.TracksErrors = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool MissedHit
        {
            get { return cmd.MissedHit; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool UnexpectedHit
        {
            get { return cmd.UnexpectedHit; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool ExpectsMiss
        {
            get { return cmd.ExpectsMiss; }
            set { cmd.ExpectsMiss = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public int SlotType
        {
            get { return cmd.SlotType; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public DimensionCmd DimensionEndCommand
        {
            // A second DimensionCmd view, separate from DimensionCommand above.
            // WrappedDimensionCommand is always built from DimensionCommand, never from this one.
            get { return cmd.DimensionEndCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public int UserDefinedUniqueID
        {
            get { return cmd.UserDefinedUniqueID; }
            set { cmd.UserDefinedUniqueID = value; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsToolkitCommand
        {
            get { return cmd.IsToolkitCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ToolkitInternalCommands ToolkitInternalCommands
        {
            get { return cmd.ToolkitInternalCommands; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string DisplayID
        {
            get { return cmd.DisplayID; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public Strategies Strategies
        {
            get { return cmd.Strategies; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsFCFCommand
        {
            get { return cmd.IsFCFCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public FCFCommand FCFCommand
        {
            get { return cmd.FCFCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public Command ToolkitParentCommand
        {
            // Returned as a raw Command, not a WrappedCommand.
            get { return cmd.ToolkitParentCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string CommandGUIDString
        {
            get { return cmd.CommandGUIDString; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsToleranceCommand
        {
            get { return cmd.IsToleranceCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ToleranceCommand ToleranceCommand
        {
            get { return cmd.ToleranceCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public BladeScanCommand BladeScanCommand
        {
            get { return cmd.BladeScanCommand; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsBlade
        {
            get { return cmd.IsBlade; }
        }

        /// <summary>
        /// Nexts this instance.
        /// </summary>
        /// <returns></returns>
        public bool Next()
        {
            // The wrapper keeps one cmd reference for its whole life, so any change this call
            // makes to the underlying command is seen by every member of this wrapper. GetNext and
            // GetPrev return a separate Command instead.
            return cmd.Next();
        }

        /// <summary>
        /// Prevs this instance.
        /// </summary>
        /// <returns></returns>
        public bool Prev()
        {
            return cmd.Prev();
        }

        /// <summary>
        /// Removes this instance.
        /// </summary>
        public void Remove()
        {
            // The reference is kept after this call, so later members still forward to the same
            // underlying object. Do not keep using the wrapper once its command has been removed.
            cmd.Remove();
        }

        /// <summary>
        /// Dialogs this instance.
        /// </summary>
        /// <returns></returns>
        public bool Dialog()
        {
            return cmd.Dialog();
        }

        /// <summary>
        /// Items the specified number.
        /// </summary>
        /// <param name="Num">The number.</param>
        /// <returns></returns>
        public Command Item(int Num)
        {
            // Returns the raw Command. Wrap it in a new WrappedCommand to get UId and ToString.
            return cmd.Item(Num);
        }

        /// <summary>
        /// Dialog2s the specified dialog object.
        /// </summary>
        /// <param name="DialogObject">The dialog object.</param>
        /// <returns></returns>
        public bool Dialog2(ref DmisDialog DialogObject)
        {
            // Passed by ref so that any object the call writes back reaches the caller's variable.
            return cmd.Dialog2(ref DialogObject);
        }

        /// <summary>
        /// Sets the expression.
        /// </summary>
        /// <param name="Expression">The expression.</param>
        /// <param name="FieldType">Type of the field.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <returns></returns>
        public bool SetExpression(string Expression, ENUM_FIELD_TYPES FieldType, int TypeIndex)
        {
            // This and the following text and expression calls address a field by the pair (field
            // type, type index). The ...Ex overloads add a Content string as a further key. The
            // bool result is the underlying call's own success flag, passed on unchanged.
            return cmd.SetExpression(Expression, FieldType, TypeIndex);
        }

        /// <summary>
        /// Gets the expression.
        /// </summary>
        /// <param name="FieldType">Type of the field.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <returns></returns>
        public string GetExpression(ENUM_FIELD_TYPES FieldType, int TypeIndex)
        {
            return cmd.GetExpression(FieldType, TypeIndex);
        }

        /// <summary>
        /// Removes the expression.
        /// </summary>
        /// <param name="FieldType">Type of the field.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        public void RemoveExpression(ENUM_FIELD_TYPES FieldType, int TypeIndex)
        {
            cmd.RemoveExpression(FieldType, TypeIndex);
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        public bool EXECUTE()
        {
            // Forwards straight to the underlying execution. No state or error handling is added,
            // so any COM exception reaches the caller unchanged.
            return cmd.EXECUTE();
        }

        /// <summary>
        /// Marks this instance.
        /// </summary>
        public void Mark()
        {
            cmd.Mark();
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <param name="DataType">Type of the data.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <returns></returns>
        public string GetText(ENUM_FIELD_TYPES DataType, int TypeIndex)
        {
            return cmd.GetText(DataType, TypeIndex);
        }

        /// <summary>
        /// Puts the text.
        /// </summary>
        /// <param name="NewVal">The new value.</param>
        /// <param name="DataType">Type of the data.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <returns></returns>
        public bool PutText(string NewVal, ENUM_FIELD_TYPES DataType, int TypeIndex)
        {
            return cmd.PutText(NewVal, DataType, TypeIndex);
        }

        /// <summary>
        /// Res the draw.
        /// </summary>
        public void ReDraw()
        {
            cmd.ReDraw();
        }

        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <param name="HiPart">The hi part.</param>
        /// <param name="LoPart">The lo part.</param>
        public void GetUniqueID(ref int HiPart, ref int LoPart)
        {
            // Results come back only through the two ref arguments, so pass variables rather than
            // values. UId wraps the whole command instead of these two parts.
            cmd.GetUniqueID(ref HiPart, ref LoPart);
        }

        /// <summary>
        /// Determines whether [is expression valid] [the specified expression].
        /// </summary>
        /// <param name="Expression">The expression.</param>
        /// <returns>
        ///   <c>true</c> if [is expression valid] [the specified expression]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsExpressionValid(string Expression)
        {
            return cmd.IsExpressionValid(Expression);
        }

        /// <summary>
        /// Solves the expression.
        /// </summary>
        /// <param name="Expression">The expression.</param>
        /// <returns></returns>
        public Variable SolveExpression(string Expression)
        {
            // Returns the raw Variable. OptimizedSolveExpression below is a separate entry point
            // with the same signature.
            return cmd.SolveExpression(Expression);
        }

        /// <summary>
        /// Gets the toggle string.
        /// </summary>
        /// <param name="DataType">Type of the data.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <returns></returns>
        public string GetToggleString(ENUM_FIELD_TYPES DataType, int TypeIndex)
        {
            return cmd.GetToggleString(DataType, TypeIndex);
        }

        /// <summary>
        /// Sets the slave arm.
        /// </summary>
        /// <returns></returns>
        public bool SetSlaveArm()
        {
            return cmd.SetSlaveArm();
        }

        /// <summary>
        /// Sets the master arm.
        /// </summary>
        /// <returns></returns>
        public bool SetMasterArm()
        {
            return cmd.SetMasterArm();
        }

        /// <summary>
        /// Sets the both arms.
        /// </summary>
        /// <returns></returns>
        public bool SetBothArms()
        {
            return cmd.SetBothArms();
        }

        /// <summary>
        /// Sets the toggle string.
        /// </summary>
        /// <param name="ToggleIndex">Index of the toggle.</param>
        /// <param name="DataType">Type of the data.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <returns></returns>
        public bool SetToggleString(int ToggleIndex, ENUM_FIELD_TYPES DataType, int TypeIndex)
        {
            return cmd.SetToggleString(ToggleIndex, DataType, TypeIndex);
        }

        /// <summary>
        /// Optimizeds the solve expression.
        /// </summary>
        /// <param name="Expression">The expression.</param>
        /// <returns></returns>
        public Variable OptimizedSolveExpression(string Expression)
        {
            return cmd.OptimizedSolveExpression(Expression);
        }

        /// <summary>
        /// Optimizeds the set expression.
        /// </summary>
        /// <param name="Expression">The expression.</param>
        /// <param name="FieldType">Type of the field.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <returns></returns>
        public bool OptimizedSetExpression(string Expression, ENUM_FIELD_TYPES FieldType, int TypeIndex)
        {
            return cmd.OptimizedSetExpression(Expression, FieldType, TypeIndex);
        }

        /// <summary>
        /// Cads the pointer add.
        /// </summary>
        /// <param name="sNewValue">The s new value.</param>
        public void CadPointerAdd(string sNewValue)
        {
            // Adds one value per call. CadPointerCount above is settable as well.
            cmd.CadPointerAdd(sNewValue);
        }

        /// <summary>
        /// Cads the pointer remove.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public string CadPointerRemove(int index)
        {
            return cmd.CadPointerRemove(index);
        }

        /// <summary>
        /// Updates the dimension nominals.
        /// </summary>
        /// <param name="UpdateObjectText">if set to <c>true</c> [update object text].</param>
        public void UpdateDimensionNominals(bool UpdateObjectText)
        {
            cmd.UpdateDimensionNominals(UpdateObjectText);
        }

        /// <summary>
        /// Gets the toolkit data.
        /// </summary>
        /// <param name="sToolkitKey">The s toolkit key.</param>
        /// <returns></returns>
        public object GetToolkitData(string sToolkitKey)
        {
            // Toolkit data is an untyped object keyed by a string. The caller casts on read and
            // picks the key on write, so the same key string must be used on both sides.
            return cmd.GetToolkitData(sToolkitKey);
        }

        /// <summary>
        /// Puts the toolkit data.
        /// </summary>
        /// <param name="Value">The value.</param>
        /// <param name="sToolkitKey">The s toolkit key.</param>
        /// <returns></returns>
        public bool PutToolkitData(object Value, string sToolkitKey)
        {
            return cmd.PutToolkitData(Value, sToolkitKey);
        }

        /// <summary>
        /// Toggles the type of the command.
        /// </summary>
        /// <param name="MinorWordOrToggleIndex">Index of the minor word or toggle.</param>
        /// <returns></returns>
        public Command ToggleCommandType(object MinorWordOrToggleIndex)
        {
            // The returned Command is not wired back into this wrapper, which keeps its original
            // cmd. Wrap the result separately to work with it.
            return cmd.ToggleCommandType(MinorWordOrToggleIndex);
        }

        /// <summary>
        /// Removes the bundle instance.
        /// </summary>
        /// <param name="StationIndex">Index of the station.</param>
        /// <returns></returns>
        public bool RemoveBundleInstance(int StationIndex)
        {
            return cmd.RemoveBundleInstance(StationIndex);
        }

        /// <summary>
        /// Gets the bundle instance.
        /// </summary>
        /// <param name="StationIndex">Index of the station.</param>
        /// <returns></returns>
        public Command GetBundleInstance(int StationIndex)
        {
            // The bundle calls here and nearby are keyed by station index. GetBundleInstance hands
            // back a raw Command.
            return cmd.GetBundleInstance(StationIndex);
        }

        /// <summary>
        /// Adds the bundle instance.
        /// </summary>
        /// <param name="StationIndex">Index of the station.</param>
        /// <returns></returns>
        public bool AddBundleInstance(int StationIndex)
        {
            return cmd.AddBundleInstance(StationIndex);
        }

        /// <summary>
        /// Creates the bundle features.
        /// </summary>
        /// <returns></returns>
        public bool CreateBundleFeatures()
        {
            return cmd.CreateBundleFeatures();
        }

        /// <summary>
        /// Determines whether [is bundled command].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is bundled command]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsBundledCommand()
        {
            return cmd.IsBundledCommand();
        }

        /// <summary>
        /// Computes this instance.
        /// </summary>
        /// <returns></returns>
        public bool Compute()
        {
            return cmd.Compute();
        }

        /// <summary>
        /// Sets the expression ex.
        /// </summary>
        /// <param name="Expression">The expression.</param>
        /// <param name="FieldType">Type of the field.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <param name="Content">The content.</param>
        /// <returns></returns>
        public bool SetExpressionEx(string Expression, ENUM_FIELD_TYPES FieldType, int TypeIndex, string Content)
        {
            return cmd.SetExpressionEx(Expression, FieldType, TypeIndex, Content);
        }

        /// <summary>
        /// Gets the expression ex.
        /// </summary>
        /// <param name="FieldType">Type of the field.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <param name="Content">The content.</param>
        /// <returns></returns>
        public string GetExpressionEx(ENUM_FIELD_TYPES FieldType, int TypeIndex, string Content)
        {
            return cmd.GetExpressionEx(FieldType, TypeIndex, Content);
        }

        /// <summary>
        /// Removes the expression ex.
        /// </summary>
        /// <param name="FieldType">Type of the field.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <param name="Content">The content.</param>
        public void RemoveExpressionEx(ENUM_FIELD_TYPES FieldType, int TypeIndex, string Content)
        {
            cmd.RemoveExpressionEx(FieldType, TypeIndex, Content);
        }

        /// <summary>
        /// Gets the text ex.
        /// </summary>
        /// <param name="DataType">Type of the data.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <param name="Content">The content.</param>
        /// <returns></returns>
        public string GetTextEx(ENUM_FIELD_TYPES DataType, int TypeIndex, string Content)
        {
            return cmd.GetTextEx(DataType, TypeIndex, Content);
        }

        /// <summary>
        /// Puts the text ex.
        /// </summary>
        /// <param name="NewVal">The new value.</param>
        /// <param name="DataType">Type of the data.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <param name="Content">The content.</param>
        /// <returns></returns>
        public bool PutTextEx(string NewVal, ENUM_FIELD_TYPES DataType, int TypeIndex, string Content)
        {
            return cmd.PutTextEx(NewVal, DataType, TypeIndex, Content);
        }

        /// <summary>
        /// Gets the toggle string ex.
        /// </summary>
        /// <param name="DataType">Type of the data.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <param name="Content">The content.</param>
        /// <returns></returns>
        public string GetToggleStringEx(ENUM_FIELD_TYPES DataType, int TypeIndex, string Content)
        {
            return cmd.GetToggleStringEx(DataType, TypeIndex, Content);
        }

        /// <summary>
        /// Sets the toggle string ex.
        /// </summary>
        /// <param name="ToggleIndex">Index of the toggle.</param>
        /// <param name="DataType">Type of the data.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <param name="Content">The content.</param>
        /// <returns></returns>
        public bool SetToggleStringEx(int ToggleIndex, ENUM_FIELD_TYPES DataType, int TypeIndex, string Content)
        {
            return cmd.SetToggleStringEx(ToggleIndex, DataType, TypeIndex, Content);
        }

        /// <summary>
        /// Optimizeds the set expression ex.
        /// </summary>
        /// <param name="Expression">The expression.</param>
        /// <param name="FieldType">Type of the field.</param>
        /// <param name="TypeIndex">Index of the type.</param>
        /// <param name="Content">The content.</param>
        /// <returns></returns>
        public bool OptimizedSetExpressionEx(string Expression, ENUM_FIELD_TYPES FieldType, int TypeIndex, string Content)
        {
            return cmd.OptimizedSetExpressionEx(Expression, FieldType, TypeIndex, Content);
        }

        /// <summary>
        /// Gets the next.
        /// </summary>
        /// <returns></returns>
        public Command GetNext()
        {
            return cmd.GetNext();
        }

        /// <summary>
        /// Gets the previous.
        /// </summary>
        /// <returns></returns>
        public Command GetPrev()
        {
            return cmd.GetPrev();
        }

        /// <summary>
        /// Gets the <see cref="System.String"/> at the specified index.
        /// </summary>
        public string get_CadPointer(int index)
        {
            // Reads the underlying command's indexer under the CadPointer name.
            return cmd[index];
        }

        /// <summary>
        /// Setter for [].
        /// </summary>
        public void set_CadPointer(int index, string value)
        {
            cmd[index] = value;
        }

        /// <summary>
        /// Getter for GetFieldValue.
        /// </summary>
        public object get_GetFieldValue(ENUM_FIELD_TYPES DataType, int TypeIndex)
        {
            // The get_ methods from here on mirror parameterized properties of the automation
            // interface. C# can declare parameterized properties only as indexers, so interop
            // exposes these as get_ methods and they keep that form here.
            return cmd.get_GetFieldValue(DataType, TypeIndex);
        }

        /// <summary>
        /// Getter for HasField.
        /// </summary>
        public bool get_HasField(ENUM_FIELD_TYPES DataType, int TypeIndex)
        {
            return cmd.get_HasField(DataType, TypeIndex);
        }

        /// <summary>
        /// Getter for GetToggleValue.
        /// </summary>
        public int get_GetToggleValue(ENUM_FIELD_TYPES DataType, int TypeIndex)
        {
            return cmd.get_GetToggleValue(DataType, TypeIndex);
        }

        /// <summary>
        /// Getter for GetDataTypeCount.
        /// </summary>
        public int get_GetDataTypeCount(ENUM_FIELD_TYPES DataType)
        {
            // Takes only the field type. The UniqueIndex variant below also takes a type index,
            // and the Ex variants add Content.
            return cmd.get_GetDataTypeCount(DataType);
        }

        /// <summary>
        /// Getter for GetDataTypeCountUniqueIndex.
        /// </summary>
        public int get_GetDataTypeCountUniqueIndex(ENUM_FIELD_TYPES DataType, int TypeIndex)
        {
            return cmd.get_GetDataTypeCountUniqueIndex(DataType, TypeIndex);
        }

        /// <summary>
        /// Getter for GetFieldValueEx.
        /// </summary>
        public object get_GetFieldValueEx(ENUM_FIELD_TYPES DataType, int TypeIndex, string Content)
        {
            return cmd.get_GetFieldValueEx(DataType, TypeIndex, Content);
        }

        /// <summary>
        /// Getter for HasFieldEx.
        /// </summary>
        public bool get_HasFieldEx(ENUM_FIELD_TYPES DataType, int TypeIndex, string Content)
        {
            return cmd.get_HasFieldEx(DataType, TypeIndex, Content);
        }

        /// <summary>
        /// Getter for GetToggleValueEx.
        /// </summary>
        public int get_GetToggleValueEx(ENUM_FIELD_TYPES DataType, int TypeIndex, string Content)
        {
            return cmd.get_GetToggleValueEx(DataType, TypeIndex, Content);
        }

        /// <summary>
        /// Getter for GetDataTypeCountUniqueIndexEx.
        /// </summary>
        public int get_GetDataTypeCountUniqueIndexEx(ENUM_FIELD_TYPES DataType, int TypeIndex, string Content)
        {
            return cmd.get_GetDataTypeCountUniqueIndexEx(DataType, TypeIndex, Content);
        }

        /// <summary>
        /// Getter for GetDataTypeCountEx.
        /// </summary>
        public int get_GetDataTypeCountEx(ENUM_FIELD_TYPES DataType, string Content)
        {
            return cmd.get_GetDataTypeCountEx(DataType, Content);
        }

        public override string ToString()
        {
            // Reads two COM properties on each call, so it goes back to the automation server
            // every time. Example: a command whose ID is "PNT1" renders as "PNT1, " followed by
            // the OBTYPE name. WrappedDimensionCommand uses the reverse order.
            return $"{ID}, {Type}";
        }
    }
}
