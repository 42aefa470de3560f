using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace Utilities.BRIVOVO
{
    public static class Win32Tools
    {
        /// <summary>
        /// Returns the length copied, the buffer size needed if shortPath is too small, or 0 on
        /// failure.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int GetShortPathName(
            [MarshalAs(UnmanagedType.LPTStr)]string path,
            [MarshalAs(UnmanagedType.LPTStr)]StringBuilder shortPath,
            int shortPathLength);

        /// <summary>
        /// Determines if a file is locked
        /// </summary>
        public static bool FileIsLocked(string strFullFileName)
        {
            // FileShare.None fails while any other handle is open, even a read-only one.
            // OpenOrCreate creates a missing file, so a missing path reports false and leaves an
            // empty file behind. Any IOException counts as locked; other exceptions propagate.
            bool bFileIsLocked = false;

            // Attempt to open the file
            try
            {
                // this can throw an IO Exception so we wrap it in a try/catch
                FileStream fsTest = System.IO.File.Open(strFullFileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None);

                // Closed at once so the check itself holds no lock.
                fsTest.Close();
            }
            catch (IOException e)
            {
                Logger.WriteLine("File Is Locked: \n" + e.ToString());
                bFileIsLocked = true;
            }

            return bFileIsLocked;
        }
    }
}
