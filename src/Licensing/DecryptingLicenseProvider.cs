/*
 * Holds the state and native entry points of a LicenseProvider subclass that is hidden from
 * designers. Static fields are shared by every instance, and two lock objects are made for
 * guarding them, while five uint words are the only per-instance state. Several strings are paired
 * with a bool flag so that each can be loaded once and then served from the cached field. The
 * imports cover raw-handle file reads and writes, the module path, ending the current process,
 * disabling a window and listing network adapters.
 */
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
        /// Equals 1/2^31 (4.656612873077393e-10 × 2147483648 = 1), so a value in 0..2^31-1 times
        /// this lands in [0, 1).
        /// </summary>
        private const double InverseTwoPow31 = 4.656612873077393e-10;
        /// <summary>
        /// Equals 1/2^32, which scales a full uint range into [0, 1) in the same way.
        /// </summary>
        private const double InverseTwoPow32 = 2.3283064365386963e-10;
        private const uint SeedPartA = 842502087u;
        private const uint SeedPartB = 3579807591u;
        private const uint SeedPartC = 273326509u;
        /// <summary>
        /// These masks are 2^30 and 2^31, the two top bits of a uint; bit 31 is the sign bit when
        /// the word is read as an int.
        /// </summary>
        private const uint Bit30Mask = 1073741824u;
        private const uint Bit31Mask = 2147483648u;
        private const uint Step1 = 1u;
        private const uint Step2 = 2u;
        private const uint Phase1 = 1u;
        private const uint Phase2 = 2u;
        private const uint Phase3 = 3u;
        private const uint Phase4 = 4u;

        /// <summary>
        /// These are assigned in the static constructor before any member can run, so a lock
        /// statement on either never gets null and so never throws.
        /// </summary>
        internal static object SharedLockA;
        internal static object SharedLockB;
        /// <summary>
        /// SortedList keeps its entries ordered by key, and Add throws on a duplicate key.
        /// </summary>
        private static SortedList ValueTable;
        private static SortedList SecondaryTable;
        private static bool IsInitialized;
        private static bool IsValidated;
        internal static byte[] PayloadBytes;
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
        /// <summary>
        /// Each flag from here on lets a value that was loaded as null or empty be told apart from
        /// one that was never loaded.
        /// </summary>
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

        /// <summary>
        /// Runs once, before any member of the provider is used. ReadBuffer and WriteBuffer are the
        /// fixed key and IV of the cipher that names the trial storage and encrypts the trial
        /// record; they are no licence key, so they grant nothing.
        /// </summary>
        static DecryptingLicenseProvider()
        {
            SharedLockA = new object();
            SharedLockB = new object();
            TextValueA = "";
            ReadBuffer = new byte[] { 0x3B, 0x91, 0x5E, 0xC7, 0x08, 0xA4, 0x6D, 0xF2, 0x17, 0x83, 0xB9, 0x4C, 0xE0, 0x25, 0x7A, 0xD6, 0x52, 0x0F, 0x9C, 0x68, 0xAB, 0x34, 0xE1, 0x7D, 0xC2, 0x19, 0x86, 0x5B, 0xF4, 0x40, 0xBD, 0x2E };
            WriteBuffer = new byte[] { 0xA7, 0x1C, 0x64, 0xD9, 0x32, 0x8E, 0xF5, 0x0B, 0x79, 0xC3, 0x26, 0x5A, 0x9F, 0xE4, 0x13, 0x6B };
        }

        /// <summary>
        /// Passing false to EnableWindow disables mouse and keyboard input to the given window.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool EnableWindow(nint p0, bool p1);
        /// <summary>
        /// The int is the buffer capacity in characters; a module handle of zero asks for the
        /// current process's executable path.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint GetModuleFileName([In] nint p0, [Out] System.Text.StringBuilder p1, [In][MarshalAs(UnmanagedType.U4)] int p2);
        /// <summary>
        /// TerminateProcess ends the target at once with the given exit code, without running
        /// managed finally blocks or finalizers.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(nint p0, int p1);
        /// <summary>
        /// Returns a pseudo-handle to this process that need not be closed.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern nint GetCurrentProcess();
        /// <summary>
        /// Returns only the low 32 bits of the size; the high part goes through the pointer
        /// argument, which may be zero.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern uint GetFileSize(uint p0, nint p1);
        [DllImport("kernel32", SetLastError = true)]
        private static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, nint p4);
        /// <summary>
        /// This overload returns the handle as a uint to match the uint handles taken by ReadFile,
        /// WriteFile and CloseHandle; the next one returns nint.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern uint CreateFile(string p0, uint p1, uint p2, nint p3, uint p4, uint p5, nint p6);
        [DllImport("kernel32.dll")]
        private static extern nint CreateFile(string p0, uint p1, int p2, nint p3, int p4, int p5, nint p6);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool WriteFile(uint p0, byte[] p1, uint p2, ref uint p3, nint p4);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(uint p0);
        /// <summary>
        /// The long is the buffer size in bytes; when it is too small, the call returns
        /// ERROR_BUFFER_OVERFLOW (111) and writes the size it needs into it.
        /// </summary>
        [DllImport("iphlpapi.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(nint p0, ref long p1);

        /// <summary>
        /// The head of the adapter record that GetAdaptersInfo writes, up to its address bytes. The
        /// fields after them are not read, so a buffer of this size makes the first call ask for
        /// more and the caller retries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct FirmwareTableBuffer
        {
            /// <summary>
            /// Points to the next adapter record and is zero at the last one.
            /// </summary>
            internal nint Next;
            internal int ComboIndex;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
            internal byte[] AdapterName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 132)]
            internal byte[] Description;
            /// <summary>
            /// Tells how many of Data's 8 bytes hold the address; an Ethernet MAC uses 6.
            /// </summary>
            internal uint Length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            internal byte[] Data;
        }

        /// <summary>
        /// Timer is kept in a static field so the running timer stays referenced. Its first tick
        /// ends the process.
        /// </summary>
        internal class ExitTimer
        {
            internal static System.Threading.Timer Timer;

            /// <summary>
            /// Matches the TimerCallback signature so it can be passed to the Timer constructor;
            /// its state argument is ignored.
            /// </summary>
            internal void OnElapsed(object e)
            {
                // Exits from the timer's thread-pool thread with code 1, a non-zero failure
                // status.
                Environment.Exit(1);
            }
        }
    }
}
