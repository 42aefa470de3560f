/*
 * Checks the static methods of TorritixPlatform that map a system name to a generation and a
 * system type, using tables of name and expected value. It also checks that the bundle and
 * component counters return the row count of a named table in a DataSet, or zero when no such
 * table exists.
 */
using System;
using System.Collections;
using System.Data;
using Utilities.BRIVOVO;
using Xunit;
using static Utilities.BRIVOVO.TorritixPlatform;

namespace Utilities.Tests
{
    public class PlatformTests
    {
        [Fact]
        public void SystemNamesGiveTheirGenerationAndType()
        {
            // The cases cover an empty name, which gives Custom, a trailing SC, lower-case
            // letters, a letter prefix before digits, bare four-digit numbers, and names of only a
            // digit or a digit with a trailing G.
            var generations = new (string, PlatformGeneration)[]
            {
                ("", PlatformGeneration.Custom), ("2950SC", PlatformGeneration.PowerEdge_SC),
                ("nf500", PlatformGeneration.PowerVault), ("R710", PlatformGeneration.PowerEdge_11G),
                ("M600", PlatformGeneration.PowerEdge_10G), ("2950", PlatformGeneration.PowerEdge_9G),
                ("2450", PlatformGeneration.Legacy), ("9", PlatformGeneration.PowerEdge_9G),
                ("6G", PlatformGeneration.PowerEdge_6G),
            };
            // Each tuple is deconstructed into the name and its expected value.
            foreach (var (strName, expected) in generations)
            {
                Assert.Equal(expected, GetGenerationFromSystemName(strName));
            }

            // Empty again gives Custom. The same M prefix and bare numbers of three or four digits
            // must map to the type listed beside each.
            var types = new (string, TorritixSystemType)[]
            {
                ("", TorritixSystemType.Custom), ("M905mc", TorritixSystemType.Blade),
                ("R710", TorritixSystemType.Rack), ("T310", TorritixSystemType.Tower),
                ("M610", TorritixSystemType.Blade), ("1955", TorritixSystemType.Blade),
                ("2950", TorritixSystemType.Rack), ("2835SC", TorritixSystemType.Rack),
                ("400", TorritixSystemType.Tower),
            };
            foreach (var (strName, expected) in types)
            {
                Assert.Equal(expected, GetSystemTypeFromSystemName(strName));
            }
        }

        [Fact]
        public void BundlesAndComponentsCountTheRowsOfANamedTable()
        {
            DataSet dsData = new DataSet();
            // The table is named through BRIVOVOBundles.BundleTableName, yet the calls below pass
            // the literal Bundles, so the test relies on the two being equal.
            DataTable dtBundles = dsData.Tables.Add(BRIVOVOBundles.BundleTableName);
            dtBundles.Columns.Add("Name");
            dtBundles.Rows.Add("one");
            dtBundles.Rows.Add("two");

            Assert.Equal(2, BRIVOVOBundles.CalculateNumBundles("Bundles", dsData));
            Assert.Equal(0, BRIVOVOBundles.CalculateNumBundles("Missing", dsData));
            // CalculateNumComponents counts rows of the same named table, so it also gives 2 here
            // and 0 for a missing name.
            Assert.Equal(2, BRIVOVOComponents.CalculateNumComponents("Bundles", dsData));
            Assert.Equal(0, BRIVOVOComponents.CalculateNumComponents("Missing", dsData));
            // The file types must come back as an ArrayList in exactly this order, since
            // Assert.Equal compares element by element.
            Assert.Equal(new ArrayList { "LLXP", "LWXP" }, BRIVOVOComponents.GetEnterpriseFileTypes());
        }
    }
}
