/*
 * Declares a late-bound COM interface for a host object whose text is held as indexed lines. The
 * type is matched to the host's interface by its Guid. Each call goes through IDispatch using the
 * DispId shown. Callers can read or write the whole Comment string, or work on one line at a time.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PCDLRN
{
    /// <summary>
    /// This Guid must equal the host's interface identifier. With TypeIdentifier, any assembly that
    /// embeds an interface carrying this Guid is treated as having the same type.
    /// </summary>
    [ComImport, Guid("D0BC0E73-AA4C-11D2-9158-00C04F796327")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface IComment
    {
        [DispId(1)]
        ENUM_PCD_COMMENT_TYPES CommentType { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] set; }
        [DispId(2)]
        string ID { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] set; }
        [DispId(3)]
        string Comment { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] set; }
        [DispId(4)]
        string Input { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] set; }
        /// <summary>
        /// GetLine returns its text marshalled as a BSTR. SetLine, AddLine and RemoveLine pass text
        /// as BSTR where they take it, and each returns a bool from the host.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetLine(int Line);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        bool SetLine(int Line, [MarshalAs(UnmanagedType.BStr)] string Text);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)]
        bool AddLine([MarshalAs(UnmanagedType.BStr)] string Text);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)]
        bool RemoveLine(int Line);
    }
}
