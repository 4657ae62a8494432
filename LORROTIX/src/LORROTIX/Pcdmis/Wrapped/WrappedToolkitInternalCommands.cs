using LORROTIX.Pcdmis.Dimensions.Helpers;
using PCDLRN;
using System.ComponentModel;
namespace LORROTIX.Pcdmis.Wrapped
{
    /// <summary>
    /// Wrapped PC-DMIS Command.
    /// </summary>
    public class WrappedToolkitInternalCommands : IToolkitInternalCommands
    {
        /// <summary>
        /// Do not expose internal PC-DMIS Command to .NET
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly ToolkitInternalCommands tkCmd;
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedToolkitInternalCommands"/> class.
        /// </summary>
        public WrappedToolkitInternalCommands(Command _pcdCmd)
        {
            // Only the ToolkitInternalCommands collection is kept. The Command passed in is
            // neither stored nor released, and this class has no Dispose.
            tkCmd = _pcdCmd.ToolkitInternalCommands;
        }
        /// <summary>
        /// Gets the unique PC-DMIS dimension identifier (based on PCDLRN.Command.UID).
        /// </summary>
        public PcdUniqueId UId => new(tkCmd.Parent);
        /// <summary>
        /// Gets the Application object.
        /// </summary>
        public Application Application => tkCmd.Application;
        /// <summary>
        /// Gets the Command object type.
        /// </summary>
        public Command Parent => tkCmd.Parent;
        /// <summary>
        /// Gets the number of commands
        /// </summary>
        public int Count => tkCmd.Count;
        /// <summary>
        /// Gets or sets the new enum.
        /// </summary>
        public object NewEnum { get => tkCmd.NewEnum; set => tkCmd.NewEnum = value; }
        /// <summary>
        /// Item of command.
        /// </summary>
        /// <param name="NameorNum">The name or num.</param>
        /// <returns></returns>
        public Command Item(object NameorNum)
        {
            // NameorNum is typed object so the COM collection receives either a name or a number
            // unchanged. Which command is returned depends on that value's type.
            return tkCmd.Item(NameorNum);
        }
        /// <summary>
        /// Items the specified name or number.
        /// </summary>
        /// <param name="NameorNum">The name or number.</param>
        /// <returns></returns>
        public Command _Item(object NameorNum)
        {
            return tkCmd._Item(NameorNum);
        }
        /// <summary>
        /// Gets custom overloaded string.
        /// </summary>
        public override string ToString()
        {
            // Count is read from COM on each call, so the text reflects the collection at the
            // moment ToString runs.
            return $"ToolkitInternalCommands, { tkCmd.Count }";
        }
    }
}
