/*
 * Declares COM import interfaces so managed code can call Office shared objects through the
 * runtime's COM interop. The Guid attribute ties each interface to its COM counterpart, the DispId
 * values identify each member, and the MarshalAs attributes fix how values cross the boundary, so
 * none of them can be changed.
 */
namespace Microsoft.Office.Core {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [Guid("000C0310-0000-0000-C000-000000000046"), TypeLibType(0x10d0), ComVisible(true)]
    [ComImport]
    public interface Adjustments : _IMsoDispObj {
        /// <summary>
        /// Application and Parent come back as IDispatch wrapped in object, so callers must cast
        /// them or use late binding to reach their members.
        /// </summary>
        [DispId(0x60020000)]
        object Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x60020001)]
        int Creator { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] get; }
        [DispId(1)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(2)]
        int Count {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            get;
        }
        /// <summary>
        /// DispId 0 makes this indexer the default member, and it can be both read and written,
        /// with Index passed inward only.
        /// </summary>
        [DispId(0)]
        float this[[In] int Index] {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [param: In]
            set;
        }
    }
    
    [Guid("000C0360-0000-0000-C000-000000000046"), TypeLibType(0x10c0), ComVisible(true)]
    [ComImport]
    public interface AnswerWizard : _IMsoDispObj {
        [DispId(0x60020000)]
        object Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x60020001)]
        int Creator { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] get; }
        /// <summary>
        /// Parent here uses DispId 0x60030000, not 1 as in Adjustments, because each interface's
        /// ids are matched separately.
        /// </summary>
        [DispId(0x60030000)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030000)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x60030001)]
        AnswerWizardFiles Files { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030001)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030002)]
        void ClearFileList();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030003)]
        void ResetFileList();
    }

    [Guid("000C0361-0000-0000-C000-000000000046"), TypeLibType(0x10c0), ComVisible(true)]
    [ComImport]
    public interface AnswerWizardFiles : _IMsoDispObj {
        [DispId(0x60020000)]
        object Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x60020001)]
        int Creator { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] get; }
        [DispId(0x60030000)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030000)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// Items and file names cross as BStr, which interop turns into managed strings in both
        /// directions.
        /// </summary>
        [DispId(0)]
        string this[[In] int Index] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60030002)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030002)] get; }

        /// <summary>
        /// Add and Delete take the file name by value; they return nothing, so any failure reaches
        /// the caller as a COM exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030003)]
        void Add([MarshalAs(UnmanagedType.BStr), In] string FileName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030004)]
        void Delete([MarshalAs(UnmanagedType.BStr), In] string FileName);
    }
}
