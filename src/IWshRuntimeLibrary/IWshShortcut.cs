/*
 * COM interop declaration of the Windows Script Host shortcut object. It reads and sets a
 * shortcut's target, arguments, description and working directory, then writes the shortcut with
 * Save. ComImport and Guid bind the interface to the existing COM one, and TypeIdentifier marks it
 * as an embedded interop type matched by identity rather than by assembly.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    [ComImport]
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [TypeIdentifier]
    [DefaultMember("FullName")]
    public interface IWshShortcut
    {
        /// <summary>
        /// FullName has dispatch id 0 and is the DefaultMember, so it is the value used when the
        /// object is read without naming a member.
        /// </summary>
        [DispId(0)]
        string FullName
        {
            [DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [DispId(0x3e8)]
        string Arguments
        {
            [DispId(0x3e8)]
        [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // Strings cross the COM boundary as BSTR in both directions.
            [DispId(0x3e8)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        [DispId(0x3e9)]
        string Description
        {
            [DispId(0x3e9)]
        [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(0x3e9)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        [DispId(0x3ed)]
        string TargetPath
        {
            [DispId(0x3ed)]
        [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(0x3ed)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        [DispId(0x3ef)]
        string WorkingDirectory
        {
            [DispId(0x3ef)]
        [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(0x3ef)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        /// <summary>
        /// The property setters only change the object in memory; Save writes the shortcut.
        /// </summary>
        [DispId(0x7d1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save();
    }
}
