/*
 * Checks the cabinet helpers in CabUtilities on a round trip and on bad input. Files written into
 * one TemporaryDirectory are packed into a cab, unpacked into a second one and read back. Each bad
 * input is expected to raise a particular exception type. m_strDir is the per-test folder from
 * TempFolderTest, deleted when the test ends.
 */
using System;
using System.IO;
using Utilities.BRIVOVO;
using Xunit;

namespace Utilities.Tests
{
    public class CabTests : TempFolderTest
    {
        [Fact]
        public void CreateCabThenExtractCabGivesTheFilesBack()
        {
            // The cab sits in the per-test folder, outside source and target, and goes away with
            // that folder.
            string strCab = Path.Combine(m_strDir, "files.cab");
            using (TemporaryDirectory sourceDir = new TemporaryDirectory())
            using (TemporaryDirectory targetDir = new TemporaryDirectory())
            {
                File.WriteAllText(Path.Combine(sourceDir.TempDirectoryString, "one.txt"), "first");
                File.WriteAllText(Path.Combine(sourceDir.TempDirectoryString, "two.txt"), "second");

                CabUtilities.CreateCab(strCab, sourceDir);
                // ExtractCab takes a TemporaryDirectory here and a plain path string below, so
                // both argument forms are in use.
                CabUtilities.ExtractCab(strCab, targetDir);

                // Files are looked up by bare name at the target's top level.
                Assert.Equal("first", File.ReadAllText(Path.Combine(targetDir.TempDirectoryString, "one.txt")));
                Assert.Equal("second", File.ReadAllText(Path.Combine(targetDir.TempDirectoryString, "two.txt")));
            }
        }

        [Fact]
        public void CabFailuresAreReported()
        {
            string strDir = m_strDir;
            string strZip = Path.Combine(strDir, "files.zip");
            File.WriteAllText(strZip, "x");

            // The zip file exists and has content, so the second ArgumentException can come only
            // from its name.
            Assert.Throws<ArgumentException>(() => CabUtilities.ExtractCab(Path.Combine(strDir, "missing.cab"), strDir));
            Assert.Throws<ArgumentException>(() => CabUtilities.ExtractCab(strZip, strDir));

            string strCorrupt = Path.Combine(strDir, "corrupt.cab");
            File.WriteAllText(strCorrupt, "not a cab");
            // A file named .cab that holds no cabinet is expected to fail with IOException rather
            // than ArgumentException.
            Assert.Throws<IOException>(() => CabUtilities.ExtractCab(strCorrupt, strDir));
            using (TemporaryDirectory sourceDir = new TemporaryDirectory())
            {
                // The cab's parent folder does not exist, and creating the cab there must throw
                // IOException.
                Assert.Throws<IOException>(() => CabUtilities.CreateCab(Path.Combine(strDir, "missing", "new.cab"), sourceDir));
            }
        }
    }
}
