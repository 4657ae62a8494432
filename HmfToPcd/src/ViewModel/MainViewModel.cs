/*
 * Lets a user gather routine (.prg) files, build a per-probe and per-tip mapping from the probe
 * files in a chosen folder to the probes that _hexMfService reports, save that mapping through
 * _configService, and then run _pcdmisService over the routine list. Either GenerateMapping (from
 * the probe folder) or AnalyzeRoutinesAsync (from the saved config) fills ProbeMappings. Both then
 * flag routines that use probes with unmatched mappings. StartProcess saves the current
 * ProbeMappings, reloads the config and builds its own mapping objects from it, so the run uses
 * only what has been saved. IsLoadingRoutines, IsAnalyzing and IsProcessing act as shared busy
 * flags: they gate the commands and suppress background rechecks. Edits to ProbeMappings reach
 * MarkRoutinesWithMappingIssues through event subscriptions and a short debounce.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CsPcdParser;
using CsPcdParser.ProbeParser;
using CsPcdParser.RoutineParser;
using HmfToPcd.Model;
using HmfToPcd.Services;
using Microsoft.Win32;
using Serilog;
using Serilog.Context;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace HmfToPcd.ViewModel
{
    public partial class MainViewModel : ObservableObject
    {
        /// <summary>
        /// Backing field for SaveToOlderVersion; the constructor writes it directly so that
        /// creating the view model does not start SaveUserOptionsAsync.
        /// </summary>
        private bool _saveToOlderVersion;
        private readonly PcdmisService _pcdmisService;
        /// <summary>
        /// Token source for the pending "clear status" delay. SetStatusAsync swaps in a new one for
        /// every message and cancels the previous one.
        /// </summary>
        private CancellationTokenSource? _statusCts;
        /// <summary>
        /// Exists only while StartProcess is running; CancelProcess and DisconnectFromPcdmis cancel
        /// it, and StartProcess disposes it and sets it back to null.
        /// </summary>
        private CancellationTokenSource? _cancellationTokenSource;
        /// <summary>
        /// Token source for the debounce delay in RunDebouncedMappingIssueRecheckAsync; each new
        /// request cancels the one before it.
        /// </summary>
        private CancellationTokenSource? _mappingIssueRecheckCts;
        /// <summary>
        /// Id of the running StartProcess pass. It is pushed into the Serilog LogContext, so every
        /// log event raised during the run carries a RunId property.
        /// </summary>
        private string? _currentRunId;
        private IDisposable? _runLogContext;

        /// <summary>
        /// Probe mappings shown for editing. Items added here get change handlers through
        /// OnProbeMappingsCollectionChanged, which is subscribed in the constructor before any item
        /// is added.
        /// </summary>
        public ObservableCollection<ProbeMapItem> ProbeMappings { get; } = new();

        /// <summary>
        /// Set by ConnectToPcdmis and cleared on disconnect or failed connect. A change
        /// re-evaluates StartProcessCommand and raises PcdConnectStatus, which has no setter of its
        /// own.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(StartProcessCommand))]
        [NotifyPropertyChangedFor(nameof(PcdConnectStatus))]
        public partial LORROTIX.Pcdmis.Automation.AutomationBase? PcdAutomation { get; set; }

        /// <summary>
        /// Any new collection assigned here gets a CollectionChanged hook in OnRoutinesChanged, so
        /// adding or removing routines refreshes ClearList and StartProcess.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(ClearListCommand))]
        public partial ObservableCollection<RoutineItem>? Routines { get; set; }

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RemoveRoutineCommand))]
        public partial RoutineItem? SelectedRoutine { get; set; }

        [ObservableProperty]
        public partial string? PcdmisConnectState { get; set; }

        [ObservableProperty]
        public partial string? PcdProbeFolder { get; set; }

        /// <summary>
        /// True only while StartProcess awaits the routine pass. It disables the mapping commands
        /// and makes RequestRecheckMappingIssuesForEditedMappings a no-op.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(CancelProcessCommand))]
        [NotifyCanExecuteChangedFor(nameof(StartProcessCommand))]
        [NotifyCanExecuteChangedFor(nameof(SaveMappingCommand))]
        [NotifyCanExecuteChangedFor(nameof(GenerateMappingCommand))]
        [NotifyCanExecuteChangedFor(nameof(AnalyzeRoutinesCommand))]
        public partial bool IsProcessing { get; set; }

        [ObservableProperty]
        public partial string? StatusMessage { get; set; }

        private string _backupRootPath = string.Empty;
        /// <summary>
        /// Written by hand rather than generated, so that StartProcessCommand is notified only when
        /// SetProperty reports a real change.
        /// </summary>
        public string? BackupRootPath
        {
            get => _backupRootPath;
            set
            {
                if (SetProperty(ref _backupRootPath, value))
                    StartProcessCommand.NotifyCanExecuteChanged();
            }
        }

        /// <summary>
        /// True while AddDroppedFiles scans for files and the analysis that follows it runs; it
        /// blocks most commands and all debounced rechecks.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(StartProcessCommand))]
        [NotifyCanExecuteChangedFor(nameof(AnalyzeRoutinesCommand))]
        [NotifyCanExecuteChangedFor(nameof(RemoveRoutineCommand))]
        [NotifyCanExecuteChangedFor(nameof(ClearListCommand))]
        [NotifyCanExecuteChangedFor(nameof(SaveMappingCommand))]
        public partial bool IsLoadingRoutines { get; set; }

        /// <summary>
        /// Guards GenerateMapping and AnalyzeRoutinesAsync against each other and against re-entry;
        /// both set it and reset it in a finally block.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(AnalyzeRoutinesCommand))]
        [NotifyCanExecuteChangedFor(nameof(SaveMappingCommand))]
        public partial bool IsAnalyzing { get; set; }

        /// <summary>
        /// A real change raises SaveToCurrentVersion too and persists the options fire-and-forget.
        /// AnalyzeRoutinesAsync assigning a different value from the config therefore writes the
        /// options back as well.
        /// </summary>
        public bool SaveToOlderVersion
        {
            get => _saveToOlderVersion;
            set
            {
                if (SetProperty(ref _saveToOlderVersion, value))
                {
                    OnPropertyChanged(nameof(SaveToCurrentVersion));
                    _ = SaveUserOptionsAsync();
                }
            }
        }

        /// <summary>
        /// Inverse view of SaveToOlderVersion, so a second control can bind the opposite choice;
        /// setting it routes through the SaveToOlderVersion setter.
        /// </summary>
        public bool SaveToCurrentVersion
        {
            get => !SaveToOlderVersion;
            set => SaveToOlderVersion = !value;
        }

        private readonly HexMfService _hexMfService = new();
        private readonly ProbeMappingConfigService _configService = new();
        /// <summary>
        /// Search order passed to ParserFactory.GetVisibleProbes when _pcdmisService is not active.
        /// It is replaced by the connected service's value, by a positive value from the config, or
        /// by GenerateMapping.
        /// </summary>
        private int _pcdSearchOrder = 146;

        public MainViewModel()
        {
            _pcdmisService = new PcdmisService();
            // Assigning Routines here runs OnRoutinesChanged, which attaches the CollectionChanged
            // hook for this collection.
            Routines = new ObservableCollection<RoutineItem>();
            ProbeMappings.CollectionChanged += OnProbeMappingsCollectionChanged;
            PcdmisConnectState = string.Empty;
            StatusMessage = string.Empty;
            // Field write instead of property write, so no options save starts during
            // construction.
            _saveToOlderVersion = false;
            PcdProbeFolder = string.Empty;
            BackupRootPath = string.Empty;
        }

        /// <summary>
        /// Read straight from the service; the binding refreshes only when PcdAutomation changes,
        /// because of the NotifyPropertyChangedFor on that property.
        /// </summary>
        public string PcdConnectStatus => _pcdmisService.ConnectStatus;

        /// <summary>
        /// Returns at once; the clear timer runs in the background and is not awaited.
        /// </summary>
        public void SetStatus(string message)
        {
            Log.Information("SetStatus: {Message}", message);
            _ = SetStatusAsync(message);
        }

        /// <summary>
        /// Only the newest message's timer may clear the text. Example: A is set at 0 s and B at 4
        /// s; A's delay is cancelled, so B stays until 14 s instead of vanishing at 10 s.
        /// </summary>
        private async Task SetStatusAsync(string message)
        {
            var cts = new CancellationTokenSource();
            // Interlocked.Exchange makes the swap atomic, so two quick calls cannot both keep the
            // old source and miss cancelling it.
            var prev = Interlocked.Exchange(ref _statusCts, cts);
            try { prev?.Cancel(); } catch { }
            prev?.Dispose();

            var token = cts.Token;
            StatusMessage = message;
            Log.Information("StatusMessage set: {Message}", message);
            try
            {
                // 10000 ms, i.e. the message stays visible for ten seconds unless a newer one
                // replaces it.
                await Task.Delay(10000, token);
                StatusMessage = string.Empty;
                Log.Information("StatusMessage cleared");
            }
            catch (OperationCanceledException)
            {
                // Expected when a newer status message arrives.
            }
        }

        private bool PcdActive => _pcdmisService.IsActive;
        private bool CanRemoveRoutine => SelectedRoutine is not null && !IsLoadingRoutines;
        private bool CanClearList => Routines is { Count: > 0 } && !IsLoadingRoutines;
        /// <summary>
        /// Readiness comes from _pcdmisService.IsActive, not from PcdAutomation, and is re-read
        /// each time StartProcessCommand is notified.
        /// </summary>
        private bool CanStartProcess => PcdActive && Routines is { Count: > 0 } && !IsProcessing && !IsLoadingRoutines;
        private bool CanCancelProcess => IsProcessing;
        /// <summary>
        /// The directory check runs only when the command is re-evaluated, such as on a
        /// PcdProbeFolder or busy-flag change.
        /// </summary>
        private bool CanGenerateMapping => !IsAnalyzing && !IsProcessing && !IsLoadingRoutines && !string.IsNullOrWhiteSpace(PcdProbeFolder) && Directory.Exists(PcdProbeFolder);
        private bool CanSaveMapping => ProbeMappings.Count > 0 && !IsAnalyzing && !IsProcessing && !IsLoadingRoutines;

        /// <summary>
        /// Removes the selected routine. When the list becomes empty the mappings are cleared.
        /// Otherwise AnalyzeRoutinesAsync rebuilds ProbeMappings from the saved config and re-marks
        /// routines, which replaces any mapping edits that have not been saved.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanRemoveRoutine))]
        private async Task RemoveRoutine()
        {
            if (SelectedRoutine is null) return;
            Routines!.Remove(SelectedRoutine);
            SelectedRoutine = null;
            ClearListCommand.NotifyCanExecuteChanged();
            if (Routines!.Count == 0)
            {
                ProbeMappings.Clear();
                return;
            }

            await AnalyzeRoutinesAsync();
        }

        /// <summary>
        /// Clears both the routine list and the mappings; CanClearList already requires at least
        /// one routine.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanClearList))]
        private void ClearList()
        {
            if (Routines!.Count > 0)
            {
                Routines!.Clear();
                SelectedRoutine = null;
            }
            ProbeMappings.Clear();
        }

        /// <summary>
        /// Keeps per-item subscriptions in step with the collection, then refreshes
        /// SaveMappingCommand, whose availability depends on ProbeMappings.Count.
        /// </summary>
        private void OnProbeMappingsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems is not null)
            {
                foreach (ProbeMapItem item in e.OldItems.OfType<ProbeMapItem>())
                {
                    DetachProbeMappingSubscriptions(item);
                }
            }

            if (e.NewItems is not null)
            {
                foreach (ProbeMapItem item in e.NewItems.OfType<ProbeMapItem>())
                {
                    AttachProbeMappingSubscriptions(item);
                }
            }

            SaveMappingCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Subscribes to the probe item, to its Tips collection, and to every tip present now; tips
        /// added later are handled by OnTipMappingsCollectionChanged.
        /// </summary>
        private void AttachProbeMappingSubscriptions(ProbeMapItem item)
        {
            item.PropertyChanged += OnProbeMapItemPropertyChanged;
            item.Tips.CollectionChanged += OnTipMappingsCollectionChanged;
            foreach (TipMapItem tip in item.Tips)
            {
                tip.PropertyChanged += OnTipMapItemPropertyChanged;
            }
        }

        /// <summary>
        /// Mirror of AttachProbeMappingSubscriptions; it unhooks the same three kinds of handler so
        /// a removed item no longer triggers rechecks.
        /// </summary>
        private void DetachProbeMappingSubscriptions(ProbeMapItem item)
        {
            item.PropertyChanged -= OnProbeMapItemPropertyChanged;
            item.Tips.CollectionChanged -= OnTipMappingsCollectionChanged;
            foreach (TipMapItem tip in item.Tips)
            {
                tip.PropertyChanged -= OnTipMapItemPropertyChanged;
            }
        }

        /// <summary>
        /// Moves the tip-level PropertyChanged handler from removed tips to added tips, then asks
        /// for a recheck, because the tip set of a probe has changed.
        /// </summary>
        private void OnTipMappingsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems is not null)
            {
                foreach (TipMapItem tip in e.OldItems.OfType<TipMapItem>())
                {
                    tip.PropertyChanged -= OnTipMapItemPropertyChanged;
                }
            }

            if (e.NewItems is not null)
            {
                foreach (TipMapItem tip in e.NewItems.OfType<TipMapItem>())
                {
                    tip.PropertyChanged += OnTipMapItemPropertyChanged;
                }
            }

            RequestRecheckMappingIssuesForEditedMappings();
        }

        /// <summary>
        /// Only edits to the two probe-name properties can change whether a probe matches, so other
        /// property changes are ignored.
        /// </summary>
        private void OnProbeMapItemPropertyChanged(object? sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName is nameof(ProbeMapItem.PcdNewProbeName)
                or nameof(ProbeMapItem.HexProbeName))
            {
                RequestRecheckMappingIssuesForEditedMappings();
            }
        }

        /// <summary>
        /// An edit to PcdNewTipName first realigns HexTipName and then requests a recheck. Several
        /// requests in a row collapse into one through the debounce.
        /// </summary>
        private void OnTipMapItemPropertyChanged(object? sender, PropertyChangedEventArgs args)
        {
            if (sender is not TipMapItem tip)
                return;

            if (args.PropertyName == nameof(TipMapItem.PcdNewTipName))
            {
                SyncHexTipDisplayForEditedTip(tip);
                RequestRecheckMappingIssuesForEditedMappings();
                return;
            }

            if (args.PropertyName == nameof(TipMapItem.HexTipName))
            {
                RequestRecheckMappingIssuesForEditedMappings();
            }
        }

        /// <summary>
        /// Finds the probe that owns the tip by searching ProbeMappings. HexTipName becomes the
        /// typed tip name if the parent's HexTipNames contains it, ignoring case, and empty
        /// otherwise. Example: HexTipNames {A1, A2} with input "a2" gives "a2"; input "B7" gives
        /// "".
        /// </summary>
        private void SyncHexTipDisplayForEditedTip(TipMapItem tip)
        {
            ProbeMapItem? parentProbe = ProbeMappings.FirstOrDefault(map => map.Tips.Contains(tip));
            if (parentProbe is null)
                return;

            string expectedHexTip = parentProbe.HexTipNames.Contains(tip.PcdNewTipName, StringComparer.OrdinalIgnoreCase)
                ? tip.PcdNewTipName
                : string.Empty;

            // Assigns only on a case-insensitive difference, so an unchanged value does not raise
            // another change.
            if (!string.Equals(tip.HexTipName, expectedHexTip, StringComparison.OrdinalIgnoreCase))
                tip.HexTipName = expectedHexTip;
        }

        /// <summary>
        /// Skipped while any busy flag is set, because those operations rebuild ProbeMappings or
        /// re-mark the routines themselves.
        /// </summary>
        private void RequestRecheckMappingIssuesForEditedMappings()
        {
            if (IsAnalyzing || IsProcessing || IsLoadingRoutines)
                return;

            _ = RunDebouncedMappingIssueRecheckAsync();
        }

        /// <summary>
        /// Debounced recheck. Every call cancels the previous wait, so three edits 50 ms apart give
        /// one recheck 180 ms after the last edit. Only routines already flagged MappingIssue are
        /// rechecked, against a snapshot of ProbeMappings.
        /// </summary>
        private async Task RunDebouncedMappingIssueRecheckAsync()
        {
            var cts = new CancellationTokenSource();
            var prev = Interlocked.Exchange(ref _mappingIssueRecheckCts, cts);
            try { prev?.Cancel(); } catch { }
            prev?.Dispose();

            var token = cts.Token;
            try
            {
                await Task.Delay(180, token);
                // The busy flags are read again after the delay, because an operation may have
                // started while this call was waiting.
                if (IsAnalyzing || IsProcessing || IsLoadingRoutines)
                    return;

                List<RoutineItem> issueRoutines = Routines!
                    .Where(r => r.Status == RoutineStatus.MappingIssue)
                    .ToList();
                if (issueRoutines.Count == 0)
                    return;

                List<string> routinePaths = issueRoutines.Select(r => r.FilePath).ToList();
                List<ProbeMapItem> currentMappings = ProbeMappings.ToList();
                MarkRoutinesWithMappingIssues(routinePaths, currentMappings, onlyRecheckExistingIssues: true);
            }
            catch (OperationCanceledException)
            {
                // Debounce reset after a newer edit.
            }
        }

        /// <summary>
        /// Saves the edited mappings first, then reloads the config and builds fresh ProbeMapItems
        /// from it, separate from ProbeMappings. An unreachable _hexMfService only logs a warning:
        /// the run proceeds with an empty hex probe list.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanStartProcess))]
        private async Task StartProcess()
        {
            if (ProbeMappings.Count > 0)
            {
                await SaveCurrentMappingConfigAsync();
            }

            var config = await _configService.LoadAsync();
            if (config is null)
            {
                SetStatus("No mapping config found. Click 'Generate mapping' first.");
                return;
            }

            IReadOnlyList<HexProbeInfo> hexProbes = Array.Empty<HexProbeInfo>();
            try
            {
                hexProbes = await _hexMfService.GetProbesAsync();
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "HexMF probes not available while starting process");
            }

            var mappings = BuildProbeMappingsFromConfig(config, hexProbes);
            if (mappings.Count == 0)
            {
                SetStatus("Mapping config is empty. Click 'Generate mapping' first.");
                return;
            }

            // A blank or whitespace-only backup path turns backups off for this run.
            string backupRootPath = (BackupRootPath ?? string.Empty).Trim();
            bool createBackup = !string.IsNullOrWhiteSpace(backupRootPath);

            // Created before IsProcessing becomes true, so CancelProcess, which is enabled by
            // IsProcessing, always finds a source to cancel.
            _cancellationTokenSource = new CancellationTokenSource();
            IsProcessing = true;

            _currentRunId = Guid.NewGuid().ToString();
            _runLogContext = LogContext.PushProperty("RunId", _currentRunId);
            try
            {
                // SetStatus is passed in so the service can report progress; the token lets
                // CancelProcess or DisconnectFromPcdmis stop the pass.
                await _pcdmisService.IterateRoutinesAsync(Routines!, createBackup, backupRootPath, SaveToOlderVersion, mappings, SetStatus, _cancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                SetStatus("Processing cancelled by user");
                Log.Information("StartProcess: Processing cancelled by user. RunId={RunId}", _currentRunId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "StartProcess: unexpected error during IterateRoutines. RunId={RunId}", _currentRunId);
                // Rethrows after logging; the finally block still resets the run id, the log
                // context and IsProcessing.
                throw;
            }
            finally
            {
                // Disposing the pushed context removes the RunId property from later log events.
                try { _runLogContext?.Dispose(); } catch { }
                _runLogContext = null;
                _currentRunId = null;
                IsProcessing = false;
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
            }
        }

        [RelayCommand(CanExecute = nameof(CanCancelProcess))]
        private void CancelProcess()
        {
            _cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Each dropped path is either a folder, searched recursively for *.prg, or an existing
        /// file ending in ".prg"; anything else is ignored. Duplicates are removed ignoring case,
        /// both within the drop and against routines already listed. Example: existing "C:\r\A.prg"
        /// and a drop of "c:\r\a.prg" and "C:\r\B.prg" adds only B.
        /// </summary>
        [RelayCommand]
        private async Task AddDroppedFiles(string[] paths)
        {
            if (paths is null || paths.Length == 0)
                return;
            // The command has no CanExecute, so this flag is the only guard against a second drop
            // while the first is still loading.
            if (IsLoadingRoutines)
                return;

            IsLoadingRoutines = true;
            SetStatus("Loading routine files ...");
            try
            {
                // Directory enumeration runs on the thread pool; the Routines collection is
                // changed only after the await.
                var validPaths = await Task.Run(() =>
                {
                    var files = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (string path in paths)
                    {
                        if (Directory.Exists(path))
                        {
                            foreach (string file in Directory.EnumerateFiles(path, "*.prg", SearchOption.AllDirectories))
                                files.Add(file);
                        }
                        else if (File.Exists(path) && path.EndsWith(".prg", StringComparison.OrdinalIgnoreCase))
                        {
                            files.Add(path);
                        }
                    }
                    return files.ToList();
                });

                var existing = new HashSet<string>(Routines!.Select(r => r.FilePath), StringComparer.OrdinalIgnoreCase);
                int added = 0;
                foreach (string file in validPaths)
                {
                    if (existing.Add(file))
                    {
                        Routines!.Add(new RoutineItem(file));
                        added++;
                    }
                }
                if (added > 0)
                {
                    SetStatus($"{added} routine(s) loaded");
                    // New routines trigger a full analysis, which reloads the config and marks
                    // routines that use probes with unmatched mappings.
                    await AnalyzeRoutinesAsync();
                }
                else
                {
                    SetStatus("No new routine files found");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "AddDroppedFiles failed");
                SetStatus("Loading routines failed: " + ex.Message);
            }
            finally
            {
                IsLoadingRoutines = false;
            }
        }

        private bool CanAnalyze => !IsAnalyzing && !IsProcessing && !IsLoadingRoutines;

        [RelayCommand(CanExecute = nameof(CanAnalyze))]
        private async Task AnalyzeRoutines()
        {
            await AnalyzeRoutinesAsync();
        }

        /// <summary>
        /// Persists the edited mappings, then rechecks only routines already flagged. A fixed
        /// mapping can clear a flag this way, but a routine that was not flagged is never newly
        /// flagged here.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanSaveMapping))]
        private async Task SaveMapping()
        {
            var currentItems = ProbeMappings.ToList();
            if (currentItems.Count == 0)
                return;

            await SaveCurrentMappingConfigAsync();

            var mappingIssueRoutines = Routines!
                .Where(r => r.Status == RoutineStatus.MappingIssue)
                .ToList();
            if (mappingIssueRoutines.Count > 0)
            {
                var routinePaths = mappingIssueRoutines.Select(r => r.FilePath).ToList();
                MarkRoutinesWithMappingIssues(routinePaths, currentItems, onlyRecheckExistingIssues: true);
                SetStatus($"Mapping saved. Rechecked {mappingIssueRoutines.Count} routine(s) with previous mapping issues.");
                return;
            }

            SetStatus($"Mapping saved ({currentItems.Count} probe(s))");
        }

        /// <summary>
        /// Rebuilds ProbeMappings from the probe files in PcdProbeFolder. Saved hex probe and tip
        /// choices from the config are carried over, the result is saved, and every eligible
        /// routine is re-marked. Unlike StartProcess and AnalyzeRoutinesAsync, a failure from
        /// _hexMfService here stops the whole generation through the outer catch.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanGenerateMapping))]
        private async Task GenerateMapping()
        {
            if (string.IsNullOrWhiteSpace(PcdProbeFolder) || !Directory.Exists(PcdProbeFolder))
            {
                SetStatus("Please select a valid PC-DMIS probe folder first");
                return;
            }

            if (IsAnalyzing)
                return;

            IsAnalyzing = true;
            try
            {
                SetStatus("Reading HexMF probes ...");
                var hexProbes = await _hexMfService.GetProbesAsync();

                SetStatus("Reading PC-DMIS probes from folder ...");
                // The connected service's search order wins; it is stored in _pcdSearchOrder so
                // later saves and analyses reuse it.
                var searchOrder = _pcdmisService.IsActive ? _pcdmisService.PcdSearchOrder : _pcdSearchOrder;
                _pcdSearchOrder = searchOrder;

                List<PrbProbeInfo> probes = await Task.Run(() =>
                    ParserFactory.GetVisibleProbes(string.Empty, PcdProbeFolder, searchOrder)
                        .ToList());
                probes = probes.Where(p => p.IsValid).ToList();

                var existingConfig = await _configService.LoadAsync();

                // Each probe gets a trimmed ProbeName and a file stem. Probes with neither are
                // dropped, since there would be no name to key the mapping by.
                var cleaned = probes
                    .Select(p => new
                    {
                        Probe = p,
                        BaseName = string.IsNullOrWhiteSpace(p.ProbeName)
                            ? string.Empty
                            : p.ProbeName.Trim(),
                        FileStem = GetProbeFileStem(p)
                    })
                    .Where(x => !string.IsNullOrWhiteSpace(x.BaseName) || !string.IsNullOrWhiteSpace(x.FileStem))
                    .ToList();

                // Base names that occur on more than one probe file, compared ignoring case; such
                // probes are keyed by file stem below.
                var duplicateBaseNames = new HashSet<string>(
                    cleaned
                        .Where(x => !string.IsNullOrWhiteSpace(x.BaseName))
                        .GroupBy(x => x.BaseName!, StringComparer.OrdinalIgnoreCase)
                        .Where(g => g.Count() > 1)
                        .Select(g => g.Key),
                    StringComparer.OrdinalIgnoreCase);

                var pcdTipsByProbeName = BuildProbeTipCatalog(probes);

                var items = new List<ProbeMapItem>();
                // Sorted by file stem, or by base name when there is no stem, so the list order
                // does not depend on parse order.
                foreach (var group in cleaned.OrderBy(x => x.FileStem.Length > 0 ? x.FileStem : x.BaseName!, StringComparer.OrdinalIgnoreCase))
                {
                    string? pcdProbeName = group.BaseName;
                    // Example: files A.PRB and B.PRB both named "P1" become keys "A" and "B" with
                    // display names "P1 [A]" and "P1 [B]". A single C.PRB named "X" keeps key and
                    // display "X". A duplicate without a stem keeps its duplicate base name.
                    if (string.IsNullOrWhiteSpace(pcdProbeName) || duplicateBaseNames.Contains(pcdProbeName))
                        pcdProbeName = string.IsNullOrWhiteSpace(group.FileStem) ? pcdProbeName : group.FileStem;

                    if (string.IsNullOrWhiteSpace(pcdProbeName)) continue;

                    var tipSlots = ExtractTipSlots(group.Probe);
                    string displayName = pcdProbeName;
                    if (!string.IsNullOrWhiteSpace(group.BaseName) && !string.Equals(group.BaseName, pcdProbeName, StringComparison.OrdinalIgnoreCase))
                    {
                        displayName = group.BaseName + " [" + pcdProbeName + "]";
                    }
                    var item = new ProbeMapItem(pcdProbeName, tipSlots, tipSlots, hexProbes, pcdDisplayProbeName: displayName, pcdTipsByProbeName: pcdTipsByProbeName);
                    if (existingConfig is not null)
                    {
                        // A saved probe is matched by key or by display name, so entries saved
                        // earlier under either form are still recognised.
                        var savedProbe = existingConfig.Probes.FirstOrDefault(p =>
                            string.Equals(p.PcdProbeName, pcdProbeName, StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(p.PcdDisplayProbeName, displayName, StringComparison.OrdinalIgnoreCase));
                        if (savedProbe is not null)
                        {
                            if (!string.IsNullOrWhiteSpace(savedProbe.HexProbeName))
                                item.PcdNewProbeName = savedProbe.HexProbeName;

                            // Only saved tips with both slots filled are restored; when the same
                            // slot appears more than once, the last entry wins.
                            var tipMappings = savedProbe.Tips
                                .Where(t => !string.IsNullOrWhiteSpace(t.PcdTipSlot) && !string.IsNullOrWhiteSpace(t.HexTipSlot))
                                .GroupBy(t => t.PcdTipSlot!, StringComparer.OrdinalIgnoreCase)
                                .ToDictionary(g => g.Key, g => g.Last().HexTipSlot!, StringComparer.OrdinalIgnoreCase);
                            foreach (TipMapItem tip in item.Tips)
                            {
                                if (tipMappings.TryGetValue(tip.PcdOldTipName, out string? savedTip) && !string.IsNullOrWhiteSpace(savedTip))
                                {
                                    tip.PcdNewTipName = savedTip;
                                    // HexTipName is set only when the chosen hex probe offers that
                                    // tip; otherwise it is left empty.
                                    tip.HexTipName = item.HexTipNames.Contains(savedTip, StringComparer.OrdinalIgnoreCase)
                                        ? savedTip
                                        : string.Empty;
                                }
                            }
                        }
                    }

                    items.Add(item);
                    Log.Debug("GenerateMapping: Probe '{Probe}' slot mapping {Mapping}", item.PcdOldProbeName,
                        string.Join(", ", item.Tips.Select(t => $"{t.PcdOldTipName}->{t.PcdNewTipName}")));
                }

                // The items are fully configured before being added, so no change handler fires
                // for the restored names; adding them attaches the handlers.
                ProbeMappings.Clear();
                foreach (var item in items)
                    ProbeMappings.Add(item);

                // Saves the regenerated list at once, so the config and ProbeMappings match before
                // routines are re-marked.
                await SaveCurrentMappingConfigAsync();

                var routinePaths = Routines!.Select(r => r.FilePath).ToList();
                if (routinePaths.Count > 0)
                {
                    // Full re-mark: every routine not Processing, Completed or NotReplaced is
                    // reset and checked again, not only routines already flagged.
                    MarkRoutinesWithMappingIssues(routinePaths, items);
                }

                SetStatus($"Mapping generated for {items.Count} probe(s)");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "GenerateMapping failed");
                SetStatus("Generate mapping failed: " + ex.Message);
            }
            finally
            {
                IsAnalyzing = false;
            }
        }

        [RelayCommand]
        private void BrowsePcdProbeFolder()
        {
            var dialog = new OpenFolderDialog();
            if (!string.IsNullOrWhiteSpace(PcdProbeFolder) && Directory.Exists(PcdProbeFolder))
                dialog.InitialDirectory = PcdProbeFolder;

            if (dialog.ShowDialog() == true)
            {
                PcdProbeFolder = dialog.FolderName;
                GenerateMappingCommand.NotifyCanExecuteChanged();
            }
        }

        [RelayCommand]
        private void BrowseBackupRootFolder()
        {
            var dialog = new OpenFolderDialog();
            if (!string.IsNullOrWhiteSpace(BackupRootPath) && Directory.Exists(BackupRootPath))
                dialog.InitialDirectory = BackupRootPath;

            if (dialog.ShowDialog() == true)
            {
                BackupRootPath = dialog.FolderName;
            }
        }

        /// <summary>
        /// Restores the UI state and ProbeMappings from the saved config and then re-marks
        /// routines. With no config the mappings are cleared. The hex probe list and the tip
        /// catalog from the probe folder are both optional; their failures are only logged.
        /// </summary>
        private async Task AnalyzeRoutinesAsync()
        {
            if (IsAnalyzing)
                return;

            IsAnalyzing = true;

            try
            {
                SetStatus("Loading mapping config ...");

                var config = await _configService.LoadAsync();
                if (config is null)
                {
                    ProbeMappings.Clear();
                    SetStatus("No mapping config found. Click 'Generate mapping'.");
                    return;
                }

                // Saved folder, search order and backup path are adopted only when usable: an
                // existing folder, a positive order, a non-blank path.
                string pcdFolder = config.PcdProbeFolder;
                if (!string.IsNullOrWhiteSpace(pcdFolder) && Directory.Exists(pcdFolder))
                {
                    PcdProbeFolder = pcdFolder;
                }

                if (config.PcdSearchOrder > 0)
                    _pcdSearchOrder = config.PcdSearchOrder;

                if (!string.IsNullOrWhiteSpace(config.BackupRootPath))
                    BackupRootPath = config.BackupRootPath;

                SaveToOlderVersion = config.SaveToOlderVersion;

                IReadOnlyList<HexProbeInfo> hexProbes = Array.Empty<HexProbeInfo>();
                try
                {
                    hexProbes = await _hexMfService.GetProbesAsync();
                }
                catch (Exception ex)
                {
                    Log.Warning(ex, "HexMF probes not available while loading config");
                }

                IReadOnlyDictionary<string, IReadOnlyList<string>> pcdTipsByProbeName =
                    new Dictionary<string, IReadOnlyList<string>>(StringComparer.OrdinalIgnoreCase);
                // With no usable folder or a parse failure the catalog stays empty, and
                // BuildProbeMappingsFromConfig then builds its own catalog from the config.
                if (!string.IsNullOrWhiteSpace(PcdProbeFolder) && Directory.Exists(PcdProbeFolder))
                {
                    try
                    {
                        int searchOrder = _pcdmisService.IsActive ? _pcdmisService.PcdSearchOrder : _pcdSearchOrder;
                        List<PrbProbeInfo> pcdProbes = await Task.Run(() =>
                            ParserFactory.GetVisibleProbes(string.Empty, PcdProbeFolder, searchOrder).ToList());
                        pcdTipsByProbeName = BuildProbeTipCatalog(pcdProbes);
                    }
                    catch (Exception ex)
                    {
                        Log.Warning(ex, "Could not build PC-DMIS tip catalog while loading mapping config");
                    }
                }

                var mappings = BuildProbeMappingsFromConfig(config, hexProbes, pcdTipsByProbeName);
                ProbeMappings.Clear();
                foreach (var mapping in mappings)
                    ProbeMappings.Add(mapping);

                var routinePaths = Routines!.Select(r => r.FilePath).ToList();
                if (routinePaths.Count > 0)
                {
                    MarkRoutinesWithMappingIssues(routinePaths, mappings);
                }

                SetStatus($"{mappings.Count} mapping probe(s) loaded");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "AnalyzeRoutines failed");
                SetStatus("Load mapping failed: " + ex.Message);
            }
            finally
            {
                IsAnalyzing = false;
            }
        }

        /// <summary>
        /// Reads the first non-blank string among the listed properties, looked up by reflection. A
        /// value containing a slash is treated as a path. A bare name gets ".PRB" appended unless
        /// already present, so only that suffix is stripped. Example: "C:\p\S.PRB" gives "S";
        /// "S.v2" gives "S.v2"; "S.prb" gives "S".
        /// </summary>
        private static string GetProbeFileStem(PrbProbeInfo probe)
        {
            foreach (string propertyName in new[] { "FilePath", "Path", "SourcePath", "FileName" })
            {
                if (probe.GetType().GetProperty(propertyName)?.GetValue(probe) is not string value || string.IsNullOrWhiteSpace(value))
                    continue;

                try
                {
                    string trimmed = value.Trim();
                    return trimmed.IndexOfAny(['\\', '/']) >= 0
                        ? Path.GetFileNameWithoutExtension(trimmed)
                        : Path.GetFileNameWithoutExtension(trimmed.EndsWith(".PRB", StringComparison.OrdinalIgnoreCase) ? trimmed : $"{trimmed}.PRB");
                }
                catch
                {
                    // ignore invalid paths and try the next property
                }
            }

            // Empty when no candidate property exists, holds a string, or yields a valid name.
            return string.Empty;
        }

        /// <summary>
        /// Turns tip names into slots with ProbeNameMatcher.ToTipSlot, dropping blank slots. A
        /// missing or non-positive connection index sorts last; ties keep file order. Duplicates
        /// are removed ignoring case, keeping the first. Example: (A, 2), (B, none), (C, 1) gives
        /// C, A, B.
        /// </summary>
        private static List<string> ExtractTipSlots(PrbProbeInfo probe)
        {
            var tipEntries = new List<(int ConnIndex, int Order, string Slot)>();
            int order = 0;
            foreach (var tip in probe.TipPositions)
            {
                string tipSlot = ProbeNameMatcher.ToTipSlot(tip.Name);
                if (string.IsNullOrWhiteSpace(tipSlot))
                    continue;

                int connIndex = tip.ConnectionIndex ?? int.MaxValue;
                if (connIndex <= 0)
                    connIndex = int.MaxValue;

                tipEntries.Add((connIndex, order++, tipSlot));
            }

            if (tipEntries.Count == 0)
                return new List<string>();

            bool hasUsableConnIndex = tipEntries.Any(t => t.ConnIndex != int.MaxValue);
            if (!hasUsableConnIndex)
                return tipEntries.Select(t => t.Slot).Distinct(StringComparer.OrdinalIgnoreCase).ToList();

            return tipEntries
                .OrderBy(t => t.ConnIndex)
                .ThenBy(t => t.Order)
                .Select(t => t.Slot)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// The first registration of a key wins. The tips are also stored under ProbeNameMatcher's
        /// normalized key, so a lookup by normalized name finds them. Blank keys and empty tip
        /// lists are skipped.
        /// </summary>
        private static void AddProbeTipCatalogEntry(
            Dictionary<string, IReadOnlyList<string>> catalog,
            string? key,
            List<string> tips)
        {
            if (string.IsNullOrWhiteSpace(key) || tips.Count == 0)
                return;

            if (!catalog.ContainsKey(key))
                catalog[key] = tips;

            string normalizedKey = ProbeNameMatcher.ProbeKey(ProbeNameMatcher.NormalizeProbeName(key));
            if (!string.IsNullOrWhiteSpace(normalizedKey) && !catalog.ContainsKey(normalizedKey))
                catalog[normalizedKey] = tips;
        }

        /// <summary>
        /// Registers each valid probe's tip slots under its base name and its file stem; when names
        /// collide, the probe listed first keeps the entry.
        /// </summary>
        private static Dictionary<string, IReadOnlyList<string>> BuildProbeTipCatalog(IEnumerable<PrbProbeInfo> probes)
        {
            var catalog = new Dictionary<string, IReadOnlyList<string>>(StringComparer.OrdinalIgnoreCase);

            foreach (PrbProbeInfo probe in probes.Where(p => p.IsValid))
            {
                List<string> tips = ExtractTipSlots(probe);
                if (tips.Count == 0)
                    continue;

                string baseName = string.IsNullOrWhiteSpace(probe.ProbeName) ? string.Empty : probe.ProbeName.Trim();
                string fileStem = GetProbeFileStem(probe);

                AddProbeTipCatalogEntry(catalog, baseName, tips);
                AddProbeTipCatalogEntry(catalog, fileStem, tips);
            }

            return catalog;
        }

        /// <summary>
        /// Replaces the whole config with the current options and ProbeMappings. PcdOldProbeName
        /// and PcdNewProbeName become PcdProbeName and HexProbeName, and the tip old and new names
        /// become PcdTipSlot and HexTipSlot. HexTipName is not stored and is derived again on load.
        /// </summary>
        private async Task SaveCurrentMappingConfigAsync()
        {
            var config = new ProbeMappingConfig
            {
                GeneratedAtUtc = DateTimeOffset.UtcNow,
                PcdProbeFolder = PcdProbeFolder,
                PcdSearchOrder = _pcdmisService.IsActive ? _pcdmisService.PcdSearchOrder : _pcdSearchOrder,
                BackupRootPath = (BackupRootPath ?? string.Empty).Trim(),
                SaveToOlderVersion = SaveToOlderVersion,
                Probes = ProbeMappings
                    .Select(p => new ProbeMappingProbeConfig
                    {
                        PcdProbeName = p.PcdOldProbeName,
                        PcdDisplayProbeName = p.PcdDisplayProbeName,
                        HexProbeName = p.PcdNewProbeName,
                        Tips = p.Tips
                            .Select(t => new ProbeMappingTipConfig
                            {
                                PcdTipSlot = t.PcdOldTipName,
                                HexTipSlot = t.PcdNewTipName
                            })
                            .ToList()
                    })
                    .ToList()
            };

            await _configService.SaveAsync(config);
        }

        /// <summary>
        /// Read-modify-write: the saved probe list is kept and only the option fields change. It is
        /// called fire-and-forget, so errors are logged rather than thrown.
        /// </summary>
        private async Task SaveUserOptionsAsync()
        {
            try
            {
                var config = await _configService.LoadAsync() ?? new ProbeMappingConfig();
                config.GeneratedAtUtc = DateTimeOffset.UtcNow;
                config.PcdProbeFolder = PcdProbeFolder;
                config.PcdSearchOrder = _pcdmisService.IsActive ? _pcdmisService.PcdSearchOrder : _pcdSearchOrder;
                config.BackupRootPath = (BackupRootPath ?? string.Empty).Trim();
                config.SaveToOlderVersion = SaveToOlderVersion;
                await _configService.SaveAsync(config);
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Persisting UI options failed");
            }
        }

        /// <summary>
        /// Turns a saved config into ProbeMapItems; each saved probe's tip options are its own
        /// saved tip slots. With no catalog given, one is built from the config: tip slots are
        /// merged per PcdProbeName, ignoring case.
        /// </summary>
        private static List<ProbeMapItem> BuildProbeMappingsFromConfig(
            ProbeMappingConfig config,
            IReadOnlyList<HexProbeInfo> hexProbes,
            IReadOnlyDictionary<string, IReadOnlyList<string>>? pcdTipsByProbeName = null)
        {
            var items = new List<ProbeMapItem>();
            if (pcdTipsByProbeName is null || pcdTipsByProbeName.Count == 0)
            {
                var derivedCatalog = new Dictionary<string, IReadOnlyList<string>>(StringComparer.OrdinalIgnoreCase);
                foreach (var probeGroup in config.Probes.GroupBy(p => p.PcdProbeName, StringComparer.OrdinalIgnoreCase))
                {
                    var tips = probeGroup
                        .SelectMany(p => p.Tips.Select(t => t.PcdTipSlot))
                        .Where(t => !string.IsNullOrWhiteSpace(t))
                        .Distinct(StringComparer.OrdinalIgnoreCase)
                        .ToList();
                    AddProbeTipCatalogEntry(derivedCatalog, probeGroup.Key, tips);
                }

                pcdTipsByProbeName = derivedCatalog;
            }

            foreach (var p in config.Probes)
            {
                var tipOptions = p.Tips
                    .Select(t => t.PcdTipSlot)
                    .Where(t => !string.IsNullOrWhiteSpace(t))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToList();
                var item = new ProbeMapItem(p.PcdProbeName, tipOptions, tipOptions, hexProbes, pcdDisplayProbeName: string.IsNullOrWhiteSpace(p.PcdDisplayProbeName) ? null : p.PcdDisplayProbeName, pcdTipsByProbeName: pcdTipsByProbeName);
                if (!string.IsNullOrWhiteSpace(p.HexProbeName))
                    item.PcdNewProbeName = p.HexProbeName;

                // Tips with a blank HexTipSlot stay in this dictionary but are skipped by the
                // check below; for a repeated slot the last entry wins.
                var savedTips = p.Tips
                    .Where(t => !string.IsNullOrWhiteSpace(t.PcdTipSlot))
                    .GroupBy(t => t.PcdTipSlot!, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => g.Last().HexTipSlot!, StringComparer.OrdinalIgnoreCase);
                foreach (TipMapItem tip in item.Tips)
                {
                    if (savedTips.TryGetValue(tip.PcdOldTipName, out string? savedTip) && !string.IsNullOrWhiteSpace(savedTip))
                    {
                        tip.PcdNewTipName = savedTip;
                        tip.HexTipName = item.HexTipNames.Contains(savedTip, StringComparer.OrdinalIgnoreCase)
                            ? savedTip
                            : string.Empty;
                    }
                }
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// On success the view model adopts the service's automation object, search order and, if
        /// not blank, its probe folder. On failure the service is disconnected and PcdAutomation
        /// cleared. StartProcessCommand is re-evaluated in both cases.
        /// </summary>
        public void ConnectToPcdmis()
        {
            try
            {
                _pcdmisService.Connect();
                PcdAutomation = _pcdmisService.Automation;
                _pcdSearchOrder = _pcdmisService.PcdSearchOrder;
                string pcdProbeFolder = _pcdmisService.PcdProbeFolder;
                if (!string.IsNullOrWhiteSpace(pcdProbeFolder))
                    PcdProbeFolder = pcdProbeFolder;
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Connecting to PC-DMIS failed");
                _pcdmisService.Disconnect();
                PcdAutomation = null;
            }
            finally
            {
                StartProcessCommand.NotifyCanExecuteChanged();
            }
        }

        /// <summary>
        /// Startup uses the same path as analysis, so the saved options and mappings appear before
        /// any user action.
        /// </summary>
        public Task InitializeFromConfigAsync() => AnalyzeRoutinesAsync();

        /// <summary>
        /// Cancels a running pass, the pending status clear and any pending recheck before
        /// disconnecting. A message on screen therefore stays until the next SetStatus.
        /// </summary>
        public void DisconnectFromPcdmis()
        {
            _cancellationTokenSource?.Cancel();
            _statusCts?.Cancel();
            _statusCts?.Dispose();
            _statusCts = null;
            _mappingIssueRecheckCts?.Cancel();
            _mappingIssueRecheckCts?.Dispose();
            _mappingIssueRecheckCts = null;
            _pcdmisService.Disconnect();
            PcdAutomation = null;
            StartProcessCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Hooks the new collection so any add or remove re-evaluates ClearListCommand and
        /// StartProcessCommand.
        /// </summary>
        partial void OnRoutinesChanged(ObservableCollection<RoutineItem>? value)
        {
            if (value is not null)
            {
                value.CollectionChanged += (s, e) =>
                {
                    ClearListCommand.NotifyCanExecuteChanged();
                    StartProcessCommand.NotifyCanExecuteChanged();
                };
            }
        }

        partial void OnPcdProbeFolderChanged(string? value)
        {
            GenerateMappingCommand.NotifyCanExecuteChanged();
        }

        partial void OnIsAnalyzingChanged(bool value)
        {
            AnalyzeRoutinesCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Builds one reason text per probe that is unmatched or has unmatched tips, keyed by
        /// PcdOldProbeName. Example: probe P1 unmatched with tips A and B unmatched gives "Probe
        /// 'P1' not found in HexMF; Tip(s) A, B not found in HexMF for probe 'P1'". A later item
        /// with the same key overwrites an earlier one.
        /// </summary>
        private static Dictionary<string, string> BuildMappingIssueReasons(IReadOnlyList<ProbeMapItem> items)
        {
            var issueReasonByProbe = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (ProbeMapItem item in items.Where(i => !i.IsMatched || i.Tips.Any(t => !t.IsMatched)))
            {
                var reasons = new List<string>();

                if (!item.IsMatched)
                    reasons.Add($"Probe '{item.PcdOldProbeName}' not found in HexMF");

                var missingTips = item.Tips
                    .Where(t => !t.IsMatched)
                    .Select(t => t.PcdOldTipName)
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToList();

                if (missingTips.Count > 0)
                    reasons.Add($"Tip(s) {string.Join(", ", missingTips)} not found in HexMF for probe '{item.PcdOldProbeName}'");

                if (reasons.Count > 0)
                    issueReasonByProbe[item.PcdOldProbeName] = string.Join("; ", reasons);
            }

            return issueReasonByProbe;
        }

        /// <summary>
        /// Resets the candidate routines to Pending, then parses routinePaths and flags each
        /// candidate that uses a probe with a reason. In full mode the candidates are all routines
        /// not Processing, Completed or NotReplaced; in recheck mode only those already in
        /// MappingIssue. With no problem probes, the reset alone is the result.
        /// </summary>
        private void MarkRoutinesWithMappingIssues(
            List<string> routinePaths,
            IReadOnlyList<ProbeMapItem> items,
            bool onlyRecheckExistingIssues = false)
        {
            var issueReasonByProbe = BuildMappingIssueReasons(items);

            var problemProbes = issueReasonByProbe.Keys.ToHashSet(StringComparer.OrdinalIgnoreCase);
            List<RoutineItem> routinesToRecheck = onlyRecheckExistingIssues
                ? Routines!.Where(r => r.Status == RoutineStatus.MappingIssue).ToList()
                : Routines!
                    .Where(r => r.Status != RoutineStatus.Processing
                                && r.Status != RoutineStatus.Completed
                                && r.Status != RoutineStatus.NotReplaced)
                    .ToList();

            foreach (var routine in routinesToRecheck)
            {
                // The reset happens before parsing, so a parse failure leaves these routines
                // Pending rather than keeping stale issue flags.
                routine.Status = RoutineStatus.Pending;
                routine.MappingIssueReason = string.Empty;
            }

            if (problemProbes.Count == 0 || routinePaths.Count == 0)
                return;

            try
            {
                var routineParser = ParserFactory.CreateRoutineParser();
                // Blocks the calling thread until parsing finishes; the token is not linked to any
                // cancellation.
                IReadOnlyList<RoutineInfo> parsedRoutines = routineParser.ParseFilesAsync(routinePaths, CancellationToken.None).GetAwaiter().GetResult();
                // Paths are compared as full paths, ignoring case, so relative or differently
                // cased forms of the same file still match.
                var routinesByPath = routinesToRecheck.ToDictionary(r => Path.GetFullPath(r.FilePath), StringComparer.OrdinalIgnoreCase);

                foreach (var parsedRoutine in parsedRoutines)
                {
                    if (!routinesByPath.TryGetValue(Path.GetFullPath(parsedRoutine.FilePath), out RoutineItem? routine))
                        continue;

                    var matchedIssues = parsedRoutine.Probes.Values
                        .Where(usage => !string.IsNullOrWhiteSpace(usage.Name) && !usage.Name.StartsWith('('))
                        .Select(usage => usage.Name.Trim())
                        .Where(problemProbes.Contains)
                        .Select(name => issueReasonByProbe[name])
                        .Distinct(StringComparer.Ordinal)
                        .ToList();

                    if (matchedIssues.Count == 0)
                        continue;

                    routine.Status = RoutineStatus.MappingIssue;
                    // Several distinct reasons for one routine are joined with " | " into a single
                    // text.
                    routine.MappingIssueReason = string.Join(" | ", matchedIssues);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Could not map probe issues back to routine list");
            }
        }
    }
}
