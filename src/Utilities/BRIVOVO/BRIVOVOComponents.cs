/*
 * Supplies fixed component codes, lists the two enterprise codes, and counts the rows of a named
 * DataSet table as the number of components.
 */
using System;
using System.Collections;
using System.Data;

namespace Utilities.BRIVOVO
{
    /// <summary>
    /// Contains commonly used Inventory component operations
    /// and information.
    /// </summary>    
    public static class BRIVOVOComponents
    {
        public static String  EnterpriseLinux     { get { return "LLXP"; } }
        public static String  EnterpriseWindows   { get { return "LWXP"; } }
        public static String  ClientBIOS          { get { return "BEW"; } }

        /// <summary>
        /// Each call builds a new list holding the Linux code and then the Windows code, so
        /// changing it affects no other caller.
        /// </summary>
        public static ArrayList GetEnterpriseFileTypes()
        {
            ArrayList arrList = new ArrayList();
            arrList.Add(EnterpriseLinux);
            arrList.Add(EnterpriseWindows);

            return arrList;
        }
        
        public static int CalculateNumComponents(String strTableName, DataSet dsData)
        {
            // A missing table counts as 0.
            if (!dsData.Tables.Contains(strTableName))
            {
                return 0;
            }

            DataTable dtCatalog = dsData.Tables[strTableName];
            return dtCatalog.Rows.Count;
        }
    }
}
