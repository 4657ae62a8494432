using System.ComponentModel;
using System.Runtime.InteropServices;
using LORROTIX.Pcdmis.Wrapped;
using PCDLRN;

namespace LORROTIX.Pcdmis.Comments;

/// <summary>
/// Provides wrapped object for Pcdmis CommentCommand.
/// </summary>
public class CommentCommand(Command _cmmd) : IDisposable
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool disposed;
  [EditorBrowsable(EditorBrowsableState.Never)]
  private readonly Command cmd = _cmmd;

  /// <summary>
  /// Provides the wrapped CommentCommand object.
  /// </summary>
  public WrappedCommentCommand CommentCmd { get; } = new WrappedCommentCommand(_cmmd.CommentCommand);
  /// <summary>
  /// Retrieves a formatted string containing the comment type, comment text, and ID.
  /// </summary>
  /// <returns> A formatted string containing the <see cref="CommentCmd.CommentType"/>, <see cref="CommentCmd.Comment"/>, and <see cref="CommentCmd.ID"/> joined by ';'.</returns>
  public override string ToString() => string.Concat(
      CommentCmd.CommentType, "; ",
      ((IComment)CommentCmd).Comment, "; ",
      CommentCmd.ID);

  /// <summary>
  /// The wrapper is disposed only on explicit disposal. The raw command is released on the first
  /// call either way, and the flag turns every later call into a no-op.
  /// </summary>
  protected virtual void Dispose(bool disposing)
  {
    if (!disposed)
    {
      if (disposing)
      {
        CommentCmd?.Dispose();
      }

      if (cmd is not null)
        Marshal.ReleaseComObject(cmd);

      disposed = true;
    }
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}
