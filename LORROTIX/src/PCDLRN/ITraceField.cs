/*
 * Declares a late-bound COM view of a trace field. Every property has a paired getter and setter
 * that share one DispId, so each assignment is sent straight to the COM object. Four methods
 * manage a list of value options: clear it, add one string, read it back as a VARIANT, and set an
 * index.
 */
namespace PCDLRN {
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    #pragma warning disable CS0108 // disable naming conflict warning

    /// ITraceField
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("D0BC0E79-AA4C-11D2-9158-00C04F796327")]
    [ComImport()]
    public interface ITraceField {
        /// <summary>
        /// The getter and setter go through the same DispId. Dispatch tells them apart by the get
        /// or put flag, not by number, so both must keep the identical value.
        /// </summary>
        [DispId(1)]
        string Name {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(2)]
        string Value {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(3)]
        string DisplayMessage {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// This is typed as TraceDataSourceEnum, so a value cast into that enum from any int still
        /// compiles and is sent as its underlying number.
        /// </summary>
        [DispId(4)]
        TraceDataSourceEnum DataSource {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(5)]
        bool DisplayDuringExecution {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(6)]
        bool ValueIsMandatory {
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// A plain int with no range check on the managed side: any value, including zero or a
        /// negative one, is handed to the COM object, which alone decides how to apply it.
        /// </summary>
        [DispId(7)]
        int ValueMaxLength {
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(8)]
        bool UpperCaseOnly {
            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(9)]
        TraceValueTypeEnum ValueType {
            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// DispId 14 follows the method numbers 10 to 13 below. Keeping numbers unique matters more
        /// than order, because a duplicate DispId would send two members to one dispatch entry.
        /// </summary>
        [DispId(14)]
        bool DisplayOnReport {
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ClearValueOptions();

        /// <summary>
        /// The option string is marshalled as a BSTR, so a null string reaches the COM side as a
        /// null BSTR.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void AddValueOption([MarshalAs(UnmanagedType.BStr)] string valueOption);

        /// <summary>
        /// The VARIANT comes back as object, and its runtime type depends on what the COM side
        /// stores. Callers must test that type before casting it, for example to an array.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValueOptions();

        /// <summary>
        /// The int goes over unchecked. The range it accepts, and what happens when the option list
        /// is empty, are left to the COM object.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetValueOptionIndex(int index);
    }
}
