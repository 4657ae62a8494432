using System.Diagnostics;
using System.Runtime.InteropServices;

namespace LORROTIX.Pcdmis.Automation.Helpers;

/// <summary>
/// Reads whether a process runs elevated (Windows token elevation). Elsewhere no process counts as elevated.
/// </summary>
public static class CheckAdmin
{
  private const uint TOKEN_QUERY = 0x0008;
  private const int TokenElevation = 20;

  public static bool IsPcdProcessElevated(Process process)
  {
    if (!OperatingSystem.IsWindows() || process is null)
      return false;

    IntPtr token = IntPtr.Zero;
    try
    {
      // A process that cannot be opened (e.g. an elevated one seen from a normal process) counts as not elevated here.
      if (!OpenProcessToken(process.Handle, TOKEN_QUERY, out token))
        return false;
      return GetTokenInformation(token, TokenElevation, out int elevated, sizeof(int), out _) && elevated != 0;
    }
    catch (Exception)
    {
      return false;
    }
    finally
    {
      if (token != IntPtr.Zero)
        CloseHandle(token);
    }
  }

  public static bool IsCurrentProcessElevated()
  {
    using var current = Process.GetCurrentProcess();
    return IsPcdProcessElevated(current);
  }

  [DllImport("advapi32.dll", SetLastError = true)]
  private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

  [DllImport("advapi32.dll", SetLastError = true)]
  private static extern bool GetTokenInformation(IntPtr tokenHandle, int tokenInformationClass, out int tokenInformation, int tokenInformationLength, out int returnLength);

  [DllImport("kernel32.dll", SetLastError = true)]
  private static extern bool CloseHandle(IntPtr handle);
}
