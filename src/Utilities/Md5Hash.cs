using System;
using System.Security.Cryptography;
using System.IO;

namespace Utilities
{
    /// <summary>
    /// This utility will Create an Md5Hash file
    /// </summary>
    public static class Md5Hash
    {
        /// <summary>
        /// Calculates the MD5 Hash string for the file provided. 
        /// </summary>
        public static String GetMD5HashString(String file)
        {
            Stream fs;

            // Hashes the raw bytes of the file; the reader is used only to open and close it. The
            // result is 32 uppercase hex characters. A missing file throws.
            using (StreamReader sr = new StreamReader(file))
            {
                fs = sr.BaseStream;
                // The hash is only used as a file checksum, so it doesn't need to be secure.
                MD5 md5Read = new MD5CryptoServiceProvider();
                // Take the hash string, and return the computed string next to it
                // We remove all dashes from the hex string.
                return BitConverter.ToString(md5Read.ComputeHash(fs)).Replace("-", "");
            }
        }
    }
}
