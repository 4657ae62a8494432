/*
 * Tracks a routine file's path, processing status and mapping issue reason for the routine table.
 * It exposes a derived tool tip that refreshes when either the status or the reason changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace HmfToPcd.Model;

/// <summary>
/// Processing status of a routine file.
/// </summary>
public enum RoutineStatus
{
    Pending,
    Processing,
    Completed,
    NotReplaced,
    MappingIssue
}

/// <summary>
/// Represents a single PC-DMIS routine file in the routine table.
/// </summary>
public partial class RoutineItem : ObservableObject
{
    public RoutineItem(string filePath)
    {
        // The fields are set directly, so construction raises no change notifications.
        this.filePath = filePath;
        this.mappingIssueReason = string.Empty;
    }

    [ObservableProperty]
    private string filePath;

    [ObservableProperty]
    private RoutineStatus status = RoutineStatus.Pending;

    [ObservableProperty]
    private string mappingIssueReason = string.Empty;

    /// <summary>
    /// The reason is appended only for MappingIssue with a non-blank reason, giving "RoutineStatus:
    /// MappingIssue - reason"; otherwise only the status is shown.
    /// </summary>
    public string StatusToolTip => Status == RoutineStatus.MappingIssue && !string.IsNullOrWhiteSpace(MappingIssueReason)
        ? $"RoutineStatus: {Status} - {MappingIssueReason}"
        : $"RoutineStatus: {Status}";

    partial void OnStatusChanged(RoutineStatus value)
    {
        OnPropertyChanged(nameof(StatusToolTip));
    }

    partial void OnMappingIssueReasonChanged(string value)
    {
        OnPropertyChanged(nameof(StatusToolTip));
    }
}
