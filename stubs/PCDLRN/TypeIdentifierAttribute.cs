// Build support for the stand-in PCDLRN assembly. The project's interface copies carry
// [TypeIdentifier], as embedded interop types do; a compiler hides such types from every other
// assembly. Here this assembly is their one home (on Linux a type can exist only once), so this
// source attribute takes the place of the framework's and, being conditional on a symbol that is
// never defined, is not written to the assembly.
using System.Diagnostics;

namespace System.Runtime.InteropServices
{
    [Conditional("PCDLRN_EMBEDDED_INTEROP_TYPES")]
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Enum | AttributeTargets.Struct | AttributeTargets.Delegate, Inherited = false)]
    internal sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute() { }
        public TypeIdentifierAttribute(string scope, string identifier) { }
    }
}
