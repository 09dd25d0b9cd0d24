/*
 * Declares data structures for native interop and monitor data: a process entry whose 520-byte
 * name block is read through MarshalUtil, and StDisplay, which CGetInfoResolution fills once per
 * monitor.
 */
using System;
using System.Runtime.InteropServices;


namespace WindowPositionRestore
{
    /// <summary>
    /// InteropServicesのstruct利用をシステムコールの構造体に変換する
    /// </summary>
    public struct StProcessEntry
    {
        public UInt32 dwSize;
        public UInt32 cntUsage;
        public UInt32 th32ProcessID;
        public IntPtr th32DefaultHeapID;
        public UInt32 th32ModuleID;
        public UInt32 cntThreads;
        public uint th32ParentProcessID;
        public int pcPriClassBase;
        public UInt32 dwFlags;


        /// <summary>
        /// An empty struct sized to 520 bytes reserves the name storage inline. GetExeFile decodes
        /// it as ANSI and stops at the first NUL.
        /// </summary>
        private WcharStruct_520 szExeFile;
        public string GetExeFile()
        {
            return MarshalUtil.GetStringFromAnsi(szExeFile, 520);
        }
    }

    /// <summary>
    /// szExeFile の領域 (520 バイト)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 520)]
    public struct WcharStruct_520
    {
    }

    public class StDisplay
    {
        public int realWidth;
        public int realHeight;

        public StRes realRect;
        public StRes workRect;

        /// <summary>
        /// Filled by GetDpiForMonitor; only dpiX is read by the queries in CGetInfoResolution.
        /// </summary>
        public UInt32 dpiX;
        public UInt32 dpiY;

        public StDisplay()
        {
        }
    }
}
