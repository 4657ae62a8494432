using PCDLRN;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace LORROTIX.Pcdmis.Wrapped
{
    /// <summary>
    /// Wrapped PC-DMIS Tracefield command.
    /// </summary>
    public class WrappedTracefieldCommand : ITraceField , IDisposable
    {
        /// <summary>
        /// Gets or sets the wrapped PC-DMIS PCDLRN.Tracefield registered objeft..
        /// </summary>
        public TRACEFIELD Tracefield { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedTracefieldCommand"/> class.
        /// </summary>
        /// <param name="_tracefield">The tracefield object.</param>
        public WrappedTracefieldCommand(TRACEFIELD _tracefield)
        {
            // Dispose releases this reference, so from here on the wrapper owns it.
            Tracefield = _tracefield;
        }
        /// <summary>
        /// Do not expose internal PC-DMIS Command to .NET
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool disposed = false;
        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        public string Name
        {
            // These accessors dereference Tracefield without a null check. After Dispose sets it
            // to null, they throw NullReferenceException.
            get => Tracefield.Name;
            set => Tracefield.Name = value;
        }
        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        public string Value
        {
            get => Tracefield.Value;
            set => Tracefield.Value = value;
        }
        /// <summary>
        /// Gets or sets the Display Message.
        /// </summary>
        public string DisplayMessage
        {
            get => Tracefield.DisplayMessage;
            set => Tracefield.DisplayMessage = value;
        }
        /// <summary>
        /// Gets or sets the Data Source.
        /// </summary>
        public TraceDataSourceEnum DataSource
        {
            get => Tracefield.DataSource;
            set => Tracefield.DataSource = value;
        }
        /// <summary>
        /// Gets or sets the display during execution.
        /// </summary>
        public bool DisplayDuringExecution
        {
            get => Tracefield.DisplayDuringExecution;
            set => Tracefield.DisplayDuringExecution = value;
        }
        /// <summary>
        /// Gets or sets the value is mandatory.
        /// </summary>
        public bool ValueIsMandatory
        {
            get => Tracefield.ValueIsMandatory;
            set => Tracefield.ValueIsMandatory = value;
        }
        /// <summary>
        /// Gets or sets the value max length.
        /// </summary>
        public int ValueMaxLength
        {
            get => Tracefield.ValueMaxLength;
            set => Tracefield.ValueMaxLength = value;
        }
        /// <summary>
        /// Gets or sets the upper case only.
        /// </summary>
        public bool UpperCaseOnly
        {
            get => Tracefield.UpperCaseOnly;
            set => Tracefield.UpperCaseOnly = value;
        }
        /// <summary>
        /// Gets or sets the value type.
        /// </summary>
        public TraceValueTypeEnum ValueType
        {
            get => Tracefield.ValueType;
            set => Tracefield.ValueType = value;
        }
        /// <summary>
        /// Gets or sets the display on report.
        /// </summary>
        public bool DisplayOnReport
        {
            get => Tracefield.DisplayOnReport;
            set => Tracefield.DisplayOnReport = value;
        }
        /// <summary>
        /// Clears the value options.
        /// </summary>
        public void ClearValueOptions()
        {
            // With the null-conditional call, this method does nothing after Dispose instead of
            // throwing.
            Tracefield?.ClearValueOptions();
        }
        /// <summary>
        /// Adds the value option.
        /// </summary>
        /// <param name="valueOption">The value option.</param>
        public void AddValueOption(string valueOption)
        {
            Tracefield?.AddValueOption(valueOption);
        }
        /// <summary>
        /// Gets the value options.
        /// </summary>
        /// <returns></returns>
        public object GetValueOptions()
        {
            // This call has no null check, so it throws once Dispose has cleared Tracefield.
            return Tracefield.GetValueOptions();
        }
        /// <summary>
        /// Sets the value option index.
        /// </summary>
        /// <param name="index">The index.</param>
        public void SetValueOptionIndex(int index)
        {
            Tracefield?.SetValueOptionIndex(index);
        }
        #region IDisposable member
        /// <summary>
        /// Releases the resources used by the current instance of the <see cref="WrappedTracefieldCommand" /> class.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The reference is released whether disposing is true or false. It is then set to
                // null, so a later call cannot release it again.
                if (Tracefield != null)
                {
                    Marshal.ReleaseComObject(Tracefield);
                    Tracefield = null;
                }
                disposed = true;
            }
        }
        /// <summary>
        /// Release() the COM object refrence.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
