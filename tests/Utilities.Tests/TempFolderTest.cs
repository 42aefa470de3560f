using System;
using System.IO;

namespace Utilities.Tests
{
    /// <summary>
    /// Gives each test a folder of its own, deleted after it.
    /// </summary>
    public abstract class TempFolderTest : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own new folder.
        /// </summary>
        protected readonly string m_strDir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            if (Directory.Exists(m_strDir))
            {
                // Recursive, since tests leave files and subfolders behind.
                Directory.Delete(m_strDir, true);
            }
        }
    }
}
