/*
 * Supplies fixed bundle names and the table name for bundles, and counts the rows of a named
 * DataSet table as the number of bundles.
 */
using System;
using System.Data;

namespace Utilities.BRIVOVO
{
    /// <summary>
    /// Contains commonly used bundle information and operations
    /// </summary>    
    public static class BRIVOVOBundles
    {
        public static String WindowsBundle  { get { return "Windows"; } }
        public static String LinuxBundle    { get { return "Linux"; } }
        public static String BundleTableName { get { return "Bundles"; } }

        public static int CalculateNumBundles(String strTableName, DataSet dsData)
        {
            // A DataSet without that table gives 0 rather than failing on the lookup.
            if (!dsData.Tables.Contains(strTableName))
            {
                return 0;
            }

            DataTable dtCatalog = dsData.Tables[strTableName];
            return dtCatalog.Rows.Count;
        }
    }
}
