/*
 * Declares a late-bound COM collection view of Command objects. Count reports how many there are,
 * NewEnum hands back an object typed only as object, and Item and _Item both fetch a Command by a
 * VARIANT key. _Item sits at DispId 0, the COM default value member, and DefaultMember names it as
 * the default for reflection-based lookup.
 */
namespace PCDLRN {
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Reflection;

    #pragma warning disable CS0108 // disable naming conflict warning

    /// IToolkitInternalCommands
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("5C4DEB86-82ED-460B-9861-990503BF692D")]
    [ComImport()]
    [DefaultMember("_Item")]
    public interface IToolkitInternalCommands {
        [DispId(1)]
        Application Application {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(2)]
        Command Parent {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(3)]
        int Count {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// NewEnum is typed object, with both a getter and a setter at DispId 4. The interface
        /// itself is not IEnumerable, so foreach over it does not compile and the returned object
        /// must be cast by the caller.
        /// </summary>
        [DispId(4)]
        object NewEnum {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The key is marshalled as a VARIANT, so both strings and numbers compile here. Which
        /// kinds the COM side accepts is decided there, and _Item below takes the same argument.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Command Item([MarshalAs(UnmanagedType.Struct)] object NameorNum);

        [DispId(0)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Command _Item([MarshalAs(UnmanagedType.Struct)] object NameorNum);
    }
}
