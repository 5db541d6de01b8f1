/*
 * Declares P/Invoke bindings to the native library McAutoCalvara, and every binding uses the cdecl
 * calling convention. The IntPtr returned by CreateRecognizer is the type taken as the first
 * argument by most of the setters and by ProcessX. None of these methods has managed logic of its
 * own. The runtime locates and loads the library the first time any binding is called, so a
 * missing library only shows up at that call.
 */
using System;
using System.Runtime.InteropServices;

namespace AutoVprPlugin.Countries
{
    internal static class RecognizerInterop
    {
        /// <summary>
        /// Both strings are marshaled as LPStr, which means null-terminated ANSI byte strings in
        /// the system code page, so characters outside that code page may not survive the
        /// conversion.
        /// </summary>
        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool McLoadModule([MarshalAs(UnmanagedType.LPStr)] string p0,[MarshalAs(UnmanagedType.LPStr)] string p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool McUnLoadModule([MarshalAs(UnmanagedType.LPStr)] string p0);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CreateRecognizer(uint p0,uint p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetCountryTemplateEx(IntPtr p0,IntPtr p1);

        /// <summary>
        /// EntryPoint lets the managed name differ from the export. The runtime looks up
        /// DestroyRecognizer in the library, and without EntryPoint it would search for an export
        /// named Finalize.
        /// </summary>
        [DllImport("McAutoCalvara", EntryPoint = "DestroyRecognizer", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Finalize(IntPtr handle);

        /// <summary>
        /// UnmanagedType.Bool marshals p1 as a 4-byte integer. That is also the default for the
        /// unannotated bool parameters and bool return values in this class.
        /// </summary>
        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetDebugLogging(IntPtr p0,[MarshalAs(UnmanagedType.Bool)] bool p1);

        /// <summary>
        /// p2 is passed as a raw address, so whatever it points to must stay valid and unmoved, for
        /// example pinned or unmanaged memory, for the whole call.
        /// </summary>
        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetAnalisedZones(IntPtr p0,int p1,IntPtr p2);
        
        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetScaleFactor(IntPtr p0,double p1,double p2);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetPlateSizeMax(IntPtr p0,int p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetPlateSizeMin(IntPtr p0,int p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetPlateExtraAngleAnalise(IntPtr p0,bool p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetPlateProbabilityMin(IntPtr p0,uint p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetPlateStarMax(IntPtr p0,uint p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetDynamicOutputFrameCount(IntPtr p0,uint p1);

        /// <summary>
        /// C# long is always 64-bit signed, so the native parameter must be a 64-bit integer on
        /// both 32-bit and 64-bit processes.
        /// </summary>
        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetDynamicOutputTimeOut(IntPtr p0,long p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetDynamicDurationWithoutAccess(IntPtr p0,long p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetDynamicComparableTimeMax(IntPtr p0,long p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetDynamicComparableSymbolsMin(IntPtr p0,uint p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetImageThreshold(IntPtr p0,int p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetPlateCandDetector(IntPtr p0,bool p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetPlateAnalyseMethod(IntPtr p0,int p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetPreciseAnalysis(IntPtr p0,bool p1);

        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetExtraRangesAnalysis(IntPtr p0,bool p1);

        /// <summary>
        /// Because p7 and p8 are ref, the native code receives their addresses, and any values it
        /// writes there are visible to the caller afterwards. The result is an int, not a bool.
        /// </summary>
        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ProcessX(IntPtr p0,IntPtr p1,int p2,int p3,uint p4,long p5,uint p6,ref IntPtr p7,ref int p8);

        /// <summary>
        /// p0 is passed by reference, so the native side can change the caller's IntPtr variable
        /// itself and not only read it.
        /// </summary>
        [DllImport("McAutoCalvara", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool FreePlateX(ref IntPtr p0,int p1);

        public static string EmptyText() => string.Empty;
        public static void IgnoreText(string a) { }
    }
}
