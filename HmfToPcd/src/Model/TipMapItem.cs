/*
 * Holds one source tip's mapping row; setting HexTipName also raises change notification for
 * IsMatched, which is true once any non-empty name is set.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace HmfToPcd.Model;

public partial class TipMapItem : ObservableObject
{
    public TipMapItem(string pcdOldTipName)
    {
        PcdOldTipName = pcdOldTipName;
        _hexTipName = string.Empty;
        // The new name starts as the old one, so an untouched row keeps its tip name.
        _pcdNewTipName = pcdOldTipName;
    }

    public string PcdOldTipName { get; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsMatched))]
    private string _hexTipName;

    public bool IsMatched => !string.IsNullOrEmpty(HexTipName);

    [ObservableProperty]
    private string _pcdNewTipName;
}
