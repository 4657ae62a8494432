/*
 * Checks that MainViewModel raises PcdConnectStatus changes on both connect and disconnect. It
 * also checks that, with no PC-DMIS running, connecting still creates the automation object and
 * reports that PC-DMIS must be started.
 */
using HmfToPcd.ViewModel;

namespace HmfToPcd.Tests;

public class ConnectionTests
{
    [Fact]
    public void ConnectingAndDisconnectingRefreshTheConnectionStatus()
    {
        var vm = new MainViewModel();
        var changes = new List<string?>();
        vm.PropertyChanged += (_, e) => changes.Add(e.PropertyName);

        vm.ConnectToPcdmis();
        Assert.NotNull(vm.PcdAutomation);
        // No PC-DMIS process runs here.
        Assert.Equal("PC-DMIS has to be started! Close this application and start PC-DMIS first.", vm.PcdConnectStatus);
        vm.DisconnectFromPcdmis();

        Assert.Null(vm.PcdAutomation);
        Assert.Equal(2, changes.Count(c => c == nameof(MainViewModel.PcdConnectStatus)));
    }
}
