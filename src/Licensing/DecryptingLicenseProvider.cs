using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Licensing
{
    [DesignTimeVisible(false)]
    internal partial class DecryptingLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// This is 1/2^31, so a 31-bit value times it falls in [0, 1). For example, 2^30 gives 0.5.
        /// </summary>
        private const double InverseTwoPow31 = 4.656612873077393e-10;
        /// <summary>
        /// This is 1/2^32, so any uint times it stays below 1. For example, 2^31 gives 0.5.
        /// </summary>
        private const double InverseTwoPow32 = 2.3283064365386963e-10;
        private const uint SeedPartA = 842502087u;
        private const uint SeedPartB = 3579807591u;
        private const uint SeedPartC = 273326509u;
        private const uint Bit30Mask = 1073741824u;
        private const uint Bit31Mask = 2147483648u;
        private const uint Step1 = 1u;
        private const uint Step2 = 2u;
        private const uint Phase1 = 1u;
        private const uint Phase2 = 2u;
        private const uint Phase3 = 3u;
        private const uint Phase4 = 4u;

        internal static object SharedLockA;
        internal static object SharedLockB;
        private static SortedList ValueTable;
        private static SortedList SecondaryTable;
        private static bool IsInitialized;
        private static bool IsValidated;
        internal static byte[] PayloadBytes;
        /// <summary>
        /// The five state words belong to each instance, while the tables, flags and text values
        /// are static and shared by all instances.
        /// </summary>
        private uint StateWordA;
        private uint StateWordB;
        private uint StateWordC;
        private uint StateWordD;
        private uint StateWordE;
        internal static byte[] ReadBuffer;
        internal static byte[] WriteBuffer;
        internal static string TextValueA;
        private static string TextValueB;
        internal static string TextValueC;
        internal static string TextValueD;
        private static string TextValueE;
        private static bool TextValueBLoaded;
        private static string TextValueF;
        private static bool TextValueFLoaded;
        private static string TextValueG;
        private static bool TextValueGLoaded;
        private static string TextValueH;
        private static bool TextValueHLoaded;
        private static string TextValueI;
        private static bool TextValueILoaded;
        private static string TextValueJ;
        private static bool TextValueJLoaded;
        private static string TextValueK;
        private static bool TextValueKLoaded;

        [DllImport("user32.dll")]
        internal static extern bool EnableWindow(nint p0, bool p1);
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint GetModuleFileName([In] nint p0, [Out] System.Text.StringBuilder p1, [In][MarshalAs(UnmanagedType.U4)] int p2);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(nint p0, int p1);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern nint GetCurrentProcess();
        [DllImport("kernel32", SetLastError = true)]
        private static extern uint GetFileSize(uint p0, nint p1);
        [DllImport("kernel32", SetLastError = true)]
        private static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, nint p4);
        [DllImport("kernel32", SetLastError = true)]
        private static extern uint CreateFile(string p0, uint p1, uint p2, nint p3, uint p4, uint p5, nint p6);
        /// <summary>
        /// The parameter types differ from the uint overload, so the argument types pick which one
        /// is called.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern nint CreateFile(string p0, uint p1, int p2, nint p3, int p4, int p5, nint p6);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool WriteFile(uint p0, byte[] p1, uint p2, ref uint p3, nint p4);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(uint p0);
        [DllImport("iphlpapi.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(nint p0, ref long p1);
    }
}
