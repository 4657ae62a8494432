/*
 * Lets managed code inspect and answer a message box raised by the host, through IDispatch late
 * binding. A caller can read Caption and Message, check for a button with HasButton, then press it
 * with PressButton. PressButton takes the same ENUM_BUTTON_TYPE value and returns an
 * ENUM_PRESS_BUTTON_RESULTS value.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PCDLRN
{
    [ComImport, Guid("CF83D545-575C-41F5-A663-DB7EFD5C942C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface IPCDMessageBox
    {
        [DispId(1)]
        Application Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)]
        bool HasButton(ENUM_BUTTON_TYPE ButtonType);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)]
        ENUM_PRESS_BUTTON_RESULTS PressButton(ENUM_BUTTON_TYPE ButtonType);

        /// <summary>
        /// IsClosed and IsReady are read-only flags from the host. A caller can poll them before
        /// and after pressing a button.
        /// </summary>
        [DispId(4)]
        bool IsClosed { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; }

        [DispId(5)]
        string Caption { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; }

        [DispId(6)]
        string Message { [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get; }

        [DispId(7)]
        PartProgram Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get; }

        /// <summary>
        /// The shut-down button is handled through its own pair of members, HasShutDownButton and
        /// PressShutDownButton, rather than through ENUM_BUTTON_TYPE.
        /// </summary>
        [DispId(8)]
        bool HasShutDownButton { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] get; }

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9)]
        ENUM_PRESS_BUTTON_RESULTS PressShutDownButton();

        /// <summary>
        /// BringToZPosition passes a BringToZPositionMode to the host and returns the host's bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)]
        bool BringToZPosition(BringToZPositionMode zPositionMode);

        [DispId(11)]
        bool IsReady { [MethodImpl(MethodImplOptions.InternalCall), DispId(11)] get; }
    }
}
