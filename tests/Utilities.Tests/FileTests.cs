/*
 * Exercises the file-system helpers: Logger output, a file's MD5 digest, directory copying with
 * and without overwrite, file listing, path checks and cleaning, tree deletion, temporary
 * directories and lock detection. The tests that touch disk work inside the per-test folder from
 * TempFolderTest. The one exception is the TemporaryDirectory test, which works under
 * TemporaryDirectory.BaseTempDirectory and disposes what it makes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Utilities;
using Utilities.BRIVOVO;
using Xunit;

namespace Utilities.Tests
{
    public class FileTests : TempFolderTest
    {
        [Fact]
        public void LoggerWritesToTheGivenWriterAndIgnoresADisposedOne()
        {
            StringWriter writer = new StringWriter();
            // Logger keeps its writer in static state shared across tests, so the test sets it
            // back to null at the end. Writing after the writer is disposed must not throw; only
            // the test finishing shows this.
            Logger.SetLogOutput(writer);
            Logger.WriteLine("logged line");
            Assert.Contains("logged line", writer.ToString());

            writer.Dispose();
            Logger.WriteLine("after dispose");
            Logger.SetLogOutput(null);
        }

        [Fact]
        public void Md5HashOfAFile()
        {
            string strFile = Path.Combine(m_strDir, "abc.txt");
            // File.WriteAllText writes no byte order mark here, so the file holds just the three
            // bytes of abc.
            File.WriteAllText(strFile, "abc");

            // The digest is expected as 32 uppercase hex digits with no separators.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Md5Hash.GetMD5HashString(strFile));
        }

        [Fact]
        public void CopyDirectoryCopiesTheTreeAndKeepsFilesWithoutOverwrite()
        {
            string strSource = Path.Combine(m_strDir, "source");
            Directory.CreateDirectory(Path.Combine(strSource, "sub"));
            File.WriteAllText(Path.Combine(strSource, "top.txt"), "top");
            File.WriteAllText(Path.Combine(strSource, "sub", "inner.txt"), "inner");

            string strTarget = Directory.CreateDirectory(Path.Combine(m_strDir, "target")).FullName;
            // The target exists before the copy. The source's contents, including sub, land
            // directly in it rather than in a nested source folder.
            FileIOOperations.CopyDirectory(strSource, strTarget);
            Assert.Equal("top", File.ReadAllText(Path.Combine(strTarget, "top.txt")));
            Assert.Equal("inner", File.ReadAllText(Path.Combine(strTarget, "sub", "inner.txt")));

            File.WriteAllText(Path.Combine(strTarget, "top.txt"), "kept");
            // With the third argument false, a file already in the target keeps its content.
            FileIOOperations.CopyDirectory(strSource, strTarget, false);
            Assert.Equal("kept", File.ReadAllText(Path.Combine(strTarget, "top.txt")));

            string strSlashTarget = Directory.CreateDirectory(Path.Combine(m_strDir, "slash")).FullName;
            FileIOOperations.CopyDirectory(strSource + Path.DirectorySeparatorChar, strSlashTarget);
            Assert.Equal("inner", File.ReadAllText(Path.Combine(strSlashTarget, "sub", "inner.txt")));

            string strNested = Path.Combine(strTarget, "a", "b");
            // Both missing levels, a and b, are made by one call.
            FileIOOperations.ConstructNestedFoldersIfNeeded(strNested);
            Assert.True(Directory.Exists(strNested));
        }

        [Fact]
        public void FindAllFilesInDirectoryRecursiveOrNot()
        {
            string strDir = m_strDir;
            Directory.CreateDirectory(Path.Combine(strDir, "sub"));
            File.WriteAllText(Path.Combine(strDir, "top.txt"), "");
            File.WriteAllText(Path.Combine(strDir, "sub", "inner.txt"), "");

            // The default listing recurses and gives full paths. Passing false lists only the top
            // folder. A missing folder gives an empty list, not an exception.
            List<string> lstAll = FileIOOperations.FindAllFilesInDirectory(strDir);
            Assert.Equal(2, lstAll.Count);
            Assert.Contains(Path.Combine(strDir, "sub", "inner.txt"), lstAll);
            Assert.Equal(new[] { Path.Combine(strDir, "top.txt") }, FileIOOperations.FindAllFilesInDirectory(strDir, false));
            Assert.Empty(FileIOOperations.FindAllFilesInDirectory(Path.Combine(strDir, "missing")));
        }

        [Fact]
        public void PathsAreCheckedAndCleaned()
        {
            // Only a whole .. segment counts, with either slash as separator; ..b is an ordinary
            // name and is allowed.
            Assert.True(FileIOOperations.ContainsInvalidRelativePath("a/../b"));
            Assert.True(FileIOOperations.ContainsInvalidRelativePath("a\\..\\b"));
            Assert.False(FileIOOperations.ContainsInvalidRelativePath("a/..b/c"));

            // The file-name variant treats / as illegal. The path variant keeps / as a separator
            // and replaces only characters illegal in paths, such as the null character.
            Assert.Equal("a_b", FileIOOperations.ReplaceIllegalCharactersInFileName("a/b", "_"));
            Assert.Equal("a_b/c", FileIOOperations.ReplaceIllegalCharactersInPath("a\0b/c", "_"));
        }

        [Fact]
        public void DeleteDirectoryRemovesATreeWithAReadOnlyFile()
        {
            string strDir = Path.Combine(m_strDir, "tree");
            Directory.CreateDirectory(Path.Combine(strDir, "sub"));
            string strFile = Path.Combine(strDir, "sub", "readonly.txt");
            File.WriteAllText(strFile, "x");
            File.SetAttributes(strFile, FileAttributes.ReadOnly);
            string strKept = Directory.CreateDirectory(Path.Combine(m_strDir, "kept")).FullName;
            File.WriteAllText(Path.Combine(strKept, "kept.txt"), "x");
            // The link inside the tree points at a folder outside it.
            Directory.CreateSymbolicLink(Path.Combine(strDir, "link"), strKept);

            // Deletion must remove the read-only file and the link itself without following the
            // link, so kept.txt outside survives.
            FileIOOperations.DeleteDirectory(strDir);
            Assert.False(Directory.Exists(strDir));
            Assert.True(File.Exists(Path.Combine(strKept, "kept.txt")));
            // Deleting the now missing tree a second time must not throw.
            FileIOOperations.DeleteDirectory(strDir);
        }

        [Fact]
        public void TemporaryDirectoriesAreMadeUnderTheBaseAndGoneAfterDispose()
        {
            // Both the parameterless and the named form create their folder at once under
            // BaseTempDirectory, and the named one has app in its path.
            TemporaryDirectory tempDir = new TemporaryDirectory();
            TemporaryDirectory appDir = new TemporaryDirectory("app");
            Assert.StartsWith(TemporaryDirectory.BaseTempDirectory, tempDir.TempDirectoryString);
            Assert.StartsWith(TemporaryDirectory.BaseTempDirectory, appDir.TempDirectoryString);
            Assert.Contains("app", appDir.TempDirectoryString);
            Assert.True(Directory.Exists(tempDir.TempDirectoryString));
            Assert.True(Directory.Exists(appDir.TempDirectoryString));

            // A file is written first, so dispose must remove a folder that is not empty.
            File.WriteAllText(Path.Combine(tempDir.TempDirectoryString, "file.txt"), "x");
            tempDir.Dispose();
            appDir.Dispose();
            Assert.False(Directory.Exists(tempDir.TempDirectoryString));
            Assert.False(Directory.Exists(appDir.TempDirectoryString));
            // Called after both folders are disposed; the test requires only that it not throw.
            TemporaryDirectory.ClearTempDirectories();

            // Only the name's form is checked, plus that two calls differ; the test does not ask
            // for the file to exist.
            string strName = TemporaryDirectory.GetNewTempFilename();
            Assert.StartsWith(TemporaryDirectory.BaseTempDirectory, strName);
            Assert.EndsWith(".tmp", strName);
            Assert.NotEqual(strName, TemporaryDirectory.GetNewTempFilename());
        }

        [Fact]
        public void FileIsLockedWhileAnotherStreamHoldsIt()
        {
            string strFile = Path.Combine(m_strDir, "locked.txt");
            File.WriteAllText(strFile, "x");

            // FileShare.None makes this stream exclusive, so FileIsLocked must be true while it is
            // open and false once the using block closes it.
            using (FileStream fs = File.Open(strFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.True(Win32Tools.FileIsLocked(strFile));
            }
            Assert.False(Win32Tools.FileIsLocked(strFile));
        }
    }
}
