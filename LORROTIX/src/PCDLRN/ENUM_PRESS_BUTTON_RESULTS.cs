/*
 * Button-press result codes from the PCDLRN COM library; zero means SUCCESS, and each nonzero
 * value names a failure.
 */
using System.Runtime.InteropServices;

namespace PCDLRN
{
    [global::System.Runtime.InteropServices.TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_PRESS_BUTTON_RESULTS")]
    public enum ENUM_PRESS_BUTTON_RESULTS
    {
        SUCCESS = 0,
        BUTTON_NOT_AVAILABLE = 1,
        DIALOG_ALREADY_CLOSED = 2,
        DIALOG_NOT_FOUND = 3,
    }
}
