/*
 * Creates a uniquely named directory under a shared base path, optionally inside an
 * application-named subfolder, and removes it through FileIOOperations.DeleteDirectory when the
 * instance is disposed. Each new instance is recorded in a static list shared by all instances,
 * which ClearTempDirectories empties. The static base path is read at construction time, so
 * changing BaseTempDirectory affects only instances created afterwards and names built later by
 * GetNewTempFilename.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Utilities.BRIVOVO
{

    public class TemporaryDirectory : IDisposable
    {
        private static string m_strDefaultPath = Path.GetTempPath();
        private string m_strDirectory;
        private DirectoryInfo m_DirectoryInfo;
        /// <summary>
        /// Holds every instance built since the last ClearTempDirectories call; Dispose does not
        /// remove entries from it.
        /// </summary>
        private static List<TemporaryDirectory> m_lstTemporaryDirectories = new List<TemporaryDirectory>();

        #region Dispose and static directory functions

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Deletion happens only when bDisposing is true, which is the call made by Dispose().
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                FileIOOperations.DeleteDirectory(m_strDirectory);
            }
        }

        private void Register(TemporaryDirectory newDirectory)
        {
            // Equals is not overridden, so Contains compares references and lists the same
            // instance only once.
            if (m_lstTemporaryDirectories.Contains(newDirectory))
                return;
            else
                m_lstTemporaryDirectories.Add(newDirectory);
        }

        /// <summary>
        /// Clears all the temporary directories from the register, but does
        /// not delete the temporary files underneath these temporary directories.
        /// </summary>
        public static void ClearTempDirectories()
        {
            m_lstTemporaryDirectories.Clear();
        }

        #endregion

        #region constructors and methods

        public TemporaryDirectory()
        {
            Initialize(string.Empty);
        }

        public TemporaryDirectory(string strAppName)
        {
            Initialize(strAppName);
        }

        /// <summary>
        /// Creates a temporary directory underneath the BaseTempDirectory
        /// </summary>
        private void Initialize(string strAppName)
        {

            string strDirectory = m_strDefaultPath;

            // Separators are added as backslashes, so with base "tmp" and app name "App" the path
            // becomes "tmp\App\" followed by a new GUID string.
            if (!strDirectory.EndsWith("\\"))
            {
                strDirectory += "\\";
            }

            if (!String.IsNullOrEmpty(strAppName))
            {
                strDirectory += strAppName + "\\";
            }

            m_strDirectory = strDirectory + Guid.NewGuid().ToString();

            // CreateDirectory also creates a missing application subfolder along the way.
            if (!Directory.Exists(m_strDirectory))
            {
                Directory.CreateDirectory(m_strDirectory);
            }

            m_DirectoryInfo = new DirectoryInfo(m_strDirectory);

            Register(this);
        }

        /// <summary>
        ///  Recursive function, overrides the read only attributes of files and deletes the file
        /// </summary>
        private void DeleteReadFiles(string strDirectoryPath)
        {

            String[] arrStrFileNames = Directory.GetFiles(strDirectoryPath);
            String[] arrStrDirectoryNames = Directory.GetDirectories(strDirectoryPath);

            foreach (string strFileName in arrStrFileNames)
            {
                // Resetting attributes to Normal lets read-only files be deleted.
                File.SetAttributes(strFileName, FileAttributes.Normal);
                File.Delete(strFileName);
            }

            foreach (string strDirectoryName in arrStrDirectoryNames)
            {
                DeleteReadFiles(strDirectoryName);
            }

            // The nonrecursive delete succeeds only because files and subdirectories were removed
            // above.
            Directory.Delete(strDirectoryPath, false);
        }

        #endregion

        #region Properties
        public string TempDirectoryString
        {
            get { return m_strDirectory; }
        }

        public static string BaseTempDirectory
        {
            get { return m_strDefaultPath; }
            set
            {
                // A relative value is resolved against the current working directory at the time
                // of the set.
                m_strDefaultPath = Path.GetFullPath(value);
            }
        }
        #endregion

        #region Static functions and methods
        /// <summary>
        /// Builds only the path string and creates no file: a GUID with a .tmp extension directly
        /// under BaseTempDirectory.
        /// </summary>
        public static string GetNewTempFilename()
        {
            StringBuilder strbBuilder = new StringBuilder(BaseTempDirectory);
            strbBuilder.Append(Path.DirectorySeparatorChar);
            strbBuilder.Append(Guid.NewGuid().ToString());
            strbBuilder.Append(".tmp");
            return strbBuilder.ToString();
        }
        #endregion
    }

}
