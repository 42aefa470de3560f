using System;
using System.Xml.XPath;

namespace Utilities.BRIVOVO
{
    /// <summary>
    /// Shared stores information about the current platform such as the system id.
    /// </summary>
    public static class TorritixPlatform
    {
        /// <summary>
        /// Enumeration used to identify Torritix Platform ISG's.
        /// </summary>
        public enum PlatformGeneration
        {
            Custom = 0,
            Legacy = 1,
            PowerVault = 2,
            PowerEdge_SC = 3,
            PowerEdge_6G = 4,
            PowerEdge_7G = 5,
            PowerEdge_8G = 6,
            PowerEdge_9G = 7,
            PowerEdge_10G = 8,
            PowerEdge_11G = 9
        };

        /// <summary>
        /// Enumeration used to identify Torritix Systems.
        /// </summary>
        public enum TorritixSystemType
        {
            Custom = 0,
            Tower = 1,
            Rack = 2,
            Blade = 3
        };

        // Function for looking up the platform type from the SystemId
        public static PlatformGeneration GetGenerationFromSystemName(String strSystemName)
        {
            // If we don't have a system name, return custom
            if (0 == strSystemName.Length)
            {
                // An empty name is Custom. A null name throws.
                return PlatformGeneration.Custom;
            }

            // Check if the system is an SC system.
            if (strSystemName.Contains("sc") || strSystemName.Contains("SC"))
            {
                // Checked before every other rule, so any name containing "sc" or "SC" is SC,
                // whatever its prefix. Mixed case such as "Sc" does not match.
                return PlatformGeneration.PowerEdge_SC;
            }

            // Check if the system is a NF or earlier powervault
            if (strSystemName.Contains("nf") ||
                strSystemName.Contains("NF") ||
                strSystemName.Contains("nx") ||
                strSystemName.Contains("NX") ||
                strSystemName.Contains("dl") ||
                strSystemName.Contains("DL") ||
                strSystemName.Contains("dp") ||
                strSystemName.Contains("DP"))
            {
                // Only all-lower or all-upper pairs match, e.g. "NF" or "nf", but not "Nf".
                return PlatformGeneration.PowerVault;
            }

            // Systems named with an R, T or M prefix are 10G or later; the third character gives the generation.
            if (strSystemName.StartsWith("r") || 
                strSystemName.StartsWith("R") ||
                strSystemName.StartsWith("t") ||
                strSystemName.StartsWith("T") ||
                strSystemName.StartsWith("m") ||
                strSystemName.StartsWith("M"))
            {
                // The name needs at least three characters, and the third must be a digit.
                // Otherwise IndexOutOfRangeException or FormatException is thrown. Example: "R200"
                // has '0', which gives 10G; "T410" has '1', which gives 11G.
                char chrVersion = strSystemName[2];
                int version = Int32.Parse(chrVersion.ToString());

                // Every digit except 0 maps to 11G.
                switch (version)
                {
                    case 0:
                        return PlatformGeneration.PowerEdge_10G;
                    case 1:
                        return PlatformGeneration.PowerEdge_11G;
                    default:
                        return PlatformGeneration.PowerEdge_11G;
                }
            }

            // At this point, we assume that the systemId is prefixed with "xw"
            // Check the number directly after "xw" to determine the PlatformType
            int generation;

            // Handle the case of short custom system names, where the first character gives the generation.
            if (strSystemName.Length < 4)
            {
                // For names under four characters the first character is parsed, e.g. "8" gives
                // 8G. For longer names the second character is parsed, e.g. "1900" gives '9',
                // which is 9G. A non-digit throws FormatException.
                generation = Int32.Parse(strSystemName[0].ToString());
            }
            else
            {
                char chrGeneration = strSystemName[1];
                generation = Int32.Parse(chrGeneration.ToString());
            }

            // Digits other than 6 to 9 fall to Legacy.
            switch (generation)
            {
                case 6:
                    return PlatformGeneration.PowerEdge_6G;
                case 7:
                    return PlatformGeneration.PowerEdge_7G;
                case 8:
                    return PlatformGeneration.PowerEdge_8G;
                case 9: 
                    return PlatformGeneration.PowerEdge_9G;
                default:
                    // This is the lowest possible denotation we can make.
                    return PlatformGeneration.Legacy;
            }
        }

        /// <summary>
        /// Holds an enum that denotes the platform's form factor - a tower, rackmount or blade.
        /// </summary>
        /// <param name="strSystemName">The system ID.</param>
        /// <returns>Returns the system form factor as denoted by a enum.</returns>
        public static TorritixSystemType GetSystemTypeFromSystemName(String strSystemName)
        {
            // An empty name is Custom. A null name throws.
            if (0 == strSystemName.Length)
            {
                return TorritixSystemType.Custom;
            }

            // Check for SC systems, which contain SC after the SystemId name,
            // and remove SC for the rest of the checks.
            if (strSystemName.EndsWith("sc") || strSystemName.EndsWith("SC"))
            {
                // Only a trailing "sc" or "SC" is removed, e.g. "1800sc" becomes "1800".
                strSystemName = strSystemName.Substring(0, strSystemName.Length - 2);
            }

            // Check if the system is a blade.
            if (strSystemName.EndsWith("mc") || strSystemName.EndsWith("MC"))
            {
                // Tested before the letter checks, so a name ending in "mc" is a blade even if it
                // also contains r or t.
                return TorritixSystemType.Blade;
            }

            // After removing the SC, check for rack systems.
            if (strSystemName.Contains("r") || strSystemName.Contains("R"))
            {
                // The letters are tested in the order r, t, m, and a match anywhere in the name
                // wins. A name with both t and r is Rack.
                return TorritixSystemType.Rack;
            }

            // Tower systems.
            if (strSystemName.Contains("t") || strSystemName.Contains("T"))
            {
                return TorritixSystemType.Tower;
            }

            // System names containing M are blades.
            if (strSystemName.Contains("m") || strSystemName.Contains("M"))
            {
                return TorritixSystemType.Blade;
            }

            // All condensed form factor system names for 25/35 series, are all rack
            if (strSystemName.EndsWith("25") || strSystemName.EndsWith("35"))
            {
                // Reached only when the name has no r, t or m. Example: "2650" is Rack, "1855" is
                // Blade, and "1900" falls through to Tower.
                return TorritixSystemType.Rack;
            }
            else if (strSystemName.EndsWith("55"))
            {
                return TorritixSystemType.Blade;
            }
            
            // All condensed form factor system names for 50/60/70 series, are all rack
            if (strSystemName.EndsWith("50") || strSystemName.EndsWith("70") || strSystemName.EndsWith("60"))
            {
                return TorritixSystemType.Rack;
            }

            // By default return tower (for custom system names and tower systems).
            return TorritixSystemType.Tower;
        }
    }
}
