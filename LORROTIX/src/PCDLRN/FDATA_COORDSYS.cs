/*
 * PCDLRN coordinate system codes; the values skip numbers, so each must keep the library's exact
 * value.
 */
using System.Runtime.InteropServices;

namespace PCDLRN
{
    [global::System.Runtime.InteropServices.TypeIdentifier("071cefbf-01df-4c3a-8e87-3cd15dbb6abd", "PCDLRN.FDATA_COORDSYS")]
    public enum FDATA_COORDSYS
    {
        FDATA_POLAR = 4,
        FDATA_CAD = 5,
        FDATA_PARTMM3 = 10,
        FDATA_MACHINE = 11,
        FDATA_PART = 13,
    }
}
