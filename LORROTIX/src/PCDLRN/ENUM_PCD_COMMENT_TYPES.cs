/*
 * Lists comment kinds exchanged with the PCDLRN COM library; the numbers travel as integers, so
 * each must match the library's own value.
 */
using System.Runtime.InteropServices;

namespace PCDLRN
{
    [global::System.Runtime.InteropServices.TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_PCD_COMMENT_TYPES")]
    public enum ENUM_PCD_COMMENT_TYPES
    {
        PCD_COMMENT_OPER = 0,
        PCD_COMMENT_REPORT = 1,
        PCD_COMMENT_INPUT = 2,
        PCD_COMMENT_DOCUMENTATION = 3,
        PCD_COMMENT_YESNO = 4,
        PCD_COMMENT_READOUT = 5,
    }
}
