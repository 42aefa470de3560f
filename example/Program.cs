/*
 * Checks the one catalog file named on the command line, printing "valid" or the validator's
 * messages, then its MD5. It then copies the catalog alone into a temporary directory and hands
 * that directory to CreateCab; packing runs whether or not validation passed.
 */
using System;
using System.IO;
using Utilities;
using Utilities.BRIVOVO;

namespace Example
{
    /// <summary>
    /// Validates a catalog, prints its MD5 and packs it into a cab beside it.
    /// Usage: dotnet run --project example -- catalog.xml
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exactly one argument naming an existing file is required; anything else returns exit
            // code 1.
            if (args.Length != 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: Example <catalog.xml>");
                return 1;
            }

            string strCatalog = Path.GetFullPath(args[0]);

            SchemaValidator validator = new SchemaValidator();
            if (validator.ValidateCatalog(strCatalog))
            {
                Console.WriteLine("valid");
            }
            else
            {
                foreach (string strMessage in validator.Messages)
                {
                    Console.WriteLine(strMessage);
                }
            }

            Console.WriteLine("MD5: " + Md5Hash.GetMD5HashString(strCatalog));

            // For example, "data/catalog.xml" gives "<full path>/data/catalog.xml.cab", beside the
            // catalog.
            string strCab = strCatalog + ".cab";
            using (TemporaryDirectory tempDir = new TemporaryDirectory())
            {
                // The copy must happen inside the using block so it is in the directory while
                // CreateCab runs.
                File.Copy(strCatalog, Path.Combine(tempDir.TempDirectoryString, Path.GetFileName(strCatalog)));
                CabUtilities.CreateCab(strCab, tempDir);
            }
            Console.WriteLine("packed: " + strCab);

            return 0;
        }
    }
}
