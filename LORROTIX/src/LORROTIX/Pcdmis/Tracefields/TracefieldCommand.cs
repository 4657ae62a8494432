using System.ComponentModel;
using System.Runtime.InteropServices;
using LORROTIX.Pcdmis.Wrapped;
using PCDLRN;
namespace LORROTIX.Pcdmis.Tracefields
{
    /// <summary>
    /// Command to execute set tracefield command. Accessible only from VisualBasic.NET component as this COM object is external.<br/>
    /// Implements IDisposable interface (do not register as COM object) to provide method for object release.
    /// </summary>
    public class TracefieldCommand : IDisposable
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool disposed = false;
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly Command cmd;
        ///<summary>
        /// Gets <see cref="WrappedTracefieldCommand"/> Wrapper API for PC-DMIS.
        /// </summary>
        public WrappedTracefieldCommand TracefieldCmd { get; }
        /// <summary>
        /// Initializes a new instance of the <see cref="TracefieldCommand"/> class.
        /// </summary>
        /// <param name="_cmmd">Wrapped PC-DMIS Command of TraceField type.</param>
        public TracefieldCommand(Command _cmmd)
        {
            cmd                   = _cmmd;
            // The wrapper holds its own TRACEFIELD reference taken from cmd, and its Dispose
            // releases that reference apart from cmd.
            TracefieldCmd         = new(cmd.TraceFieldCommand);
        }
        /// <summary>
        /// Gets custom output of all command arguments.
        /// </summary>
        /// <returns>String containing segments of text joined by delimiter.</returns>
        public override string ToString() => $"{TracefieldCmd.Name}; {TracefieldCmd.DisplayMessage}; {TracefieldCmd.Value}";
        /// <summary>
        /// Performs actual objects cleanup.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // The wrapper is disposed only on the explicit Dispose path; when disposing is
                    // false it is left to release its own reference.
                    TracefieldCmd?.Dispose();
                }
                // The Command is released after the wrapper. The disposed flag turns a second
                // Dispose into a no-op, so the reference is never released twice.
                if (cmd != null)
                    Marshal.ReleaseComObject(cmd);
                disposed = true;
            }
        }
        /// <summary>
        /// Releases the resources used by the current instance of the <see cref="TracefieldCommand" /> class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
