/*
 * Declares the P/Invoke entry points into the native interop DLL that this utility calls for
 * Mastercam data: version checks, reading machine and control file data into XML files, rewriting
 * file names and post names inside those files, and converting paths to and from tokens. Every
 * import uses Cdecl and CharSet.Auto, so strings marshal as UTF-16 on Windows and the native
 * exports must match that convention. The DLL is loaded on the first call to any import. When it
 * is missing, that call raises DllNotFoundException, which ReportFatalChookDllProblem also throws
 * after showing the user a message.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
namespace MD_CD_PST_Rename
{
    public class CHookInterop
    {
        /// <summary>
        /// Shared by every DllImport below and shown, upper-cased, in the fatal error message, so
        /// renaming the native DLL only requires changing this one constant.
        /// </summary>
        public const string WorkerDll = "MD_CD_PST_Rename_Interop.dll";

        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetMastercamMajorVersion();

        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsEmptyDB();

        /// <summary>
        /// The major and minor arguments are passed by ref, so the native side reads and writes the
        /// caller's variables. The bool return is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetFileVersion([MarshalAs(UnmanagedType.LPTStr), In] string strFilename, ref int major, ref int minor);

        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetFileMajorVersion([MarshalAs(UnmanagedType.LPTStr), In] string strFilename);

        /// <summary>
        /// The major and minor values are passed by reference, so the native side hands the
        /// version numbers back through them.
        /// </summary>
        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool CheckFileIsValidMastercamMCX([MarshalAs(UnmanagedType.LPTStr), In] string filename, out int major, out int minor, StringBuilder err);

        /// <summary>
        /// The caller allocates the path StringBuilder with enough capacity and passes that
        /// capacity as bufSize, so the native side knows how much it may write back.
        /// </summary>
        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetMachineAndControlFileData([MarshalAs(UnmanagedType.LPTStr), In] string machFileName, [MarshalAs(UnmanagedType.LPTStr), In] string xmlFileName, [MarshalAs(UnmanagedType.LPTStr), Out] StringBuilder path, int bufSize);
        
        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetControlFileData([MarshalAs(UnmanagedType.LPTStr), In] string controlFileName, [MarshalAs(UnmanagedType.LPTStr), In] string xmlFileName);
        
        /// <summary>
        /// filePosition is a 64-bit C# long and must match a 64-bit integer on the native side, or
        /// the following arguments will be read from the wrong stack slots.
        /// </summary>
        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool UpdateFilename([MarshalAs(UnmanagedType.LPTStr), In] string targetFileName, [MarshalAs(UnmanagedType.LPTStr), In] string oldFileName, [MarshalAs(UnmanagedType.LPTStr), In] string newFileName, long filePosition, int entrySize, bool fixFileExt);

        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetCHookDir([MarshalAs(UnmanagedType.LPTStr), Out] StringBuilder dir, int bufLength);

        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool UpdatePostFilenameInControl([MarshalAs(UnmanagedType.LPTStr), In] string strMachineDefinitionFileName, [MarshalAs(UnmanagedType.LPTStr), In] string strControlDefinitionFileName, [MarshalAs(UnmanagedType.LPTStr), In] string strOldPostProcessorFileName, [MarshalAs(UnmanagedType.LPTStr), In] string strNewPostProcessorFileName);
        
        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void EnableLog(bool enablelogging);

        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int COM_ErrorMsg(int result,[MarshalAs(UnmanagedType.LPTStr), Out] StringBuilder dir );

        /// <summary>
        /// The path buffer is both input and output: the native side rewrites it in place, so its
        /// capacity must cover the converted text and match bufSize.
        /// </summary>
        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool PathToToken([MarshalAs(UnmanagedType.LPTStr), In, Out] StringBuilder path, int bufSize);
        
        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool TokenToPath([MarshalAs(UnmanagedType.LPTStr), In, Out] StringBuilder path, int bufSize);
        
        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetCurrentMCDir([MarshalAs(UnmanagedType.LPTStr), Out] StringBuilder dir);
        
        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetDialogHelp([MarshalAs(UnmanagedType.LPTStr), In] string helpFileName, int hlpID);

        /// <summary>
        /// All three StringBuilders are marshalled In and Out, so the native side can change any of
        /// them in place.
        /// </summary>
        [DllImport(WorkerDll, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool RenameControlTagForMDCDPSTRename([MarshalAs(UnmanagedType.LPTStr), In, Out] StringBuilder path, [MarshalAs(UnmanagedType.LPTStr), In, Out] StringBuilder oldTag, [MarshalAs(UnmanagedType.LPTStr), In, Out] StringBuilder newTag);

        /// <summary>Protect against Mastercam Update -missing/bad versioned interop DLL</summary>
        public static void ReportFatalChookDllProblem(string errString, Exception e)
        {
            // Delegates to the one-argument overload, so this call also ends by throwing
            // DllNotFoundException.
            ReportFatalChookDllProblem(errString);
        }
        /// <summary>Protect against Mastercam Update -missing/bad versioned interop DLL</summary>
        public static void ReportFatalChookDllProblem(string errString)
        {
            // The title comes from the resource file, so the message follows the user's localized
            // strings.
            string title = Properties.Resources.IdsErrErrorFatal;
            MessageBox.Show(errString + "\n" + WorkerDll.ToUpper(), title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            // Throwing here after the message lets callers handle a bad DLL the same way they
            // would handle a failed P/Invoke load.
            throw new DllNotFoundException();
        }

    }
}
