using System;
using System.Text;
using System.IO;

namespace Utilities.BRIVOVO
{
    /// <summary>
    /// This utility outlines the common cab functions that should be
    /// available to all programs which install software.
    /// </summary>
    public static class CabUtilities
    {

        /// <summary>
        /// Throws ArgumentException if the file is missing or its extension is not ".cab". The
        /// extension check ignores case, so ".CAB" is accepted. A nonzero exit code from the cab
        /// tool throws IOException, with the tool's output and error text appended.
        /// </summary>
        public static void ExtractCab(string strFileURI, string strDestinationFolder)
        {
            if (!File.Exists(strFileURI))
            {
                throw new ArgumentException("File Not Found: " + strFileURI);
            }

            FileInfo fi = new FileInfo(strFileURI);
            String strExt = fi.Extension;

            if (!strExt.ToLower().Equals(".cab"))
            {
                throw new ArgumentException("File (" + strFileURI + ") has incorrect extension, expecting '.cab'");
            }

            ProcessThreads.ProcessRunner runner = new ProcessThreads.ProcessRunner();
            string strOutput = "";
            string strError = "";
            int iExitCode = 0;

            runner.RunProcess(CabCommand, ExtractArguments(strFileURI, strDestinationFolder), 0,
                              out strOutput, out strError, out iExitCode);

            if (iExitCode != 0)
            {
                throw new IOException("Extracting " + strFileURI + " failed (" + iExitCode + "): " + strOutput + strError);
            }
        }

        public static void ExtractCab(string strFileURI, TemporaryDirectory tempDir)
        {
            ExtractCab(strFileURI, tempDir.TempDirectoryString);
        }

        /// <summary>
        /// The target is not checked beforehand. Any nonzero exit code from the cab tool becomes an
        /// IOException carrying its output.
        /// </summary>
        public static void CreateCab(string strTargetURI, TemporaryDirectory tempDir)
        {
            ProcessThreads.ProcessRunner runner = new ProcessThreads.ProcessRunner();
            string strOutput = "";
            string strError = "";
            int iExitCode = 0;

            runner.RunProcess(CabCommand, CreateArguments(strTargetURI, tempDir.TempDirectoryString), 0,
                              out strOutput, out strError, out iExitCode);

            if (iExitCode != 0)
            {
                throw new IOException("Creating " + strTargetURI + " failed (" + iExitCode + "): " + strOutput + strError);
            }
        }

        /// <summary>
        /// Gets the cab utility command.
        /// </summary>
        private static String CabCommand
        {
            get
            {
                return "BRIVOVO\\CabUtilities\\cabarc";
            }
        }

        /// <summary>
        /// Gets the cabtool commands needed to Create the cab.
        /// </summary>
        /// <param name="strTargetURI">The cab file to create.</param>
        /// <param name="strTempDir">The directory whose files are packed into the cab.</param>
        /// <returns>Returns n "[TargetCab]" [SourceDirectory]\*.*</returns>
        private static String CreateArguments(String strTargetURI, String strTempDir)
        {                              
            //Acquire the short file name, we do this externally
            //to support the builder or in cases where the Temp directory has a long
            //name, or when the executable has a long name.
            StringBuilder sb = new StringBuilder(255);

            // The short path form has no spaces, so the source directory can be passed unquoted.
            // Quotes are stripped from the cab path so it cannot end the surrounding quotes early.
            // Example: "C:\out\a.cab" and a temp folder whose short name is C:\DOCUME~1\tmp give:
            // n "C:\out\a.cab" C:\DOCUME~1\tmp\*.*
            Win32Tools.GetShortPathName(strTempDir, sb, sb.Capacity);
            return "n \"" + strTargetURI.Replace("\"", "") + "\" " + sb.ToString() + "\\*.*";                       
        }

        /// <summary>
        /// Gets the cabtool commands needed to extract the cabfile.        
        /// </summary>
        /// <param name="strFileURI">The cabfile to unpack.</param>
        /// <param name="strTempDir">The directory to unpack the files to.</param>
        /// <returns>Returns -o -p x "[SourceCab]" [Destination]\</returns>
        private static String ExtractArguments(String strFileURI, String strTempDir)
        {
            //Acquire the short file name, we do this externally
            //to support the builder or in cases where the Temp directory has a long
            //name, or when the executable has a long name.
            StringBuilder sb = new StringBuilder(255);

            Win32Tools.GetShortPathName(strTempDir, sb, sb.Capacity);
            // As in CreateArguments, quotes are removed from the cab path and the destination uses
            // its short name. The trailing backslash makes the destination read as a folder.
            return "-o -p x \"" + strFileURI.Replace("\"", "") + "\" " + sb.ToString() + "\\";           
        }


    }
}
