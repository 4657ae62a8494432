using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using LORROTIX.Pcdmis.Automation.Helpers;
using LORROTIX.Pcdmis.Dimensions;
using LORROTIX.Pcdmis.Dimensions.Interfaces;
using PCDLRN;

namespace LORROTIX.Pcdmis.Automation;

/// <summary>
/// Provides a base class for scripting to PC-DMIS.
/// </summary>
public class AutomationBase : IDisposable
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool disposed;
  [EditorBrowsable(EditorBrowsableState.Never)]
  private PCDLRN.Application _app;
  [EditorBrowsable(EditorBrowsableState.Never)]
  private PCDLRN.PartPrograms _parts;
  [EditorBrowsable(EditorBrowsableState.Never)]
  private PCDLRN.PartProgram _part;
  [EditorBrowsable(EditorBrowsableState.Never)]
  private PCDLRN.ExecutedCommands _cmdsEx;
  [EditorBrowsable(EditorBrowsableState.Never)]
  private PCDLRN.Commands _cmds;
  [EditorBrowsable(EditorBrowsableState.Never)]
  private PCDLRN.Command _cmd;
  [EditorBrowsable(EditorBrowsableState.Never)]
  private PCDLRN.Probes _probes;

  /// <summary>
  /// Identifies the COM interface to the PC-DMIS Application.
  /// </summary>
  public string Id { get; private set; } = "PCDLRN.Application";

  /// <summary>
  /// Provides the object of current /open application. Nothing if no application is open.
  /// </summary>
  public PCDLRN.Application App
  {
    get => _app;
    set
    {
      _app = value;
      // Setting this re-reads the minus-tolerance flag from the application's active program, not
      // from Part.
      RefreshMinusTolShowNegativeCache();
    }
  }

  /// <summary>
  /// Provides the object of open InspectionRoutine Manager. Nothing if no application is open.
  /// </summary>
  public PCDLRN.PartPrograms Parts
  {
    get => _parts;
    set => _parts = value;
  }

  /// <summary>
  /// Provides the object of active routine. Nothing if no part is open.
  /// </summary>
  public PCDLRN.PartProgram Part
  {
    get => _part;
    set
    {
      _part = value;
      // The flag is read from App's active program, which need not be the object just assigned.
      RefreshMinusTolShowNegativeCache();
    }
  }

  /// <summary>
  /// Provides the object of commands sequence in the executed order. Nothing if no part is open.
  /// </summary>
  public PCDLRN.ExecutedCommands CmdsEx
  {
    get => _cmdsEx;
    set => _cmdsEx = value;
  }

  /// <summary>
  /// Provides the command sequence object of the commands in the Part Program Edit Window. Nothing if no part is open.
  /// </summary>
  public PCDLRN.Commands Cmds
  {
    get => _cmds;
    set => _cmds = value;
  }

  /// <summary>
  /// Provides the object of command of the current position in Part Program Edit Window.
  /// </summary> 
  public PCDLRN.Command Cmd
  {
    get => _cmd;
    set => _cmd = value;
  }

  /// <summary>
  /// Provides the object of available probes in the current environment.
  /// </summary>
  public PCDLRN.Probes Probes
  {
    get => _probes;
    set => _probes = value;
  }

  /// <summary>
  /// Provides the Type of COM identified by COM InterfaceId which was passed by the constructor.
  /// </summary>
  public Type? ComType { get; set; }

  /// <summary>
  /// Read-only property returns the PCD-DMIS EID.
  /// </summary>
  public string EID => GetPcdmisEID();

  [EditorBrowsable(EditorBrowsableState.Never)]
  private PartInfoSnapshot _cachedPartInfo = PartInfoSnapshot.Empty;
  [EditorBrowsable(EditorBrowsableState.Never)]
  private string? _cachedPartGuid;

  /// <summary>
  /// Returns a value when an application is connected.
  /// </summary>
  public bool IsAppConnected => App is not null;

  /// <summary>
  /// Returns a value when part is opened.
  /// </summary>
  public bool IsRoutineConnected => Part is not null;

  /// <summary>
  /// Identifies whether or not PC-DMIS is Running.
  /// </summary>
  public bool IsRunning => ProcessRunning();

  /// <summary>
  /// Identifies whether or not admin privileges.
  /// </summary>
  public bool IsAdmin
  {
    get
    {
      using var p = PcdProcess();
      // The found process handle is owned here and disposed. A missing process counts as not
      // elevated.
      return p is not null && CheckAdmin.IsPcdProcessElevated(p);
    }
  }

  /// <summary>
  /// Identifies whether or not administrator PC-DMIS are equal.
  /// </summary>
  public bool EqualsPrivileges => IsAdmin == CheckAdmin.IsCurrentProcessElevated();

  /// <summary>
  /// Identifies if the option Minus Tolerances Show Negative Sign is enabled. Refreshed from the active part program
  /// whenever <see cref="App"/> or <see cref="Part"/> is set.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool _minusTolShowNegative;

  public bool MinusTolShowNegative => _minusTolShowNegative;

  #region Constructors
  public AutomationBase()
  { }

  /// <param name="connectPcdmis">When true, creates Application, Parts, Part and commands collections.</param>
  public AutomationBase(bool connectPcdmis)
  {
    if (connectPcdmis)
    {
      // The order matters because each object is read from the one before it. A null anywhere
      // leaves everything after it null.
      App = PcdApplication();
      Parts = App?.PartPrograms;
      Part = App?.ActivePartProgram;
      CmdsEx = Part?.ExecutedCommands;
      Cmds = Part?.Commands;
    }
  }

  /// <summary>
  /// Scripting to PC-DMIS related to the scope selected.
  /// </summary>
  public AutomationBase(AutomationScope scope)
  {
    // PartOnly leaves Parts and both command collections null. Any other scope value leaves every
    // object null.
    switch (scope)
    {
      case AutomationScope.PartOnly:
        App = PcdApplication();
        Part = App?.ActivePartProgram;
        break;

      case AutomationScope.Full:
        App = PcdApplication();
        Parts = App?.PartPrograms;
        Part = App?.ActivePartProgram;
        CmdsEx = Part?.ExecutedCommands;
        Cmds = Part?.Commands;
        break;

      default: break;
    }
  }

  /// <summary>
  /// Creates the object of PC-DMIS Application.
  /// Returns nothing if PC-DMIS runs under the priviliges different from the priviliges of PC-DMIS Mamager.
  /// </summary>
  private PCDLRN.Application? PcdApplication()
  {
    // This only attaches to a process that is already running and whose elevation matches this
    // process. Otherwise it returns null without starting anything.
    if (ProcessRunning() && EqualsPrivileges)
    {
      // This also sets ComType as a side effect.
      ComType = Type.GetTypeFromProgID(Id);
      if (ComType != null)
      {
        // Get the current PC-DMIS Application object    
        if (Activator.CreateInstance(ComType) is PCDLRN.Application app)
          return app;
      }
    }
    return null;
  }
  #endregion

  #region Helper Methods
  /// <summary>
  /// Identifies whether or not PC-DMIS is Running.
  /// </summary>
  public static bool ProcessRunning()
  {
    using var proc = PcdProcess();
    return proc is not null;
  }

  private static Process? PcdProcess()
  {
    // Only the first matching process is kept. The rest are disposed at once, and the caller owns
    // the one returned.
    Process[] ps = Process.GetProcessesByName("PCDLRN");

    if (ps.Length == 0)
      return null;

    Process result = ps[0];
    for (int i = 1; i < ps.Length; i++)
      ps[i].Dispose();
    return result;
  }

  /// <summary>
  /// Returns PC-DMIS EID.
  /// </summary>
  private string GetPcdmisEID()
  {
    try
    {
      if (App is not null)
      {
        // An LMS licence returns its id. Otherwise the port lock id is returned in uppercase hex,
        // so 255 gives "FF". Any exception gives an empty string.
        if (App.LmsLicense.UseLms)
          return App.LmsLicense.LmsLicenseId;
        return App.PortLock.LockID.ToString("X"); // dongle ID
      }
    }
    catch (Exception)
    { }

    return string.Empty;
  }

  /// <summary>
  /// Retrieves the guid, path, serial number, name, and revision from the specified part.
  /// Built once per part GUID and cached.
  /// </summary>
  public bool TryGetPartInfoSnapshot(out PartInfoSnapshot snapshot)
  {
    // The cache is keyed only by the part GUID, compared ordinally. A null GUID counts as empty,
    // and details changed without a GUID change are not re-read.
    var p = _part;
    if (p is null)
    {
      snapshot = PartInfoSnapshot.Empty;
      return false;
    }

    try
    {
      var guid = p.PartGuid ?? string.Empty;
      if (_cachedPartGuid is not null && string.Equals(guid, _cachedPartGuid, StringComparison.Ordinal))
      {
        snapshot = _cachedPartInfo;
        return true;
      }

      snapshot = new PartInfoSnapshot(
          guid,
          p.FullName ?? string.Empty,
          p.SerialNumber ?? string.Empty,
          p.PartName ?? string.Empty,
          p.RevisionNumber ?? string.Empty);

      // The cache is updated only after every read succeeded. A failed read keeps the previous
      // snapshot.
      _cachedPartGuid = guid;
      _cachedPartInfo = snapshot;
      return true;
    }
    catch (Exception)
    {
      snapshot = PartInfoSnapshot.Empty;
      return false;
    }
  }
  #endregion

  /// <summary>
  /// Determines whether all reference features for a dimension have been measured in the current part program.
  /// </summary>
  /// <param name="dimension">The dimension to check for measurement status of its reference features. Cannot be null.</param>
  /// <returns>true if all reference features are measured; otherwise, false.</returns>
  public bool IsDimensionMeasured(DimensionBase dimension)
  {
    // Only the first item decides. An empty list, or an unmarked or skipped first item, counts as
    // not measured.
    if (dimension is null || dimension.Items.Count == 0)
      return false;

    DimensionModel dim = dimension.Items[0];
    if (!dim.IsMarked || dim.IsSkipped)
      return false;

    Application? localApp = null;
    PartProgram? localPart = null;
    Commands? localCmds = null;
    try
    {
      // Without Cmds, a temporary connection is made. It fills only locals, which the finally
      // block releases unless they are the very objects held in App and Part, so those stay usable.
      var cmds = Cmds;
      if (cmds is null)
      {
        localApp = PcdApplication();
        localPart = localApp?.ActivePartProgram;
        localCmds = localPart?.Commands;
        cmds = localCmds;
      }

      if (cmds is null)
        return false;

      // Check Feat1, Feat2, Feat3 (Tertiary) and their linked Associated Features.
      var featureRefs = new[] { (dim.Feat1, 1), (dim.Feat2, 2), (dim.Feat3, 3) };

      // The index 1 to 3 selects which REF_ID of the named feature is followed.
      foreach (var (name, refIndex) in featureRefs)
      {
        if (!IsFeatureRefMeasured(cmds, name, refIndex))
          return false;
      }

      // Check Datums
      var datums = new[] { dim.Datum1, dim.Datum2, dim.Datum3 };

      foreach (var datumName in datums)
      {
        if (!IsDatumMeasured(cmds, datumName))
          return false;
      }

      return true;
    }
    catch (Exception)
    {
      // Any COM failure during the checks reports the dimension as not measured.
      return false;
    }
    finally
    {
      // Objects are released in reverse order of acquisition.
      ReleaseSingleComObject(ref localCmds);
      if (!ReferenceEquals(localPart, _part))
        ReleaseSingleComObject(ref localPart);
      if (!ReferenceEquals(localApp, _app))
        ReleaseSingleComObject(ref localApp);
    }
  }

  private static bool IsFeatureRefMeasured(Commands cmds, string name, int refIndex)
  {
    // An empty name, a feature that cannot be found, or an empty reference id all count as
    // measured.
    if (string.IsNullOrEmpty(name))
      return true;

    Command? featCmd = null;
    Command? refCmd = null;
    try
    {
      featCmd = cmds.Item(name);
      if (featCmd is null)
        return true; // If not found, we can't conclude it's unmeasured here.

      var refId = featCmd.get_GetFieldValue(ENUM_FIELD_TYPES.REF_ID, refIndex) as string;
      if (string.IsNullOrEmpty(refId))
        return true;

      refCmd = cmds.Item(refId);
      // A reference that cannot be found counts as measured. A reference that is found must be
      // marked and not skipped.
      return refCmd is null || refCmd is { Marked: true, Skipped: false };
    }
    finally
    {
      ReleaseSingleComObject(ref refCmd);
      ReleaseSingleComObject(ref featCmd);
    }
  }

  private static bool IsDatumMeasured(Commands cmds, string name)
  {
    if (string.IsNullOrEmpty(name))
      return true;

    Command? datumCmd = null;
    try
    {
      datumCmd = cmds.Item(name);
      if (datumCmd is null)
        return true;

      // Reference slots 1 through 3 of the datum are checked. Any found reference that is unmarked
      // or skipped fails the datum.
      for (int j = 1; j <= 3; j++)
      {
        var refId = datumCmd.get_GetFieldValue(ENUM_FIELD_TYPES.REF_ID, j) as string;
        if (!string.IsNullOrEmpty(refId))
        {
          Command? refCmd = null;
          try
          {
            refCmd = cmds.Item(refId);
            if (refCmd is not null && (!refCmd.Marked || refCmd.Skipped))
              return false;
          }
          finally
          {
            ReleaseSingleComObject(ref refCmd);
          }
        }
      }
      return true;
    }
    finally
    {
      ReleaseSingleComObject(ref datumCmd);
    }
  }

  /// <summary>
  /// Reloads <see cref="MinusTolShowNegative"/> from the active part program (e.g. after a program change).
  /// </summary>
  private void RefreshMinusTolShowNegativeCache()
  {
    PCDLRN.PartProgram? p = null;
    PCDLRN.PartProgramSettings? settings = null;
    try
    {
      p = _app?.ActivePartProgram;
      settings = p?.PartProgramSettings;
      // Only -1 counts as enabled. Any other value, or a missing program or settings object, reads
      // as off.
      _minusTolShowNegative = settings?.MinusTolerancesShowNegative == -1;
    }
    catch
    {
      _minusTolShowNegative = false;
    }
    finally
    {
      ReleaseSingleComObject(ref settings);
      // The program is released unless it is the very object held in _part, so the stored Part
      // stays usable.
      if (!ReferenceEquals(p, _part))
      {
        ReleaseSingleComObject(ref p);
      }
    }
  }

  public void Disconnect()
  {
    if (!disposed)
    {
      // Disconnect from the PC-DMIS automation application
      Id = string.Empty;
      Dispose();
    }
  }

  /// <summary>Releases all COM objects reachable from this instance. Does not suppress finalization.</summary>
  private void ReleaseComObjects()
  {
    // Fields are released through ref, bypassing the setters, so the minus-tolerance refresh does
    // not run during teardown. The application goes last.
    ReleaseSingleComObject(ref _cmd);
    ReleaseSingleComObject(ref _cmds);
    ReleaseSingleComObject(ref _cmdsEx);
    ReleaseSingleComObject(ref _probes);
    ReleaseSingleComObject(ref _part);
    ReleaseSingleComObject(ref _parts);
    ReleaseSingleComObject(ref _app);
  }

  private static void ReleaseSingleComObject<T>(ref T? comObject) where T : class
  {
    if (comObject is null)
      return;
    try
    {
      // A final release drops every runtime reference to the COM object in this process, so any
      // other holder of the same wrapper loses it too. Failures are ignored, and the field is
      // nulled regardless.
      Marshal.FinalReleaseComObject(comObject);
    }
    catch (Exception)
    { }
    finally
    {
      comObject = null;
    }
  }

  protected virtual void Dispose(bool disposing)
  {
    if (!disposed)
    {
      if (disposing)
      {
        ComType = null;
      }

      // This also runs from the finalizer. COM objects are released on both paths, while ComType
      // is cleared only on explicit disposal.
      ReleaseComObjects();

      disposed = true;
    }
  }

  ~AutomationBase() => Dispose(disposing: false);

  public void Dispose()
  {
    Dispose(disposing: true);
    GC.SuppressFinalize(this);
  }

  public override string ToString() => $"{App?.VersionString}, connected = {IsAppConnected}";

  #region Async method

  #region Close App
  /// <summary>
  /// When no part is open, closes the PC-DMIS application.
  /// </summary> 
  public void CloseApplication()
  {
    // The application quits only when every routine is closed. Otherwise nothing happens.
    if (App is not null && AllRoutinesClosed())
    {
      App.UserExit = true;
      App.Quit();
      Disconnect();
    }
  }

  public bool ProcessClosed(int timeOutInSeconds = 20)
  {
    int t = 0;
    var closed = false;
    // The process is polled once per second while t stays within the timeout. With 20, that is up
    // to 21 checks, about 21 s. Because the delay follows each check, even success takes at least
    // 1 s.
    while (!(closed || t > timeOutInSeconds))
    {
      closed = !ProcessRunning();
      Task.Delay(1000).Wait();
      t += 1;
    }
    return closed;
  }

  /// <summary>
  /// (Experimental) When no part is open, closes the PC-DMIS application asynchronously.
  /// </summary> 
  public async Task CloseApplicationAsync()
  {
    if (App is not null)
    {
      if (await AllRoutinesClosedAsync())
      {
        App.UserExit = true;
        await Task.Run(() => { App.Quit(); });
        Task.Delay(20).Wait();
        Disconnect();
      }
    }
  }

  /// <summary>
  /// (Experimental) Waits asynchronously until the PC-DMIS process has exited or the timeout has elapsed.
  /// </summary> 
  public async Task<bool> ProcessClosedAsync(int timeOutInSeconds = 20)
  {
    int t = 0;
    var closed = false;
    while (!(closed || t > timeOutInSeconds))
    {
      closed = !ProcessRunning();
      await Task.Delay(1000);
      t += 1;
    }
    return closed;
  }

  /// <summary>
  /// Closes the active part.
  /// </summary> 
  public bool RoutineClosed()
  {
    // Part is set to null before the return, so the result is always true. A failing Close shows
    // up only as an exception.
    Part = App?.ActivePartProgram;
    Part?.Close();
    Part = null;

    return Part is null;
  }

  /// <summary>
  /// Unloads all parts that are open.
  /// </summary> 
  /// 
  public bool AllRoutinesClosed()
  {
    if (App is not null)
    {
      Parts = App.PartPrograms;
      if (Parts.Count > 0)
      {
        // PartPrograms is indexed from 1 and loses each part that quits, so it is walked from the
        // last part. Each Part assignment also refreshes the minus-tolerance flag.
        for (var i = Parts.Count; i >= 1; i--)
        {
          Part = Parts.Item(i);
          Part.Quit();
          Part = null;
        }
      }
      // Success is judged by a fresh count being zero.
      return App.PartPrograms.Count == 0;
    }

    return false;
  }

  /// <summary>
  /// (Experimental) Closes any active part.
  /// </summary> 
  public async Task<bool> RoutineClosedAsync()
  {
    Part = App?.ActivePartProgram;

    await Task.Run(() => { Part?.Close(); });
    Task.Delay(20).Wait();

    Part = null;
    return Part is null;
  }

  /// <summary>
  /// (Experimental) Unloads all parts that are open.
  /// </summary> 
  /// 
  public async Task<bool> AllRoutinesClosedAsync()
  {
    if (App is not null)
    {
      Parts = App.PartPrograms;
      if (Parts.Count > 0)
      {
        for (var i = Parts.Count; i >= 1; i--)
        {
          Part = Parts.Item(i);
          // Part is read inside the lambda on the worker thread after being assigned here.
          await Task.Run(() => { return Part.Quit(); });
          Task.Delay(20).Wait();
          Part = null;
        }
      }
      return App.PartPrograms.Count == 0;
    }

    return false;
  }
  #endregion Close

  /// <summary>
  /// Returns a PC-DMIS translated message string that corresponds to the number specified.
  /// </summary>
  /// <param name="number">A specified message number.</param>
  /// <returns> A string value.</returns>
  public string MessageString(int number)
  {
    // PC-DMIS user interface is capable of displaying multiple languages.
    // Many of the messages used to operate PC-DMIS are available in all languages that PC-DMIS supports. 
    try
    {
      // This overwrites the Part, Cmds and Cmd fields. The first command is used only as a context
      // for evaluating the expression.
      Part = App?.ActivePartProgram;
      if (Part is not null)
      {
        Cmds = Part.Commands;
        Cmd = Cmds?.Item(1);
        if (Cmd is not null)
        {
          // Number 42 builds GETSETTING("LANGSTR(42)"). Any failure, or a routine with no
          // commands, gives an empty string.
          return Cmd.SolveExpression($"GETSETTING(\"LANGSTR({number})\")").StringValue;
        }
      }
    }
    catch (Exception)
    { }

    return string.Empty;
  }

  /// <summary>
  /// (Experimental) Returns a PC-DMIS translated message string that corresponds to the number specified.
  /// </summary>
  /// <param name="number">A specified message number.</param>
  /// <returns> A string value.</returns>
  /// <remarks>
  /// PC-DMIS user interface is capable of displaying multiple languages.
  /// Many of the messages used to operate PC-DMIS are available in all languages that PC-DMIS supports. 
  /// </remarks>
  public async Task<string> MessageStringAsync(int number)
  {
    // PC-DMIS user interface is capable of displaying multiple languages.
    // Many of the messages used to operate PC-DMIS are available in all languages that PC-DMIS supports. 
    try
    {
      Part = App?.ActivePartProgram;
      if (Part is not null)
      {
        Cmds = Part.Commands;
        Cmd = Cmds?.Item(1);
        if (Cmd is not null)
        {
          return await Task.Run(() => { return Cmd.SolveExpression($"GETSETTING(\"LANGSTR({number})\")").StringValue; });
        }
      }
    }
    catch (Exception)
    { }

    return string.Empty;
  }

  /// <summary>
  /// Opens the specified part program located in the specified measurement device folder.
  /// </summary> 
  public bool RoutineIsOpen(string routineName, string machineName)
  {
    if (App is not null && !string.IsNullOrWhiteSpace(routineName) && !string.IsNullOrWhiteSpace(machineName))
    {
      try
      {
        // A failed open leaves Part unchanged and reports false.
        Part = App.PartPrograms.Open(routineName, machineName);
      }
      catch (Exception)
      { return false; }
    }

    return Part is not null;
  }

  /// <summary>
  /// Opens the specified PC-DMIS routine and CAD file.
  /// </summary> 
  public bool RoutineIsOpen(string routineName, string cadName, string machineName)
  {
    if (App is not null && !string.IsNullOrWhiteSpace(routineName) && !string.IsNullOrWhiteSpace(machineName))
    {
      try
      {
        Part = App.PartPrograms.OpenRoutine(routineName, cadName, machineName);
      }
      catch (Exception)
      { return false; }
    }

    return Part is not null;
  }

  /// <summary>
  /// Opens a specified part program or opens a part program that already exists.
  /// </summary> 
  public bool RoutineIsOpen(string routineName, string machineName, bool includeCad)
  {
    bool status = false;
    if (App is not null && !string.IsNullOrWhiteSpace(routineName) && !string.IsNullOrWhiteSpace(machineName))
    {
      OpenRoutineStatus openStatus = OpenRoutineStatus.UnknownStatus;
      try
      {
        Part = App.PartPrograms.OpenEx(routineName, machineName, includeCad, ref openStatus);
      }
      catch (Exception)
      { }
      // An opened backup copy counts as success even when Part is null. Any other status,
      // including the unknown start value, counts as failure.
      status = (Part is not null && openStatus == OpenRoutineStatus.RoutineOpened) || (openStatus == OpenRoutineStatus.OpenedBackupCopy);
    }

    return status;
  }

  /// <summary>
  /// Opens the specified PC-DMIS routine and CAD file.
  /// </summary> 
  public bool RoutineIsOpen(string routineName, string cadName, string machineName, bool useRoutineStatus)
  {
    bool status = false;
    if (App is not null && !string.IsNullOrWhiteSpace(routineName) && !string.IsNullOrWhiteSpace(machineName))
    {
      if (useRoutineStatus)
      {
        OpenRoutineStatus openStatus = OpenRoutineStatus.UnknownStatus;
        try
        {
          Part = App.PartPrograms.OpenRoutineEx(routineName, cadName, machineName, ref openStatus);
        }
        catch (Exception)
        { }
        status = (Part is not null && openStatus == OpenRoutineStatus.RoutineOpened) || (openStatus == OpenRoutineStatus.OpenedBackupCopy);
      }
      else
        return RoutineIsOpen(routineName, cadName, machineName);
    }

    return status;
  }

  /// <summary>
  /// (Experimental) Opens the specified part program located in the specified measurement device folder.
  /// </summary> 
  public async Task<bool> RoutineIsOpenAsync(string routineName, string machineName)
  {
    if (App is not null && !string.IsNullOrWhiteSpace(routineName) && !string.IsNullOrWhiteSpace(machineName))
    {
      try
      {
        Part = await Task.Run(() => { return App.PartPrograms.Open(routineName, machineName); });
      }
      catch (Exception)
      { return false; }
    }

    return Part is not null;
  }

  /// <summary>
  /// (Experimental) Opens the specified PC-DMIS routine and CAD file.
  /// </summary> 
  public async Task<bool> RoutineIsOpenAsync(string routineName, string cadName, string machineName)
  {
    if (App is not null && !string.IsNullOrWhiteSpace(routineName) && !string.IsNullOrWhiteSpace(machineName))
    {
      try
      {
        Part = await Task.Run(() => { return App.PartPrograms.OpenRoutine(routineName, cadName, machineName); });
      }
      catch (Exception)
      { return false; }
    }

    return Part is not null;
  }

  /// <summary>
  /// (Experimental) Opens the specified part program located in the specified measurement device folder.
  /// </summary> 
  public async Task<bool> RoutineIsOpenAsync(string routineName, string machineName, bool includeCad)
  {
    var status = false;
    if (App is not null && !string.IsNullOrWhiteSpace(routineName) && !string.IsNullOrWhiteSpace(machineName))
    {
      OpenRoutineStatus openStatus = OpenRoutineStatus.UnknownStatus;
      try
      {
        // The lambda captures openStatus, so the status written on the worker thread is read after
        // the await.
        Part = await Task.Run(() => { return App.PartPrograms.OpenEx(routineName, machineName, includeCad, ref openStatus); });
        Task.Delay(20).Wait();
      }
      catch (Exception)
      { }
      status = (Part is not null && openStatus == OpenRoutineStatus.RoutineOpened) || (openStatus == OpenRoutineStatus.OpenedBackupCopy);
    }

    return status;
  }

  /// <summary>
  /// (Experimental) Opens the specified PC-DMIS routine and CAD file.
  /// </summary> 
  public async Task<bool> RoutineIsOpenAsync(string routineName, string cadName, string machineName, bool useRoutineStatus)
  {
    var status = false;
    if (App is not null && !string.IsNullOrWhiteSpace(routineName) && !string.IsNullOrWhiteSpace(machineName))
    {
      if (useRoutineStatus)
      {
        OpenRoutineStatus openStatus = OpenRoutineStatus.UnknownStatus;
        try
        {
          Part = await Task.Run(() => { return App.PartPrograms.OpenRoutineEx(routineName, cadName, machineName, ref openStatus); });
          Task.Delay(20).Wait();
        }
        catch (Exception)
        { }
        status = (Part is not null && openStatus == OpenRoutineStatus.RoutineOpened) || (openStatus == OpenRoutineStatus.OpenedBackupCopy);
      }
      else
        return await RoutineIsOpenAsync(routineName, cadName, machineName);
    }

    return status;
  }
  #endregion

  /// <summary>
  /// Starts the PC-DMIS application, if it is not currently running; otherwise, becomes an automation client to the running PC-DMIS application.
  /// </summary>
  /// <param name="timeOutInSeconds">The amount of time in seconds to wait for the PC-DMIS application to respond.</param>
  /// <returns>True when user is authorized and PcdApplication object was retrieved successfully.</returns>
  public bool CanStart(int timeOutInSeconds = 60)
  {
    // Check if PC-DMIS is running
    if (!ProcessRunning())
    {
      // Get the Type for the PC-DMIS Application
      ComType = Type.GetTypeFromProgID(Id);
      if (ComType != null)
      {
        // Create and start PC-DMIS Application
        try
        {
          // Creating the COM instance while no process runs starts the application. WaitUntilReady
          // then blocks for up to the given seconds.
          App = Activator.CreateInstance(ComType) as PCDLRN.Application;
          // Wait until PC-DMIS Application is ready to accept requests
          // from automation clients.
          App?.WaitUntilReady(timeOutInSeconds);
        }
        catch (Exception)
        {
          // Any creation or readiness failure leaves App null.
          App = null; // can not retrieve COM object;
        }
      }
    }
    else
    {
      // When the process already runs, attaching happens only if elevation matches.
      App = PcdApplication();
    }

    return App is not null;
  }

  /// <summary>
  /// Retrieves PC-DMIS application, parts and active part objects.
  /// </summary>
  public bool ApplicationConnected()
  {
    // This path does not compare elevation. If the process is not running, App keeps its previous
    // value, which decides the result.
    if (ProcessRunning())
    {
      // Get the Type for the PC-DMIS Application
      ComType = Type.GetTypeFromProgID(Id);
      if (ComType != null)
      {
        // Get the current PC-DMIS Application object    
        App = Activator.CreateInstance(ComType) as PCDLRN.Application;
        Parts = App?.PartPrograms;
        Part = App?.ActivePartProgram;
      }
    }
    return App is not null;
  }

  /// <summary>
  /// (Experimental) Starts the PC-DMIS application, if it is not currently running; otherwise, becomes an automation client to the running PC-DMIS application.
  /// </summary>
  /// <param name="timeOutInSeconds">The amount of time in seconds to wait for the PC-DMIS application to respond.</param>
  /// <returns>True when user is authorized and PcdApplication object was retrieved successfully.</returns>
  public async Task<bool> CanStartAsync(int timeOutInSeconds = 60)
  {
    // Check if PC-DMIS is running
    if (!ProcessRunning())
    {
      // Creation and the readiness wait run on a thread-pool thread, which also sets App and
      // ComType.
      await Task.Run(() =>
      {
        // Get the Type for the PC-DMIS Application
        ComType = Type.GetTypeFromProgID(Id);
        if (ComType != null)
        {
          // Create and start PC-DMIS Application
          try
          {
            App = Activator.CreateInstance(ComType) as PCDLRN.Application;
            // Wait until PC-DMIS Application is ready to accept requests
            // from automation clients.
            App?.WaitUntilReady(timeOutInSeconds);
          }
          catch (Exception)
          {
            App = null; // can not retrieve COM object;
          }
        }
      });
    }
    else
    {
      App = PcdApplication();
    }

    return App is not null;
  }

  /// <summary>
  /// (Experimental) Retrieves PC-DMIS application, parts and active part objects.
  /// </summary>
  public async Task<bool> ApplicationConnectedAsync()
  {
    // As in the synchronous version, a stopped process leaves App, Parts and Part as they were.
    return await Task.Run(() =>
    {
      if (ProcessRunning())
      {
        // Get the Type for the PC-DMIS Application
        ComType = Type.GetTypeFromProgID(Id);
        if (ComType != null)
        {
          // Get the current PC-DMIS Application object    
          App = Activator.CreateInstance(ComType) as PCDLRN.Application;
          Parts = App?.PartPrograms;
          Part = App?.ActivePartProgram;
        }
      }
      return App is not null;
    });
  }
}
