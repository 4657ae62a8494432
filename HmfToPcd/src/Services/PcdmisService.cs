/*
 * Drives a running PC-DMIS instance through its automation layer to rewrite probe and tip
 * references in a list of measurement routines. IterateRoutinesAsync builds name lookups from the
 * mapping list. For each routine it optionally makes a backup, opens the routine offline and lets
 * ProcessOpenRoutineAsync walk its commands, replacing LOADPROBE file names and active tip ids. It
 * then closes the routine and records a status. While a run is active, PC-DMIS message boxes are
 * answered by PcdEvents_OnPCDMessageBoxOpen, first through the automation API and otherwise by
 * background tasks that send a native click to the dialog window. COM wrappers touched during a
 * routine are queued and released only after the routine is closed and queued clicks have
 * finished.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LORROTIX.Pcdmis.Automation;
using HmfToPcd.Model;
using PCDLRN;

namespace HmfToPcd.Services;

public sealed partial class PcdmisService : IDisposable
{
    private ApplicationObjectEvents? _pcdEvents;
    /// <summary>
    /// Status callback for the current run. It is set at the start of IterateRoutinesAsync and
    /// cleared in its finally block, so SetStatus does nothing outside a run.
    /// </summary>
    private Action<string>? _setStatus;
    /// <summary>
    /// Chooses the button that answers the save-as prompt: true presses Yes and false presses No.
    /// It is copied from the run's saveToOlderVersion argument.
    /// </summary>
    private bool _saveToOlderVersion;
    /// <summary>
    /// Standard Win32 button-click message and dialog control ids. They are used when a native
    /// click has to fall back to finding a button by control id rather than by caption.
    /// </summary>
    private const uint BM_CLICK = 0x00F5;
    private const int IDOK = 1;
    private const int IDYES = 6;
    private const int IDNO = 7;
    /// <summary>
    /// Guards _dialogPressTasks. The list is added to by the message-box handler, trimmed by task
    /// continuations on thread-pool threads and read by WaitForQueuedDialogActionsAsync.
    /// </summary>
    private readonly object _dialogPressLock = new();
    private readonly List<Task> _dialogPressTasks = new();
    /// <summary>
    /// Guards _deferredComObjects. Objects are added while commands are processed and drained
    /// together by FlushDeferredComReleases once the routine is closed.
    /// </summary>
    private readonly object _deferredComLock = new();
    private readonly List<object> _deferredComObjects = new();

    public AutomationBase? Automation { get; private set; }
    /// <summary>
    /// True only when PC-DMIS is running and was started with the same privileges as this process.
    /// It is false when no connection exists.
    /// </summary>
    public bool IsActive => Automation is { IsRunning: true, EqualsPrivileges: true };

    public string? PcdProbeFolder => Automation?.App?.GetRegistryString("Option", "LoadProbeUserSearchDirectory");
    /// <summary>
    /// Falls back to 146 when there is no automation object or no application object.
    /// </summary>
    public int PcdSearchOrder => Automation?.App?.GetRegistryInt("Option", "SearchOrder") ?? 146;

    public string ConnectStatus
    {
        get
        {
            if (Automation is { IsRunning: true })
            {
                // An empty string means the connection is usable. Otherwise the text names which
                // of the two conditions checked by IsActive failed.
                return Automation.EqualsPrivileges
                    ? string.Empty
                    : "PC-DMIS and this application were started with different user privileges!";
            }

            // Reached both when no connection was made and when the connected instance is not
            // running.
            return "PC-DMIS has to be started! Close this application and start PC-DMIS first.";
        }
    }

    /// <summary>
    /// Disposes any previous connection first, so only one AutomationBase is held at a time.
    /// </summary>
    public void Connect()
    {
        Automation?.Dispose();
        Automation = new AutomationBase(true);
    }

    public void Disconnect()
    {
        // Events are detached before the connection is dropped. Afterwards IsActive is false and
        // ConnectStatus asks for PC-DMIS to be started.
        DetachPcdEvents();
        Automation?.Disconnect();
        Automation = null;
    }

    /// <summary>
    /// Processes routines in list order and updates each RoutineItem.Status in place. Entries
    /// marked Completed or MappingIssue are skipped. Any other entry passes through Processing and
    /// ends as Completed or MappingIssue. Cancellation ends the run with a status message. Any
    /// other exception marks the routines still in Processing as NotReplaced. The method returns at
    /// once, changing nothing, when there is no connection or the list is empty.
    /// </summary>
    public async Task IterateRoutinesAsync(
        IList<RoutineItem> routines,
        bool routineBackup,
        string? backupRootPath,
        bool saveToOlderVersion,
        IReadOnlyList<ProbeMapItem> mappings,
        Action<string> setStatus,
        CancellationToken cancellationToken = default)
    {
        // Captured once, so the rest of the run uses this instance even if the Automation property
        // is later replaced.
        var automation = Automation;
        if (automation == null || routines.Count == 0)
        {
            return;
        }
        _setStatus = setStatus;
        _saveToOlderVersion = saveToOlderVersion;
        AttachPcdEvents();
        // The capacity is two entries per mapping because each mapping is stored under its full
        // old name and under that name without its extension. Both keys ignore case.
        var lookup = new Dictionary<string, ProbeMapItem>(mappings.Count * 2, StringComparer.OrdinalIgnoreCase);
        var lookupByProbeKey = new Dictionary<string, ProbeMapItem>(mappings.Count, StringComparer.Ordinal);
        foreach (var item in mappings)
        {
            // A later mapping with the same old name overwrites an earlier one here.
            lookup[item.PcdOldProbeName] = item;

            // GetFileNameWithoutExtension also drops any directory. For example, an old name of
            // C:\dir\P1.abc is stored under both C:\dir\P1.abc and P1.
            var oldNoExt = Path.GetFileNameWithoutExtension(item.PcdOldProbeName);
            if (!string.IsNullOrWhiteSpace(oldNoExt))
            {
                lookup[oldNoExt] = item;
            }

            var canonicalOld = ProbeNameMatcher.NormalizeProbeName(item.PcdOldProbeName);
            var oldKey = ProbeNameMatcher.ProbeKey(canonicalOld);
            if (oldKey.Length > 0)
            {
                // TryAdd keeps the first mapping when two old names reduce to the same ordinal
                // probe key.
                _ = lookupByProbeKey.TryAdd(oldKey, item);
            }
        }

        try
        {
            // Every open part is closed first. After that, routines are opened and closed one at a
            // time.
            automation.Parts?.CloseAll();

            foreach (var routine in routines)
            {
                // Every log line written while this routine is handled carries its path as
                // RoutinePath. The scope is popped at the end of each iteration.
                using var routineLogScope = Serilog.Context.LogContext.PushProperty("RoutinePath", routine.FilePath);
                cancellationToken.ThrowIfCancellationRequested();

                // Statuses stay on the items, so running the same list again skips routines that
                // were already finished or flagged.
                if (routine.Status == RoutineStatus.Completed)
                {
                    SetStatus($"Skipped (already completed): {Path.GetFileName(routine.FilePath)}");
                    Serilog.Log.Information("Skipping routine because it is already completed: {RoutinePath}", routine.FilePath);
                    continue;
                }

                if (routine.Status == RoutineStatus.MappingIssue)
                {
                    SetStatus($"Skipped (mapping issue): {Path.GetFileName(routine.FilePath)}");
                    Serilog.Log.Information("Skipping routine due to mapping issue: {RoutinePath}", routine.FilePath);
                    continue;
                }

                routine.Status = RoutineStatus.Processing;
                // A skipped or failed backup only reports a status, and processing continues
                // either way.
                if (routineBackup)
                {
                    CreateBackup(routine.FilePath, backupRootPath);
                }

                var modified = false;
                var unresolvedMapping = false;
                try
                {
                    // PC-DMIS is hidden while the routine is handled. The finally block makes it
                    // visible again, even when processing throws.
                    if (automation.App is { } app)
                    {
                        app.Visible = false;
                    }

                    SetStatus($"Opening: {Path.GetFileName(routine.FilePath)}");
                    // When the routine cannot be opened, nothing is processed. modified stays
                    // false, so the routine ends as MappingIssue.
                    if (await automation.RoutineIsOpenAsync(routine.FilePath, "Offline"))
                    {
                        // The processing exception is held back. The routine is still closed,
                        // queued dialog clicks are awaited and deferred COM objects are released
                        // before the exception is rethrown.
                        Exception? processingException = null;
                        try
                        {
                            SetStatus("Searching for LOADPROBE/TIP commands ...");
                            (modified, unresolvedMapping) = await ProcessOpenRoutineAsync(lookup, lookupByProbeKey, cancellationToken);
                        }
                        catch (Exception ex)
                        {
                            processingException = ex;
                        }

                        await automation.RoutineClosedAsync();
                        // Awaits the native clicks queued by the message-box handler before the
                        // routine's COM references are released.
                        await WaitForQueuedDialogActionsAsync();
                        try
                        {
                            // Release failures are ignored, so they cannot replace the processing
                            // exception or stop the run.
                            FlushDeferredComReleases();
                        }
                        catch
                        {
                        }
                        SetStatus($"Closed: {Path.GetFileName(routine.FilePath)}");

                        if (processingException is not null)
                        {
                            // The rethrow keeps the original stack trace. An
                            // OperationCanceledException reaches the cancellation handler below,
                            // and anything else reaches the general handler.
                            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(processingException).Throw();
                        }
                    }
                }
                finally
                {
                    if (automation.App is { } app)
                    {
                        app.Visible = true;
                    }
                }

                // Example: one probe replaced with every tip resolved gives Completed. A routine
                // whose names already equal the new ones changes nothing, so modified is false and
                // it also ends as MappingIssue.
                routine.Status = modified && !unresolvedMapping
                    ? RoutineStatus.Completed
                    : RoutineStatus.MappingIssue;
                SetStatus($"Routine status: {Path.GetFileName(routine.FilePath)} -> {routine.Status}");
            }
        }
        catch (OperationCanceledException)
        {
            // The routine that was being processed when cancellation hit keeps its Processing
            // status.
            SetStatus("Processing cancelled");
        }
        catch (Exception ex)
        {
            // The run ends here; the routine that failed is marked and the failure reported.
            foreach (var failed in routines.Where(r => r.Status == RoutineStatus.Processing))
            {
                failed.Status = RoutineStatus.NotReplaced;
            }
            Serilog.Log.Error(ex, "Processing routines failed");
            SetStatus($"Processing failed: {ex.Message}");
        }
        finally
        {
            // Events are detached and the callback cleared on every exit from the try block,
            // including failures.
            DetachPcdEvents();
            _setStatus = null;
        }
    }

    /// <summary>
    /// Walks the open routine's command list once, in order, and remembers the mapping of the last
    /// LOADPROBE. Each later active-tip command is resolved against that probe's tips. Returns
    /// (false, false) when there is no part or no command list. Modified means some name or tip id
    /// was changed. UnresolvedMapping means a probe or tip had no mapping, a mapping is unmatched,
    /// a new tip name is missing from HexTipNames, or a command threw.
    /// </summary>
    private async Task<(bool Modified, bool UnresolvedMapping)> ProcessOpenRoutineAsync(Dictionary<string, ProbeMapItem> lookup, Dictionary<string, ProbeMapItem> lookupByProbeKey, CancellationToken cancellationToken)
    {
        if (Automation?.Part is null)
        {
            return (false, false);
        }

        // Stays null until a LOADPROBE is found, so tip commands before the first LOADPROBE are
        // skipped. A LOADPROBE with no mapping resets it to null, so that probe's tips are skipped
        // too.
        ProbeMapItem? currentProbe = null;
        var modified = false;
        var unresolvedMapping = false;
        Commands? commands = null;
        Command? command = null;
        try
        {
            commands = Automation.Part.Commands;
            if (commands is null)
            {
                return (false, false);
            }

            // The count is read once and the collection is indexed from 1 to Count.
            var commandCount = commands.Count;
            for (var i = 1; i <= commandCount; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                command = commands.Item(i);
                try
                {
                    if (command?.IsLoadProbe == true)
                    {
                        var loadProbe = command.LoadProbeCommand;
                        try
                        {
                            var oldName = loadProbe?.FileName ?? string.Empty;

                            currentProbe = ResolveProbeMap(lookup, lookupByProbeKey, oldName);
                            Serilog.Log.Information("LOADPROBE detected: '{Old}' => map: {Map}", oldName, currentProbe?.PcdOldProbeName ?? "<none>");

                            // The name is written only when the new name differs ordinally. A
                            // routine already using the new name is therefore not counted as
                            // modified.
                            if (loadProbe is not null && currentProbe is not null && !string.Equals(oldName, currentProbe.PcdNewProbeName, StringComparison.Ordinal))
                            {
                                loadProbe.FileName = currentProbe.PcdNewProbeName;
                                modified = true;
                                Serilog.Log.Information("Probe replaced: {Old} -> {New}", oldName, currentProbe.PcdNewProbeName);
                            }
                            if (loadProbe is not null && currentProbe is null)
                            {
                                unresolvedMapping = true;
                                Serilog.Log.Warning("No mapping found for LOADPROBE '{Old}'", oldName);
                            }
                            // A mapping can be found and still be flagged unmatched. The file name
                            // is still replaced above, but the routine cannot end as Completed.
                            if (loadProbe is not null && currentProbe is not null && !currentProbe.IsMatched)
                            {
                                unresolvedMapping = true;
                                Serilog.Log.Warning("Probe mapping unresolved for LOADPROBE '{Old}' -> '{New}'", oldName, currentProbe.PcdNewProbeName);
                            }
                        }
                        finally
                        {
                            if (loadProbe is not null)
                            {
                                // The wrapper is queued rather than released here. It is released
                                // together with the others after the routine closes.
                                DeferReleaseCom(loadProbe);
                            }
                        }
                    }
                    else if (command?.IsActiveTip == true && currentProbe is not null)
                    {
                        var activeTip = command.ActiveTipCommand;
                        try
                        {
                            // A missing tip id becomes an empty string rather than null.
                            var oldTip = activeTip?.TipID?.ToString() ?? string.Empty;

                            var tipMap = ResolveTipMap(currentProbe, oldTip);
                            if (activeTip is not null && tipMap is not null)
                            {
                                // The tip is still rewritten below when its new name is missing
                                // from HexTipNames. Only the routine status is affected.
                                if (!currentProbe.HexTipNames.Contains(tipMap.PcdNewTipName, StringComparer.OrdinalIgnoreCase))
                                {
                                    unresolvedMapping = true;
                                    Serilog.Log.Warning("Tip mapping unresolved for '{Tip}' under probe '{Probe}'", oldTip, currentProbe.PcdOldProbeName);
                                }
                                // The new id is built from the old id and the mapped name. It is
                                // written only when the result differs from the old id.
                                var replacement = ProbeNameMatcher.ReplaceTipSlotPreserveSuffix(oldTip, tipMap.PcdNewTipName);
                                if (!string.Equals(oldTip, replacement, StringComparison.Ordinal))
                                {
                                    activeTip.TipID = replacement;
                                    modified = true;
                                    Serilog.Log.Information("Tip replaced: {Old} -> {New}", oldTip, replacement);
                                }
                            }
                            if (activeTip is not null && tipMap is null)
                            {
                                unresolvedMapping = true;
                                Serilog.Log.Warning("No tip mapping found for '{Tip}' under probe '{Probe}'", oldTip, currentProbe.PcdOldProbeName);
                            }
                        }
                        finally
                        {
                            if (activeTip is not null)
                            {
                                DeferReleaseCom(activeTip);
                            }
                        }
                    }
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    // A replacement that was not applied keeps the routine from ending as Completed.
                    unresolvedMapping = true;
                    Serilog.Log.Error(ex, "Replacing probe/tip failed at command {Index}", i);
                }

                // Releases the command and nulls it. The finally block therefore only defers a
                // command that was fetched when an exception left the loop.
                ReleaseCom(ref command);
            }
        }
        finally
        {
            if (command is not null)
            {
                DeferReleaseCom(command);
            }
            if (commands is not null)
            {
                DeferReleaseCom(commands);
            }
        }
        return (modified, unresolvedMapping);
    }

    /// <summary>
    /// Tries looser and looser forms of the LOADPROBE name and returns the first hit. The order is:
    /// the trimmed name, its file name, the name without extension, the file name without
    /// extension, the normalized name, then the probe key. A derived form is looked up only when it
    /// differs from the form it came from. Example: "C:\P\T1.x" with quotes loses the quotes, then
    /// T1.x is tried, then T1.
    /// </summary>
    private static ProbeMapItem? ResolveProbeMap(Dictionary<string, ProbeMapItem> lookup, Dictionary<string, ProbeMapItem> lookupByProbeKey, string oldName)
    {
        if (string.IsNullOrWhiteSpace(oldName))
        {
            return null;
        }

        // Surrounding whitespace is trimmed first, then straight and typographic quote characters
        // are stripped from both ends.
        var trimmed = oldName.Trim().Trim('"', '\'', '“', '”');
        if (trimmed.Length == 0)
        {
            return null;
        }

        if (lookup.TryGetValue(trimmed, out var probeMap))
        {
            return probeMap;
        }

        var fileName = Path.GetFileName(trimmed);
        if (!string.Equals(fileName, trimmed, StringComparison.OrdinalIgnoreCase) &&
            lookup.TryGetValue(fileName, out probeMap))
        {
            return probeMap;
        }

        var noExt = Path.GetFileNameWithoutExtension(trimmed);
        if (!string.Equals(noExt, trimmed, StringComparison.OrdinalIgnoreCase) &&
            lookup.TryGetValue(noExt, out probeMap))
        {
            return probeMap;
        }

        var noExtFile = Path.GetFileNameWithoutExtension(fileName);
        if (!string.Equals(noExtFile, fileName, StringComparison.OrdinalIgnoreCase) &&
            lookup.TryGetValue(noExtFile, out probeMap))
        {
            return probeMap;
        }

        var normalized = ProbeNameMatcher.NormalizeProbeName(trimmed);
        if (!string.Equals(normalized, trimmed, StringComparison.OrdinalIgnoreCase) &&
            lookup.TryGetValue(normalized, out probeMap))
        {
            return probeMap;
        }

        var normalizedKey = ProbeNameMatcher.ProbeKey(normalized);
        // The only step that uses lookupByProbeKey. It compares ordinally and needs a non-empty
        // key.
        if (normalizedKey.Length > 0 && lookupByProbeKey.TryGetValue(normalizedKey, out probeMap))
        {
            return probeMap;
        }

        return null;
    }

    /// <summary>
    /// Makes three passes over the probe's tips, each returning the first match in list order. The
    /// passes compare the exact old name ignoring case, then equal TipKey values, then the same
    /// slot from TryParseTipSlot. Returns null when the first two passes fail and the old tip
    /// yields no slot.
    /// </summary>
    private static TipMapItem? ResolveTipMap(ProbeMapItem probe, string oldTip)
    {
        for (var i = 0; i < probe.Tips.Count; i++)
        {
            var item = probe.Tips[i];
            if (string.Equals(item.PcdOldTipName, oldTip, StringComparison.OrdinalIgnoreCase))
            {
                return item;
            }
        }

        var tipKey = TipKey(oldTip);
        // An empty key skips the second pass, so two names without a key never match each other.
        if (tipKey.Length > 0)
        {
            for (var i = 0; i < probe.Tips.Count; i++)
            {
                var item = probe.Tips[i];
                var oldKey = TipKey(item.PcdOldTipName);
                if (string.Equals(oldKey, tipKey, StringComparison.Ordinal))
                {
                    return item;
                }
            }
        }

        if (!ProbeNameMatcher.TryParseTipSlot(oldTip, out var slot))
        {
            return null;
        }

        for (var i = 0; i < probe.Tips.Count; i++)
        {
            var item = probe.Tips[i];
            if (ProbeNameMatcher.TryParseTipSlot(item.PcdOldTipName, out var itemSlot) && itemSlot == slot)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Two missing values are equal, and a value against a missing one is not. Two values match
    /// when they differ by less than 0.01; for example, 90.004 and 89.998 match.
    /// </summary>
    private static bool SameNullableAngle(double? x, double? y)
    {
        if (x.HasValue != y.HasValue)
        {
            return false;
        }

        if (!x.HasValue)
        {
            return true;
        }

        return System.Math.Abs(x.Value - y.Value) < 0.01;
    }

    /// <summary>
    /// Copies the routine into the backup root under its bare file name and never overwrites an
    /// existing copy. Routines with the same file name in different folders share one backup path.
    /// Failures are logged and reported but not rethrown.
    /// </summary>
    private void CreateBackup(string filePath, string? backupRootPath)
    {
        try
        {
            var configuredRoot = (backupRootPath ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(configuredRoot))
            {
                SetStatus($"Backup skipped (folder not set): {Path.GetFileName(filePath)}");
                Serilog.Log.Warning("Backup skipped because backup root path is empty for routine {RoutinePath}", filePath);
                return;
            }

            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(configuredRoot);
            var fileName = Path.GetFileName(filePath);
            var backupPath = Path.Combine(configuredRoot, fileName);
            if (File.Exists(backupPath))
            {
                SetStatus($"Backup exists (not overwritten): {fileName}");
                Serilog.Log.Information("Backup already exists and was not overwritten: {BackupPath}", backupPath);
                return;
            }
            File.Copy(filePath, backupPath, overwrite: false);
            SetStatus($"Backup created: {backupPath}");
        }
        catch (Exception ex)
        {
            Serilog.Log.Warning(ex, "Backup failed for routine {RoutinePath}", filePath);
            SetStatus($"Backup failed: {Path.GetFileName(filePath)}");
        }
    }

    /// <summary>
    /// Does nothing when no run is active.
    /// </summary>
    private void SetStatus(string message) => _setStatus?.Invoke(message);

    /// <summary>
    /// Answers each message box by priority. A message that starts with the text for id 3537 gets
    /// OK. A message equal to the text for id 5907 gets Yes or No according to _saveToOlderVersion,
    /// with OK as a fallback. Any other box gets OK, or Yes when it has no OK button. A box with
    /// none of these buttons is left open.
    /// </summary>
    private void PcdEvents_OnPCDMessageBoxOpen(PCDMessageBox messageBox)
    {
        if (messageBox is null)
        {
            return;
        }

        var message = messageBox.Message ?? string.Empty;
        SetStatus($"PCD Message Box Opened: {message}");

        // This check is a prefix match and the next one is an exact match, both ignoring case.
        // Either check is skipped when MessageString returns null.
        var oldSchemaMessage = Automation?.MessageString(3537);
        if (oldSchemaMessage is not null &&
            message.StartsWith(oldSchemaMessage, StringComparison.OrdinalIgnoreCase) &&
            messageBox.HasButton(ENUM_BUTTON_TYPE.IDOK))
        {
            SetStatus("Handling old-schema message: pressing OK");
            HandleDialogButton(messageBox, ENUM_BUTTON_TYPE.IDOK, "OK");
            return;
        }

        var saveAsPromptMessage = Automation?.MessageString(5907);
        if (saveAsPromptMessage is not null &&
            message.Equals(saveAsPromptMessage, StringComparison.OrdinalIgnoreCase))
        {
            var preferredButton = _saveToOlderVersion ? ENUM_BUTTON_TYPE.IDYES : ENUM_BUTTON_TYPE.IDNO;
            if (messageBox.HasButton(preferredButton))
            {
                SetStatus($"Handling SaveAs prompt: pressing {preferredButton}");
                HandleDialogButton(messageBox, preferredButton, preferredButton.ToString());
                return;
            }

            // When this box has neither the preferred button nor OK, the general checks below
            // still apply, so a box with Yes gets Yes.
            if (messageBox.HasButton(ENUM_BUTTON_TYPE.IDOK))
            {
                SetStatus("Handling SaveAs prompt: pressing OK fallback");
                HandleDialogButton(messageBox, ENUM_BUTTON_TYPE.IDOK, "OK fallback");
                return;
            }
        }

        if (messageBox.HasButton(ENUM_BUTTON_TYPE.IDOK))
        {
            HandleDialogButton(messageBox, ENUM_BUTTON_TYPE.IDOK, "OK");
            return;
        }

        if (messageBox.HasButton(ENUM_BUTTON_TYPE.IDYES))
        {
            HandleDialogButton(messageBox, ENUM_BUTTON_TYPE.IDYES, "YES");
        }
    }

    /// <summary>
    /// Raises the box and waits 150 ms before pressing. Any result other than BUTTON_NOT_AVAILABLE
    /// counts as handled. Only that result, or an exception, falls back to a queued native click.
    /// </summary>
    private void HandleDialogButton(PCDMessageBox messageBox, ENUM_BUTTON_TYPE buttonType, string label)
    {
        try
        {
            try
            {
                // Raising the box is best effort, and a failure here does not stop the press.
                messageBox.BringToZPosition(BringToZPositionMode.btzpmTOPMOST_ONLY);
                Thread.Sleep(150);
            }
            catch
            {
            }

            var immediateResult = messageBox.PressButton(buttonType);
            SetStatus($"PressButton({label}) immediate => {immediateResult}");
            if (immediateResult != ENUM_PRESS_BUTTON_RESULTS.BUTTON_NOT_AVAILABLE)
            {
                return;
            }
        }
        catch (Exception ex)
        {
            SetStatus($"PressButton({label}) exception: {ex.Message}");
        }

        // The queued click runs on its own task, so the event handler returns without waiting for
        // it.
        QueueNativePressButton(buttonType, label);
    }

    /// <summary>
    /// The task is tracked so WaitForQueuedDialogActionsAsync can await it. A continuation removes
    /// it once it ends, whether it succeeded, failed or gave up.
    /// </summary>
    private void QueueNativePressButton(ENUM_BUTTON_TYPE buttonType, string label)
    {
        var task = NativePressButtonWithRetryAsync(buttonType, label);
        lock (_dialogPressLock)
        {
            _dialogPressTasks.Add(task);
        }

        _ = task.ContinueWith(completed =>
        {
            lock (_dialogPressLock)
            {
                _dialogPressTasks.Remove(completed);
            }
        }, TaskScheduler.Default);
    }

    /// <summary>
    /// Waits 100 ms, then makes up to 50 attempts spaced 100 ms apart, about 5.1 s in all. If every
    /// attempt fails, it returns without reporting.
    /// </summary>
    private async Task NativePressButtonWithRetryAsync(ENUM_BUTTON_TYPE buttonType, string label)
    {
        await Task.Delay(100);
        var attempt = 1;
        while (attempt <= 50)
        {
            if (TryClickNativeDialogButton(buttonType))
            {
                SetStatus($"Native dialog click succeeded for {label} on attempt {attempt}");
                return;
            }

            await Task.Delay(100);
            attempt++;
        }
    }

    /// <summary>
    /// Snapshots the unfinished tasks under the lock and awaits them outside it, so the
    /// continuations that remove tasks are not blocked. A failed task is only reported as a status.
    /// Returns at once when nothing is pending.
    /// </summary>
    private async Task WaitForQueuedDialogActionsAsync()
    {
        Task[] pendingSnapshot;
        lock (_dialogPressLock)
        {
            var pendingCount = 0;
            for (var i = 0; i < _dialogPressTasks.Count; i++)
            {
                if (!_dialogPressTasks[i].IsCompleted)
                {
                    pendingCount++;
                }
            }

            if (pendingCount == 0)
            {
                return;
            }

            pendingSnapshot = new Task[pendingCount];
            var index = 0;
            for (var i = 0; i < _dialogPressTasks.Count; i++)
            {
                var task = _dialogPressTasks[i];
                if (!task.IsCompleted)
                {
                    pendingSnapshot[index++] = task;
                }
            }
        }

        try
        {
            await Task.WhenAll(pendingSnapshot);
        }
        catch (Exception ex)
        {
            SetStatus($"Queued dialog action failed: {ex.Message}");
        }
    }

    /// <summary>
    /// Enumerates top-level windows of the standard dialog class #32770 whose title starts with
    /// PC-DMIS. It clicks in the first one that has a matching button and returns false when none
    /// does.
    /// </summary>
    private static bool TryClickNativeDialogButton(ENUM_BUTTON_TYPE buttonType)
    {
        var hwnd = IntPtr.Zero;
        while ((hwnd = FindWindowEx(IntPtr.Zero, hwnd, "#32770", null)) != IntPtr.Zero)
        {
            var title = GetWindowTextValue(hwnd);
            if (!title.StartsWith("PC-DMIS", StringComparison.OrdinalIgnoreCase))
            {
                // continue re-runs the loop condition, which moves hwnd to the next dialog.
                continue;
            }

            if (TryClickDialogButton(hwnd, buttonType))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Looks for the button by caption first, in English or German and with or without an &amp;
    /// mnemonic. It then falls back to the standard control id. Any button type other than Yes or
    /// No is treated as OK. SendMessage delivers BM_CLICK synchronously.
    /// </summary>
    private static bool TryClickDialogButton(IntPtr dialog, ENUM_BUTTON_TYPE buttonType)
    {
        string[] captions = buttonType switch
        {
            ENUM_BUTTON_TYPE.IDYES => ["Yes", "Ja", "&Yes", "&Ja"],
            ENUM_BUTTON_TYPE.IDNO => ["No", "Nein", "&No", "&Nein"],
            _ => ["OK", "&OK"]
        };

        var child = IntPtr.Zero;
        while ((child = FindWindowEx(dialog, child, "Button", null)) != IntPtr.Zero)
        {
            // Trim copes with padded captions, and the comparison ignores case, so ok also
            // matches.
            var caption = GetWindowTextValue(child).Trim();
            if (captions.Any(c => string.Equals(caption, c, StringComparison.OrdinalIgnoreCase)))
            {
                SendMessage(child, BM_CLICK, IntPtr.Zero, IntPtr.Zero);
                return true;
            }
        }

        var controlId = buttonType switch
        {
            ENUM_BUTTON_TYPE.IDYES => IDYES,
            ENUM_BUTTON_TYPE.IDNO => IDNO,
            _ => IDOK
        };

        child = IntPtr.Zero;
        while ((child = FindWindowEx(dialog, child, "Button", null)) != IntPtr.Zero)
        {
            if (GetDlgCtrlID(child) != controlId)
            {
                continue;
            }

            SendMessage(child, BM_CLICK, IntPtr.Zero, IntPtr.Zero);
            return true;
        }

        return false;
    }

    private static string GetWindowTextValue(IntPtr hwnd)
    {
        var len = GetWindowTextLength(hwnd);
        if (len <= 0)
        {
            return string.Empty;
        }

        // One extra character is reserved for the terminating null. Windows with no text return an
        // empty string without calling GetWindowText.
        var sb = new StringBuilder(len + 1);
        GetWindowText(hwnd, sb, sb.Capacity);
        return sb.ToString();
    }

    /// <summary>
    /// Only this import asks for the Unicode entry point, so captions with non-ASCII letters read
    /// correctly.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

    [DllImport("user32.dll")]
    private static extern int GetWindowTextLength(IntPtr hWnd);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern IntPtr FindWindowEx(IntPtr hWndParent, IntPtr hWndChildAfter, string lpszClass, string? lpszWindow);

    [DllImport("user32.dll")]
    private static extern int GetDlgCtrlID(IntPtr hwndCtl);

    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Releases all references the runtime wrapper holds and nulls the caller's variable through
    /// ref. Release errors are swallowed.
    /// </summary>
    private static void ReleaseCom<T>(ref T? obj) where T : class
    {
        if (obj is null)
        {
            return;
        }

        try
        {
            _ = Marshal.FinalReleaseComObject(obj);
        }
        catch
        {
        }

        obj = null;
    }

    /// <summary>
    /// Null is ignored. The object stays referenced by the list until the next flush.
    /// </summary>
    private void DeferReleaseCom(object? comObj)
    {
        if (comObj is null)
        {
            return;
        }

        lock (_deferredComLock)
        {
            _deferredComObjects.Add(comObj);
        }
    }

    /// <summary>
    /// Copies and clears the list under the lock, then releases the objects outside it so new
    /// deferrals are not blocked. A failed release is ignored and does not stop the others.
    /// </summary>
    private void FlushDeferredComReleases()
    {
        List<object> drained;
        lock (_deferredComLock)
        {
            if (_deferredComObjects.Count == 0)
            {
                return;
            }

            drained = _deferredComObjects.ToList();
            _deferredComObjects.Clear();
        }

        foreach (var comObj in drained)
        {
            try
            {
                _ = Marshal.FinalReleaseComObject(comObj);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Disposal is the same as Disconnect: events are detached and the connection is dropped.
    /// </summary>
    public void Dispose()
    {
        Disconnect();
    }
}
