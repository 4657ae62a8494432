/*
 * Point information kinds for the PCDLRN COM library; the TypeIdentifier scope and name let the
 * runtime unify this local copy with the library's enum.
 */
using System.Runtime.InteropServices;

namespace PCDLRN
{
    [global::System.Runtime.InteropServices.TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.ENUM_POINT_INFO_TYPES")]
    public enum ENUM_POINT_INFO_TYPES
    {
        THEO_POINT_INFO = 0,
        THEO_VECTOR_INFO = 1,
        MEAS_POINT_INFO = 2,
        MEAS_VECTOR_INFO = 3,
        DEVIATION_INFO = 4,
    }
}
