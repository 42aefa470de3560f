using System;
using System.Data;
using System.Text;
using System.Collections.Generic;

namespace Utilities.BRIVOVO
{
    /// <summary>
    /// Contains commonly used operations for comparing versions of catalog data.
    /// </summary>    
    public static class BRIVOVOVersioningUtilities
    {
        /// <summary>
        /// Makes a key from the row's values in every column of its table except the given ones.
        /// Two rows get equal keys exactly when those values are equal, without regard to case
        /// where the table compares strings that way.
        /// </summary>
        /// <param name="drRow">The row to make the key from.</param>
        /// <param name="strArrExcludedColumns">Names of the columns left out of the key.</param>
        /// <returns>Returns the key, each value prefixed by its length so that values are kept apart.</returns>
        public static String MakeHashKey(DataRow drRow, String[] strArrExcludedColumns)
        {
            // A null exclusion array throws here when the list is built; the list is used only for
            // its name lookups.
            List<String> strLstExcludedColumns = new List<String>(strArrExcludedColumns);
            StringBuilder sbKey = new StringBuilder();

            // Values follow the table's column order, so the same values in tables with columns in
            // another order give different keys.
            foreach (DataColumn dcColumn in drRow.Table.Columns)
            {
                if (strLstExcludedColumns.Contains(dcColumn.ColumnName))
                {
                    continue;
                }

                // A null value is marked apart from an empty one.
                if (drRow.IsNull(dcColumn))
                {
                    sbKey.Append("-;");
                    continue;
                }

                String strValue = drRow[dcColumn].ToString();
                if (!drRow.Table.CaseSensitive)
                {
                    // Upper-casing with the table's own locale makes "abc" and "ABC" both give
                    // "3:ABC;", matching the table's case-insensitive comparison.
                    strValue = drRow.Table.Locale.TextInfo.ToUpper(strValue);
                }
                // Without the length, values "a;" and "b" would collide with "a" and ";b". A value
                // "-" gives "1:-;", which differs from the null mark.
                sbKey.Append(strValue.Length).Append(':').Append(strValue).Append(';');
            }

            return sbKey.ToString();
        }
    }
}
