/*
 * Wraps a PCDLRN message box behind IPCDMessageBox, forwarding each member to the held
 * PCDMessageBox and releasing that COM object on Dispose. The read-only properties forward with no
 * null check, so after Dispose they throw NullReferenceException. The button, z-order and ToString
 * members use null-conditional calls instead and return a fallback of false, DIALOG_NOT_FOUND or
 * an empty string.
 */
using PCDLRN;
using System;
using System.ComponentModel;

namespace LORROTIX.Pcdmis.Wrapped
{
    /// <summary>
    /// WrappedMessageBox
    /// </summary>
    public class WrappedMessageBox : IPCDMessageBox, IDisposable
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool disposed = false;

        public WrappedMessageBox(PCDMessageBox messageBox)
        {
            PcdMsgBox = messageBox;
        }

        /// <summary>
        /// Null once Dispose has run; the private setter lets only this class clear it.
        /// </summary>
        public PCDMessageBox PcdMsgBox { get; private set; }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public Application Application
        {
            get { return PcdMsgBox.Application; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public PartProgram Parent
        {
            get { return PcdMsgBox.Parent; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string Caption
        {
            get { return PcdMsgBox.Caption; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public string Message
        {
            get { return PcdMsgBox.Message; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsClosed
        {
            get { return PcdMsgBox.IsClosed; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool IsReady
        {
            get { return PcdMsgBox.IsReady; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool HasShutDownButton
        {
            get { return PcdMsgBox.HasShutDownButton; }
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool HasButton(ENUM_BUTTON_TYPE ButtonType)
        {
            // Reports false when the box has been released, the same answer as for a box without
            // that button.
            return PcdMsgBox?.HasButton(ButtonType) ?? false;
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_PRESS_BUTTON_RESULTS PressButton(ENUM_BUTTON_TYPE ButtonType)
        {
            // A released box yields DIALOG_NOT_FOUND, so the caller gets the same result as for a
            // dialog that is no longer there.
            return PcdMsgBox?.PressButton(ButtonType) ?? ENUM_PRESS_BUTTON_RESULTS.DIALOG_NOT_FOUND;
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public ENUM_PRESS_BUTTON_RESULTS PressShutDownButton()
        {
            return PcdMsgBox?.PressShutDownButton() ?? ENUM_PRESS_BUTTON_RESULTS.DIALOG_NOT_FOUND;
        }

        /// <summary>
        /// WrappedCommand
        /// </summary>
        public bool BringToZPosition(BringToZPositionMode zPositionMode)
        {
            return PcdMsgBox?.BringToZPosition(zPositionMode) ?? false;
        }

        public override string ToString()
        {
            // Returns an empty string after disposal instead of a null reference.
            return PcdMsgBox?.Message ?? "";
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Checked so that a null box passed to the constructor is never handed to
                // ReleaseComObject, which throws on null.
                if (PcdMsgBox != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(PcdMsgBox);
                    PcdMsgBox = null;
                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
