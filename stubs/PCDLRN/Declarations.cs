// Stand-in declarations for PC-DMIS's automation type library (PCDLRN): the types that the
// project's own interface copies and code name, with only the members they call. The behaviour
// behind them is the small in-memory PC-DMIS in this folder.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PCDLRN
{
    public interface Application
    {
        PartProgram ActivePartProgram { get; }
        PartPrograms PartPrograms { get; }
        LmsLicense LmsLicense { get; }
        PortLock PortLock { get; }
        bool UserExit { get; set; }
        bool Visible { get; set; }
        string VersionString { get; }
        ApplicationObjectEvents ApplicationEvents { get; }
        void Quit();
        bool WaitUntilReady(int TimeOut);
        string GetRegistryString(string Section, string Entry);
        int GetRegistryInt(string Section, string Entry);
    }

    public interface PartPrograms
    {
        Application Application { get; }
        int Count { get; }
        PartProgram Item(int Index);
        PartProgram Open(string FileName, string MachineName);
        PartProgram OpenRoutine(string FileName, string CadFileName, string MachineName);
        PartProgram OpenEx(string FileName, string MachineName, bool IncludeCad, ref OpenRoutineStatus Status);
        PartProgram OpenRoutineEx(string FileName, string CadFileName, string MachineName, ref OpenRoutineStatus Status);
        void CloseAll();
    }

    public interface PartProgram
    {
        PartPrograms Parent { get; }
        Commands Commands { get; }
        ExecutedCommands ExecutedCommands { get; }
        PartProgramSettings PartProgramSettings { get; }
        string PartGuid { get; }
        string FullName { get; }
        string SerialNumber { get; }
        string PartName { get; }
        string RevisionNumber { get; }
        bool Close();
        bool Quit();
    }

    public interface Commands
    {
        PartProgram Parent { get; }
        int Count { get; }
        Command Item(object NameOrNum);
    }

    public interface PartProgramSettings { int MinusTolerancesShowNegative { get; set; } }
    public interface LmsLicense { bool UseLms { get; } string LmsLicenseId { get; } }
    public interface PortLock { int LockID { get; } }
    public interface Variable { string StringValue { get; } }
    public interface LoadProbe { string FileName { get; set; } }
    public interface ActiveTip { string TipID { get; set; } }

    public delegate void ApplicationObjectEvents_OnPCDMessageBoxOpenEventHandler(PCDMessageBox MessageBox);
    public interface ApplicationObjectEvents { event ApplicationObjectEvents_OnPCDMessageBoxOpenEventHandler OnPCDMessageBoxOpen; }

    // Coclass interfaces over the project's own interface copies.
    public interface Command : ICommand
    {
        [DispId(98), IndexerName("CadPointer")]
        string this[int index] { get; set; }
    }
    public interface DimensionCmd : IDimensionCmd { }
    public interface Comment : IComment { }
    public interface TRACEFIELD : ITraceField { }
    public interface ToleranceCommand : IToleranceCommand { }
    public interface ToolkitInternalCommands : IToolkitInternalCommands { }
    public interface PCDMessageBox : IPCDMessageBox { }

    // Named only in signatures.
    public interface AlignCmnd { }
    /// <summary>
    /// These interfaces declare no members, whereas the PCDLRN types of the same names expose
    /// properties and methods; code holding one here can only pass it along.
    /// </summary>
    public interface FeatCmd { }
    public interface ModalCmd { }
    public interface MoveCmd { }
    public interface FlowControlCmd { }
    public interface IBasicScan { }
    public interface Calibration { }
    public interface Attach { }
    public interface ExternalCommand { }
    public interface OPTIONPROBE { }
    public interface LEAPFROG { }
    public interface OptMotion { }
    public interface ArrayIndex { }
    public interface FileIO { }
    public interface TempComp { }
    public interface DispMetaFile { }
    public interface STATISTICS { }
    public interface DimFormat { }
    public interface DimInfo { }
    public interface LoadMachine { }
    public interface DataTypes { }
    public interface Strategies { }
    public interface FCFCommand { }
    public interface BladeScanCommand { }
    public interface DmisDialog { }
    public interface ExecutedCommands { }
    public interface Probes { }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_BUTTON_TYPE")]
    public enum ENUM_BUTTON_TYPE { IDOK = 1, IDYES = 6, IDNO = 7 }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.BringToZPositionMode")]
    public enum BringToZPositionMode { btzpmTOPMOST_ONLY = 0 }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.OpenRoutineStatus")]
    public enum OpenRoutineStatus { UnknownStatus = 0, RoutineOpened = 1, OpenedBackupCopy = 2 }

    /// <summary>
    /// Only the field types named here exist, numbered 0, 1, 2 and on in the listed order. PCDLRN's
    /// enumeration has many more members, so the value PC-DMIS gives one of these names need not
    /// equal the number here.
    /// </summary>
    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_FIELD_TYPES")]
    public enum ENUM_FIELD_TYPES
    {
        AXIS, DATUM_FOS_FEATNAME, DATUM_ID, DIM_BONUS, DIM_DEVIATION, DIM_MEASURED, DIM_OUTTOL, EES_TYPE,
        FCF_TOL_ZONE_TYPE, F_MINUS_TOL, F_PLUS_TOL, GDT_SYMBOL, LOWER_SIZE, LOWER_TOLERANCE, MEASUREMENT_TYPE,
        MODE_TYPE, MODIFIER_LIST, NOMINAL, OUTPUT_TYPE, REF_ID, REPORT_LABEL_AXIS, REPORT_LABEL_DEV,
        REPORT_LABEL_MEAS, REPORT_LABEL_NOMINAL, SEGMENT_TYPE, SHOW_OPTIONS, TOLERANCE_CODE, TP_MODIFIER,
        UNIT_TYPE, UPPER_SIZE, UPPER_TOLERANCE, USE_SIZE
    }

    /// <summary>
    /// Likewise OBTYPE keeps just these command types, numbered from 0 in the listed order, where
    /// PCDLRN's enumeration has many more.
    /// </summary>
    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.OBTYPE")]
    public enum OBTYPE
    {
        UNKNOWN_OBTYPE, ASME_SIZE_COMMAND, DATDEF_COMMAND, DIMENSION_2D_DISTANCE, DIMENSION_END_LOCATION,
        DIMENSION_KEYIN, DIMENSION_START_LOCATION, DIMENSION_TRUE_END_POSITION,
        DIMENSION_TRUE_START_POSITION, END_MEASURED_FEATURE, END_READ_TEMPERATURE, GAGE_FEATURE,
        ISO_SIZE_COMMAND, READ_TEMPERATURE, THICKNESS_GAGE,
    }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.UNITTYPE")]
    public enum UNITTYPE { INCH, MM }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_DIM_AXISTYPE")]
    public enum ENUM_DIM_AXISTYPE { DIM_AXIS_X, DIM_AXIS_Y, DIM_AXIS_Z, DIM_AXIS_D }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_DIM_OUTPUTTYPE")]
    public enum ENUM_DIM_OUTPUTTYPE { DIM_OUTPUT_STATS, DIM_OUTPUT_REPORT, DIM_OUTPUT_BOTH, DIM_OUTPUT_NONE }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_DIM_PERP_PARALLEL")]
    public enum ENUM_DIM_PERP_PARALLEL { DIM_PERPENDICULAR, DIM_PARALLEL }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_DIM_RADIUS_TYPE")]
    public enum ENUM_DIM_RADIUS_TYPE { DIM_NO_RADIUS, DIM_ADD_RADIUS, DIM_SUBTRACT_RADIUS }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_DIM_PROF_TYPE")]
    public enum ENUM_DIM_PROF_TYPE { DIM_PROF_FORM_ONLY, DIM_PROF_FORM_AND_LOCATION }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_DIM_TP_MODIFIER")]
    public enum ENUM_DIM_TP_MODIFIER { TP_MODIFIER_RFS, TP_MODIFIER_MMC, TP_MODIFIER_LMC }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_DIM_TP_USE_AXIS")]
    public enum ENUM_DIM_TP_USE_AXIS { TP_USE_AXIS_NONE, TP_USE_AXIS_DIAMETER, TP_USE_AXIS_ALL }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_DIM_TP_MATERIAL_CONDITION")]
    public enum ENUM_DIM_TP_MATERIAL_CONDITION { TP_MATERIAL_RFS, TP_MATERIAL_MMC, TP_MATERIAL_LMC }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_FEATURE_TYPES")]
    public enum ENUM_FEATURE_TYPES { F_NONE, F_POINT, F_LINE, F_PLANE, F_CIRCLE, F_CYLINDER }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.TraceDataSourceEnum")]
    public enum TraceDataSourceEnum { TRACE_SOURCE_USER_INPUT, TRACE_SOURCE_VALUE_LIST }

    [TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.TraceValueTypeEnum")]
    public enum TraceValueTypeEnum { TRACE_VALUE_ALPHANUMERIC, TRACE_VALUE_NUMERIC }
}
