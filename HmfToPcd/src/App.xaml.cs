/*
 * Configures the process-wide Serilog logger when the WPF application starts and flushes it on
 * exit, so every class logging through the static Log writes to one Debug-level file that rolls
 * daily.
 */
using System.IO;
using System.Windows;
using HmfToPcd.Services;
using Serilog;

namespace HmfToPcd;

public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        // The log goes beside the mapping config; RunId and RoutinePath come from LogContext.
        var logFolder = Path.GetDirectoryName(ProbeMappingConfigService.GetConfigPath())!;
        Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Debug()
            .Enrich.FromLogContext()
            .WriteTo.File(Path.Combine(logFolder, "HmfToPcd-.log"), rollingInterval: RollingInterval.Day,
                outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{Level:u3}] {RunId} {RoutinePath} {Message:lj}{NewLine}{Exception}")
            .CreateLogger();
        base.OnStartup(e);
    }

    protected override void OnExit(ExitEventArgs e)
    {
        // Flushes buffered events to the file before shutdown finishes; without it the last
        // entries could be lost.
        Log.CloseAndFlush();
        base.OnExit(e);
    }
}
