/*
 * Binds the window to a MainViewModel it creates itself and forwards window events to it: connect
 * to PC-DMIS and load the configuration on load, disconnect on close, and pass dropped file paths
 * to a command.
 */
using System.Windows;
using HmfToPcd.ViewModel;

namespace HmfToPcd;

public partial class MainWindow : Window
{
    private readonly MainViewModel _viewModel = new();

    public MainWindow()
    {
        InitializeComponent();
        DataContext = _viewModel;
    }

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        _viewModel.ConnectToPcdmis();
        await _viewModel.InitializeFromConfigAsync();
    }

    private void Window_Closed(object? sender, EventArgs e) => _viewModel.DisconnectFromPcdmis();

    private void Routines_Drop(object sender, DragEventArgs e)
    {
        // Drops that carry no file list, such as plain text, are ignored.
        if (e.Data.GetData(DataFormats.FileDrop) is string[] paths)
            _viewModel.AddDroppedFilesCommand.Execute(paths);
    }
}
