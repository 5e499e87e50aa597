/*
 * Declares a few user32 functions through P/Invoke: freezing window redraw, finding a top-level
 * window by class or title, and ending a modal dialog. It also holds the Win32 image-type and
 * image-load constants, stored as long values.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;

namespace DradeDor.Quail
{
    #region Native Methods

    internal static class NativeMethods
    {
        #region DLL imports
        // * In C++, Signed Integral types are "long"=32bits, "int"=32bits, "LRESULT"=*32or64bits* and "LPARAM"=*32or64bits*,
        // * In C++, an HANDLE is *32or64bits* too



        [DllImport("user32.dll")]
        internal static extern void LockWindowUpdate(IntPtr hWnd);

        /// <summary>
        /// The image type values are mutually exclusive. The LR_ values below are bit flags
        /// combined with OR; for example, LR_LOADFROMFILE | LR_DEFAULTSIZE gives 0x50.
        /// </summary>
        internal const long IMAGE_BITMAP = 0;
        internal const long IMAGE_ICON = 1;			// For the image type argument
        internal const long IMAGE_CURSOR = 2;
        internal const long IMAGE_ENHMETAFILE = 3;
        internal const long LR_DEFAULTCOLOR = 0x00000000;
        internal const long LR_MONOCHROME = 0x00000001;
        internal const long LR_COLOR = 0x00000002;
        internal const long LR_COPYRETURNORG = 0x00000004;
        internal const long LR_COPYDELETEORG = 0x00000008;
        internal const long LR_LOADFROMFILE = 0x00000010;
        internal const long LR_LOADTRANSPARENT = 0x00000020;
        internal const long LR_DEFAULTSIZE = 0x00000040;
        internal const long LR_VGACOLOR = 0x00000080;
        internal const long LR_LOADMAP3DCOLORS = 0x00001000;
        internal const long LR_CREATEDIBSECTION = 0x00002000;
        internal const long LR_COPYFROMRESOURCE = 0x00004000;	// win2k and above
        internal const long LR_SHARED = 0x00008000;

        /// <summary>
        /// Either argument may be null to match any class or any title. The result is IntPtr.Zero
        /// when no window matches.
        /// </summary>
        [DllImport("user32")]
        internal static extern IntPtr FindWindow(
            string lpClassName,
            string lpWindowName);

        /// <summary>
        /// nResult becomes the value returned by the call that created the dialog hDlg.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern int EndDialog(
            IntPtr hDlg,
            IntPtr nResult);

        #endregion
    }    // End class "NativeMethods"
    #endregion
}
