using System.Globalization;
using PCDLRN;

namespace HmfToPcd.Services;

public sealed partial class PcdmisService
{
    /// <summary>
    /// Subscribes the message-box handler to the application's events object. Without an
    /// application nothing is attached; a second call does not subscribe twice.
    /// </summary>
    private void AttachPcdEvents()
    {
        DetachPcdEvents();
        _pcdEvents = Automation?.App?.ApplicationEvents;
        if (_pcdEvents is not null)
        {
            _pcdEvents.OnPCDMessageBoxOpen += PcdEvents_OnPCDMessageBoxOpen;
        }
    }

    /// <summary>
    /// Safe when nothing is attached and when called twice.
    /// </summary>
    private void DetachPcdEvents()
    {
        if (_pcdEvents is null)
        {
            return;
        }

        try
        {
            _pcdEvents.OnPCDMessageBoxOpen -= PcdEvents_OnPCDMessageBoxOpen;
        }
        catch
        {
        }

        _pcdEvents = null;
    }

    /// <summary>
    /// Slot plus A/B angles rounded to the angle tolerance, e.g. "TIP1A0.0B-90" and "t1a0b-90.001"
    /// both give "T1A0B-90". A name that is not a tip gives an empty key.
    /// </summary>
    private static string TipKey(string tip)
    {
        if (!ProbeNameMatcher.TryParseTip(tip, out var number, out var a, out var b))
        {
            return string.Empty;
        }

        return a.HasValue && b.HasValue
            ? $"T{number}A{Angle(a.Value)}B{Angle(b.Value)}"
            : $"T{number}";

        // Adding 0.0 turns a rounded -0 into 0.
        static string Angle(double value) => (Math.Round(value, 2) + 0.0).ToString("0.##", CultureInfo.InvariantCulture);
    }
}
