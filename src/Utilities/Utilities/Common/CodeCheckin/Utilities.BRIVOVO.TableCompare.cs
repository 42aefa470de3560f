using System;
using System.Data;
using System.Collections;

namespace Utilities
{
    /// <summary>
    /// Static helpers that compare rows field by field as trimmed text, and compare tables by
    /// sorting both on a key column and walking them in step.
    /// </summary>
    public abstract class TableCompare
    {
        // Summary:
        //		Static Operation that compares 2 specific columns between 2 rows
        // Parameters:
        //		drLHS:		Left side data row
        //		drRHS:		Right side data row
        //		strFieldName:	Name of column to compare
        // Returns:
        //		True or False value, indicating columns contain equal data or not
        public static bool CompareField(DataRow drLHS, DataRow drRHS, string strFieldName)
        {
            // Values are compared as trimmed text with ordinal equality, so surrounding whitespace
            // is ignored and case matters. A column missing from either row makes the indexer
            // throw ArgumentException.
            string strLHSValue = drLHS[strFieldName].ToString().Trim();
            string strRHSValue = drRHS[strFieldName].ToString().Trim();

            if(!strLHSValue.Equals(strRHSValue))
                return false;

            return true;
        }

        // Summary:
        //		Compares 2 given rows, also compares child relations
        // Parameters:
        //		drLHS:			Left hand dataRow
        //		drRHS:			Right hand dataRow
        //		strRelationName:The name of the Relationship (used for both sides)
        // Returns:
        //		True if they are equal, false otherwise

        public static bool CompareRelations(DataRow drLHS, DataRow drRHS, string strRelationName)
        {
            // The five-argument overload returns a TableCompareResult, which converts to bool
            // implicitly, so this is true only when no child row was added, removed or changed. A
            // null column list compares every LHS child column and matches rows on the first one.
            return TableCompare.CompareRelations(drLHS, drRHS, strRelationName, strRelationName, (ArrayList)null);
        }
        
        // Summary:
        //		Compares 2 given rows, who have children columns with matching headers
        // Parameters:
        //		drLHS:			Left hand dataRow
        //		drRHS:			Right hand dataRow
        //		strLHSRelation:	The specific name of the Relationship to use for the LHS
        //		strRHSRelation:	The specific name of the Relationship to use for the RHS
        // Returns:
        //		True if they are equal, false otherwise
        //
        public static bool CompareRelations(DataRow drLHS, DataRow drRHS, string strLHSRelation, string strRHSRelation)
        {
            return TableCompare.CompareRelations(drLHS, drRHS, strLHSRelation, strRHSRelation, (ArrayList)null);
        }

        // Summary:
        //		Compares 2 given rows, also compares child relations.  Only compares the columns inside
        //      the dcArrColumns that match between these child relations
        // Parameters:
        //		drLHS:			Left hand dataRow
        //		drRHS:			Right hand dataRow
        //		strRelationName:The name of the Relationship (used for both sides)
        //      dcArrColumns:   Data column collection, each datacolumn name inside should be 
        //                      in both the LHS and RHS children
        // Returns:
        //		True if they are equal, false otherwise
        public static TableCompareResult CompareRelations(DataRow drLHS, DataRow drRHS, string strLHSRelation, string strRHSRelation, DataColumnCollection dcArrColumns)
        {
            // contains the columns for comparison
            // make the list
            ArrayList arrLstColumns = new ArrayList();
            // populate
            foreach (DataColumn dc in dcArrColumns)
            {
                arrLstColumns.Add(dc.ColumnName);
            }
            // then call down
            return TableCompare.CompareRelations(drLHS, drRHS, strLHSRelation, strRHSRelation, arrLstColumns);
        }
        public static TableCompareResult CompareRelations(DataRow drLHS, DataRow drRHS, string strLHSRelation, string strRHSRelation, ArrayList arrLstColumns)
        {
            return CompareRelations(drLHS, drRHS, strLHSRelation, strRHSRelation, arrLstColumns, null);
        }
        /// <summary>
        /// strKey names the column used to pair child rows; null means the first listed column.
        /// </summary>
        public static TableCompareResult CompareRelations(DataRow drLHS, DataRow drRHS, string strLHSRelation, string strRHSRelation, ArrayList arrLstColumns, string strKey)
        {
            // get the desired key on the left and the right sides, these are the children 
            // inside instead of current level
            DataRow[] drArrLHSChildren = null;
            try
            {
                // An ArgumentException from an unknown relation name is treated as the row having
                // no children on that side.
                drArrLHSChildren = drLHS.GetChildRows(strLHSRelation);
            }
            catch (System.ArgumentException)
            {
                drArrLHSChildren = new DataRow[0];
            }
            
            DataRow[] drArrRHSChildren = null;
            try
            {
                drArrRHSChildren = drRHS.GetChildRows(strRHSRelation);
            }
            catch (System.ArgumentException)
            {
                drArrRHSChildren = new DataRow[0];
            }

            // empty array of changed rows, for case of no matches found on the row level
            DataRow[] drArrChangedRows = new DataRow[0];

            // no children on either side, so there is nothing to compare on the row level
            if (drArrLHSChildren.Length == 0 || drArrRHSChildren.Length == 0)
                return new TableCompareResult(drArrLHSChildren, drArrRHSChildren, drArrChangedRows);

            // create the children LHS and RHS tables from the rows 
            DataTable dtLHSChildren = drArrLHSChildren[0].Table.Clone();
            // Reaching here means both sides have children. When either side had none, the early
            // return puts every LHS child in Removed and every RHS child in Added, so two
            // childless rows compare equal. The children are imported into schema-only clones so
            // that the sort and walk in Compare see just this parent's children, not the rest of
            // the child table.
            foreach (DataRow drValue in drArrLHSChildren)
            {
                dtLHSChildren.ImportRow(drValue);
            }
            DataTable dtRHSChildren = drArrRHSChildren[0].Table.Clone();
            foreach (DataRow drValue in drArrRHSChildren)
            {
                dtRHSChildren.ImportRow(drValue);
            }

            // With no column list every LHS child column is compared, so the RHS child table needs
            // all of them.
            if (arrLstColumns == null)
                return TableCompare.Compare(dtLHSChildren, dtRHSChildren, dtLHSChildren.Columns);
            else 
                return TableCompare.Compare(dtLHSChildren, dtRHSChildren, arrLstColumns, strKey);

        }

        // Summary:
        //		Compares 2 given rows column by column, checking for column equivalence
        // Parameters:
        //		drLHS:			Left hand dataRow
        //		drRHS:			Right hand dataRow
        // Returns:
        //		True if they are equal, false otherwise
        public static bool Compare(DataRow drLHS, DataRow drRHS)
        {
            // Columns come from the LHS table, and each must exist in the RHS row too.
            return Compare(drLHS, drRHS, drLHS.Table.Columns);
        }

        public static bool Compare(DataRow drLHS, DataRow drRHS, DataColumnCollection dcArrColumns)
        {
            // convert the matching columns to a list
            ArrayList arrLstColumns = new ArrayList();

            foreach (DataColumn dc in dcArrColumns)
            {
                arrLstColumns.Add(dc.ColumnName);
            }

            return TableCompare.Compare(drLHS, drRHS, arrLstColumns);
        }

        /// <summary>
        /// Returns false at the first differing column; an empty list throws ArgumentException.
        /// </summary>
        public static bool Compare(DataRow drLHS, DataRow drRHS, ArrayList arrLstColumns)
        {
            if (arrLstColumns.Count <= 0)
                throw new System.ArgumentException("Error, tables don't contain proper columns for comparison.");
            
			foreach ( Object objHeader in arrLstColumns ) 
            {
                String strHeaderName = (string)objHeader;

				if( drLHS[strHeaderName] == null || drRHS[strHeaderName] == null )
					throw new System.ArgumentException("Error, tables don't contain proper columns for comparison.");

				if ( !TableCompare.CompareField(drLHS, drRHS, strHeaderName) )
				{
					return false;
				}
			}

			return true;
        }

        // datatables compare
        public static TableCompareResult Compare(DataTable dtLHS, DataTable dtRHS, ArrayList arrLstColumns)
        {
            return TableCompare.Compare(dtLHS, dtRHS, arrLstColumns, null);
        }

        public static TableCompareResult Compare(DataTable dtLHS, DataTable dtRHS, DataColumnCollection dcArrColumns)
        {
            return TableCompare.Compare(dtLHS, dtRHS, dcArrColumns, null);
        }

        public static TableCompareResult Compare(DataTable dtLHS, DataTable dtRHS, DataColumnCollection dcArrColumns, string strKey)
        {
            // convert to an arraylist
            ArrayList arrColumns = new ArrayList();
            foreach (DataColumn dc in dcArrColumns)
            {
                arrColumns.Add(dc.ColumnName);
            }
            // then call down
            return TableCompare.Compare(dtLHS, dtRHS, arrColumns, strKey);
        }

        public static TableCompareResult Compare(DataTable dtLHS, DataTable dtRHS, ArrayList arrLstColumns, string strKey)
        {
            if (arrLstColumns == null || arrLstColumns.Count <= 0)
            {
                throw new System.ArgumentException("Error, no columns provided to comparison algorithm");
            }

            // The key column decides which rows are paired, so it is expected to identify a row.
            // With repeated keys, rows are paired in sorted order and the surplus on either side
            // counts as removed or added.
            if (strKey == null)
                strKey = (string)arrLstColumns[0];

            // this is to ensure that both tables are sorted on the same column
            string strSort = strKey + " ASC";

            // Set the sort column and sort order
            dtLHS.DefaultView.Sort = strSort;
            // Both views get the same ascending sort so the walk below can always advance the side
            // with the smaller key. The sort stays set on the callers' default views after return.
            dtRHS.DefaultView.Sort = strSort;

            // ToTable builds new sorted tables, so every row in the result belongs to these
            // copies, not to the tables passed in.
            dtLHS = dtLHS.DefaultView.ToTable();
            dtRHS = dtRHS.DefaultView.ToTable();

            // array lists, for the removed added and changed rows
            ArrayList arrLstRemovedRows = new ArrayList();
            ArrayList arrLstAddedRows = new ArrayList();
            ArrayList arrLstChangedRows = new ArrayList();

            // used to walk the two tables
            int nLHSPos = 0;
            // Merge walk: equal keys pair up, a smaller LHS key exists only on the left (removed),
            // and a smaller RHS key only on the right (added). Example: LHS keys 1, 2, 4 and RHS
            // keys 2, 3, 4 give removed 1 and added 3, with rows 2 and 4 compared column by
            // column. Rows left on one side after the walk are also reported as removed or added.
            int nRHSPos = 0;

            // walk both tables
            while (nLHSPos < dtLHS.Rows.Count && nRHSPos < dtRHS.Rows.Count)
            {
                DataRow drThisRowLHS = dtLHS.Rows[nLHSPos];
                DataRow drThisRowRHS = dtRHS.Rows[nRHSPos];

                string strLHSKey = drThisRowLHS[strKey].ToString().Trim();
                string strRHSKey = drThisRowRHS[strKey].ToString().Trim();

                // a key that isn't text is compared by its value, the way the views sorted it
                object objLHSKey = drThisRowLHS[strKey];
                // Keys of the same non-string comparable type are compared by value so the order
                // agrees with the view sort; compared as text, 10 would come before 9 and the walk
                // would mis-pair rows. Differing types, such as DBNull on one side, fall back to
                // comparing the trimmed text.
                int nCompareResult = (objLHSKey is IComparable && !(objLHSKey is string) && objLHSKey.GetType() == drThisRowRHS[strKey].GetType())
                    ? ((IComparable)objLHSKey).CompareTo(drThisRowRHS[strKey])
                    : strLHSKey.CompareTo(strRHSKey);

                // are equal
                if (nCompareResult == 0)
                {
                    // compare this row
                    bool bRowsEqual = TableCompare.Compare(drThisRowLHS, drThisRowRHS, arrLstColumns);

                    // if not equal, add to changed rows
                    if (!bRowsEqual)
                    {
                        // add to the list of changed rows
                        arrLstChangedRows.Add(drThisRowLHS);
                        // Changed rows are stored in pairs, LHS then RHS. Changed therefore always
                        // has even length: index 2i is the left row of pair i and 2i+1 is the
                        // right.
                        arrLstChangedRows.Add(drThisRowRHS);
                    }

                    // increment both positions by one
                    nRHSPos++;
                    nLHSPos++;
                }
                // lhs is less than rhs,  add this to the removed rows 
                else if (nCompareResult < 0)
                {
                    // add to the removed rows
                    arrLstRemovedRows.Add(drThisRowLHS);

                    // increment only the lhs position
                    nLHSPos++;
                }
                // lhs is greater than rhs, this rhs was added
                else if (nCompareResult > 0)
                {
                    // add to the added rows
                    arrLstAddedRows.Add(drThisRowRHS);

                    // increment only the rhs postiion
                    nRHSPos++;
                }
            }
            // at this point, we are done walking one of the tables
            // however, the other might have some side rows left...

            // for LHS
            for (int nPos = nLHSPos; nPos < dtLHS.Rows.Count; nPos++)
                arrLstRemovedRows.Add(dtLHS.Rows[nPos]);

            // for RHS
            for (int nPos = nRHSPos; nPos < dtRHS.Rows.Count; nPos++)
                arrLstAddedRows.Add(dtRHS.Rows[nPos]);

            // now make the lists into arrays
            DataRow[] drArrAddedRows = (DataRow[])arrLstAddedRows.ToArray(typeof(DataRow));
            DataRow[] drArrRemovedRows = (DataRow[])arrLstRemovedRows.ToArray(typeof(DataRow));
            DataRow[] drArrChangedRows = (DataRow[])arrLstChangedRows.ToArray(typeof(DataRow));

            // create the value to return
            TableCompareResult trReturn = new TableCompareResult(drArrRemovedRows, drArrAddedRows, drArrChangedRows);

            // all done
            return trReturn;
        }
    }

    /// <summary>
    /// Result of a table comparison: rows only on the left, rows only on the right, and paired rows
    /// that differ.
    /// </summary>
    public class TableCompareResult
    {
        /// <summary>
        /// Private, so a result always gets its three arrays through the public constructor.
        /// </summary>
        private TableCompareResult()
        {
        }

        /// <summary>
        /// The arrays are stored as given, not copied, so the caller and the result share them.
        /// </summary>
        public TableCompareResult(DataRow[] drArrRemoved, DataRow[] drArrAdded, DataRow[] drArrChanged)
        {
            m_drArrRemoved = drArrRemoved;
            m_drArrAdded = drArrAdded;
            m_drArrChanged = drArrChanged;
        }

        ~TableCompareResult() { }

        // can be used like this:
        // if (TableCompareResult)
        //    // stuff that ends up being used if no differences in tables, eg. Equal
        // else
        //    // stuff that ends up being used if differences, eg. not Equal
        //
        public static implicit operator bool(TableCompareResult result)
        {
            // A result is equal only when all three arrays are empty; a null result or null array
            // throws NullReferenceException here.
            if (result.Added.Length != 0)
                return false;
            if (result.Removed.Length != 0)
                return false;
            if (result.Changed.Length != 0)
                return false;

            return true;
        }

        public DataRow[] Removed
        {
            get { return m_drArrRemoved; }
        }

        public DataRow[] Added
        {
            get { return m_drArrAdded; }
        }

        public DataRow[] Changed
        {
            get { return m_drArrChanged; }
        }


        private DataRow[] m_drArrRemoved;
        private DataRow[] m_drArrAdded;
        private DataRow[] m_drArrChanged;
    }
}
