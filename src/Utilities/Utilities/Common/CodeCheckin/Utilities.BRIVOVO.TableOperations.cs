using System;
using System.Data;
using System.Collections.Generic;
using Utilities.BRIVOVO;

namespace Utilities
{
    /// <summary>
    /// Helpers for DataTable and DataSet. Methods taking ref parameters, or tables to fill, change
    /// them in place; the others return new tables.
    /// </summary>
    public static class TableOperations
    {
        #region Search functions
        /// <summary>
        /// Searches the entire table for the string, case insensitive, using regex
        /// 
        /// </summary>
        public static List<DataRow> Search(string strSearchString, DataTable dtTargetTable)
        {
            // add the search strings to this
            List<string> strLstSearchColumns = new List<string>();

            // for each search column add
            foreach (DataColumn dcCol in dtTargetTable.Columns)
            {
                // Every column of the table is searched.
                strLstSearchColumns.Add(dcCol.ColumnName);
            }

            // call down
            return Search(strSearchString, dtTargetTable, strLstSearchColumns);
        }

        /// <summary>
        /// Searches the passed in table for just the columns passed in the list for the 
        /// regex for the search key.
        /// 
        /// This search is case insensitive.
        /// 
        /// </summary>
        public static List<DataRow> Search(string strSearchString, DataTable dtTargetTable, List<string> strLstSearchColumns)
        {
            // call the default select method
            List<DataRow> drLstReturn = Search(strSearchString, dtTargetTable.Select(), strLstSearchColumns);

            // return the newly gathered list
            return drLstReturn;
        }

        /// <summary>
        /// Does a regex search on just the desired columns in the list and the desired string.
        /// </summary>
        public static List<DataRow> Search(string strSearchString, DataRow[] drArrRows, List<string> strLstSearchColumns)
        {
            // Matching rows keep their input order; no match yields an empty list, never null.
            List<DataRow> drLstReturn = new List<DataRow>();

            // walk each row in the row array
            for (int nRowPos = 0; nRowPos < drArrRows.Length; nRowPos++)
            {
                bool bContainsSearchString = false;
                DataRow drThisRow = drArrRows[nRowPos];

                // search this row
                bContainsSearchString = SearchDataRow(strSearchString, drThisRow, strLstSearchColumns);

                // if it does  add to the return string
                if (bContainsSearchString)
                {
                    drLstReturn.Add(drThisRow);
                }
            }

            // return the newly gathered list
            return drLstReturn;
        }

        /// <summary>
        /// Searches the desired columns for a match to the given pattern using regex, case
        /// insensitive.
        /// 
        /// Opens the door for web search querying, using the * put into the string, for any characters 
        /// or regex patterns.
        /// 
        /// </summary>
        public static bool SearchDataRow(string strSearchString, DataRow drCurrentRow, List<string> strLstSearchColumns)
        {
            // perform the search on each column in the row for a match
            foreach (DataColumn dcCurrentColumn in drCurrentRow.Table.Columns)
            {
                // Only the table's own columns are visited, so names in the list that the table
                // lacks are ignored.
                if (strLstSearchColumns.Contains(dcCurrentColumn.ColumnName))
                {
                    // strSearchString is a regular expression, not literal text. Characters such
                    // as '.', '(' or '*' keep their regex meaning, and an invalid pattern throws
                    // ArgumentException. Because the pattern is not anchored, a match anywhere in
                    // the value counts.
                    string strContentsToSearch = drCurrentRow[dcCurrentColumn].ToString();

                    // perform the search
                    System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(strContentsToSearch, strSearchString, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                    // check to see if this contents matched the string to search on
                    if (match.Success)
                    {
                        // The first matching column decides the row; the remaining columns are not
                        // searched.
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region MergeDataSet functions

        #region Public Functions

        /// <summary>
        /// Merges two given datasets and returns the new dataset on the return value,
        /// performs no injunctive joins, so duplicate rows may be displayed, when
        /// running a Merge that is self refferencing.  
        /// Tables that are combined with the same name are NOT seperated out by name, leading to
        /// duplicates in the set with the same name.
        /// Use MergeDataSet(DataSet dsOne, DataSet dsTwo, bool bRemoveDuplicates) to remove duplicated rows
        /// </summary>
        /// <param name="dsOne">DataSet to merge</param>
        /// <param name="dsTwo">DataSet to merge</param>
        /// <returns>Newly created, combined DataSet of the given DataSets</returns>
        public static DataSet MergeDataSet(DataSet dsOne, DataSet dsTwo)
        {
            // default behavior - do not remove duplicate rows
            return MergeDataSet(dsOne, dsTwo, false);
        }

        /// <summary>
        /// Merges the first dataset parameter into the second
        /// duplicate entries found in the second that are in the first are removed.
        /// The second parameter will be an output
        /// </summary>
        public static void MergeDataSetWithRef(DataSet dsSource, ref DataSet dsTarget)
        {
            // for each tables in the source data set
            foreach (DataTable dtTable in dsSource.Tables)
            {
                // if the data set doesnt contain the table name, simply add it in
                if (!dsTarget.Tables.Contains(dtTable.TableName))
                {
                    // A copy is added because a DataTable can belong to only one DataSet at a
                    // time. Tables already in the target instead get the source rows appended,
                    // then duplicate rows removed in place across all columns.
                    dsTarget.Tables.Add(dtTable.Copy());
                }
                else
                {
                    // get the old table
                    DataTable dtOldTable = dsTarget.Tables[dtTable.TableName];
                    // adds the tables together first
                    Append(dtTable, ref dtOldTable, true);

                    // get the new datatable
                    dtOldTable = dsTarget.Tables[dtTable.TableName];
                    // removes duplicates entries
                    SelectDistinctWithRef(ref dtOldTable, dtOldTable.Columns);
                }
            }
        }

        /// <summary>
        /// Merges two given datasets and returns the new dataset on the return value
        /// performs an injunctive join only on those two tables that are duplicates.
        /// Tables that are combined with the same name are NOT seperated out by name, leading to
        /// duplicates in the set with the same name.
        /// </summary>
        /// <param name="dsOne">DataSet to merge</param>
        /// <param name="dsTwo">DataSet to merge</param>
        /// <param name="bRemoveDuplicates">Whether or not to remove duplicate rows on the join</param>
        /// <returns>Newly created, combined DataSet of the given DataSets, removing duplicate rows</returns>
        public static DataSet MergeDataSet(DataSet dsOne, DataSet dsTwo, bool bRemoveDuplicates)
        {
            // create the dataset to be returned
            DataSet dsReturn = new DataSet();

            // add all tables from dsOne into this newly created dataset
            foreach (DataTable dtOneTable in dsOne.Tables)
            {
                // make copies of these tables, so that the injunctive join doesnt destroy
                // the dataset that is passed in
                DataTable dtOneTableCopy = dtOneTable.Copy();

                // Copying leaves the passed datasets untouched, and is also required because a
                // table already owned by dsOne cannot be added to another DataSet.
                dsReturn.Tables.Add(dtOneTableCopy);
            }

            // for each table in Two, check for a matching table in One
            foreach (DataTable dtTwoTable in dsTwo.Tables)
            {
                // make copies of these tables, so that the injunctive join doesnt destroy
                // the dataset that is passed in
                DataTable dtTwoTableCopy = dtTwoTable.Copy();

                // if it exists, merge into one
                if (dsReturn.Tables.Contains(dtTwoTable.TableName))
                {
                    // store the other table with the same name
                    DataTable dtOneTableCopy = dsReturn.Tables[dtTwoTable.TableName];
                    // remove this table
                    dsReturn.Tables.Remove(dtTwoTable.TableName);

                    // The table of dsOne is removed first so the merged table can take its name.
                    // The merge keeps dsOne's schema and puts its rows first; ImportRow drops
                    // values of dtTwo columns that dsOne's table lacks.
                    dtTwoTableCopy = TableOperations.Append(dtOneTableCopy, dtTwoTable);
                }
                // if removing duplicates, do that on the return table

                // if we are removing duplicates
                if (bRemoveDuplicates)
                {
                    // Distinct across all columns; SelectDistinct also sorts the rows on those
                    // columns.
                    dtTwoTableCopy = TableOperations.SelectDistinct(dtTwoTableCopy, dtTwoTableCopy.Columns);
                }

                // add this table to the dataset
                dsReturn.Tables.Add(dtTwoTableCopy);
            }

            // all done
            return dsReturn;
        }

        /// <summary>
        /// Removes every row of the child table whose value in the given column
        /// has no matching row in the parent table.
        /// </summary>
        public static void TrimTable(DataTable dtParentTable, ref DataTable dtChildTable, string strColumn)
        {
            // strColumn must exist in both tables and be usable unbracketed in a filter
            // expression.
            for (int nRowPos = 0; nRowPos < dtChildTable.Rows.Count; nRowPos++)
            {
                DataRow drChildRow = dtChildTable.Rows[nRowPos];

                // escape the quotes of the value for the select statement
                string strValue = drChildRow[strColumn].ToString();
                // Quotes are doubled so the value stays a single literal in the filter, e.g. it's
                // becomes 'it''s'.
                strValue = strValue.Replace("'", "''");

                DataRow[] drArrParentRows = dtParentTable.Select(strColumn + "='" + strValue + "'");

                // no parent, remove the child
                if (drArrParentRows.Length == 0)
                {
                    // Rows.Remove detaches the row outright rather than marking it Deleted, so
                    // later rows shift down one index.
                    dtChildTable.Rows.Remove(drChildRow);
                    // Stepping back keeps the row that moved into this index from being skipped.
                    nRowPos--;
                }
            }
        }

        /// <summary>
        /// Creates a new table with the structure of the given table, holding only
        /// the rows whose column matches the given value.
        /// </summary>
        public static DataTable CopyMatchingRows(string strValue, string strColumn, DataTable dtTable)
        {
            // A null table yields null rather than an empty table.
            if (dtTable == null)
                return null;

            DataTable dtReturnTable = dtTable.Clone();

            // escape the quotes of the value for the select statement
            string strEscapedValue = (strValue ?? string.Empty).Replace("'", "''");

            // Quotes are doubled so the value stays a single literal in the filter expression.
            DataRow[] drArrMatchingRows = dtTable.Select(strColumn + "='" + strEscapedValue + "'");

            foreach (DataRow drRow in drArrMatchingRows)
            {
                // ImportRow copies values and RowState into the new table; the source table is
                // unchanged.
                dtReturnTable.ImportRow(drRow);
            }

            return dtReturnTable;
        }

        /// <summary>
        /// Copies the source dataset into the destination dataset, tables of the
        /// destination that are not in the source are removed.
        /// </summary>
        public static void CopyDataSet(DataSet dsSource, ref DataSet dsDestination)
        {
            // no destination, simply use the source
            if (dsDestination == null)
            {
                // The destination becomes the very same DataSet instance as the source, not a
                // copy, so later changes to either show in both.
                dsDestination = dsSource;
                return;
            }

            // no source, nothing to copy
            if (dsSource == null)
            {
                // Only the caller's reference is cleared; the DataSet it pointed to is left as it
                // was.
                dsDestination = null;
                return;
            }

            // walk the tables of the destination
            for (int nTablePos = 0; nTablePos < dsDestination.Tables.Count; nTablePos++)
            {
                DataTable dtDestinationTable = dsDestination.Tables[nTablePos];

                if (dsSource.Tables.Contains(dtDestinationTable.TableName))
                {
                    // The destination table is rebuilt in place, so other references to it stay
                    // valid.
                    CopyTable(dsSource.Tables[dtDestinationTable.TableName], dtDestinationTable);
                }
                else
                {
                    dtDestinationTable.Clear();
                    dsDestination.Tables.Remove(dtDestinationTable);
                    // Remove shifts later tables down, so the index steps back to avoid skipping
                    // one.
                    nTablePos--;
                }
            }

            // add in the tables of the source that the destination doesnt have
            foreach (DataTable dtSourceTable in dsSource.Tables)
            {
                if (!dsDestination.Tables.Contains(dtSourceTable.TableName))
                {
                    // Copied, so in this branch the destination never shares table objects with
                    // the source.
                    dsDestination.Tables.Add(dtSourceTable.Copy());
                }
            }
        }

        /// <summary>
        /// Replaces the structure and data of the destination table with those of the source table.
        /// Relations of the destination table's dataset that use the destination table are removed.
        /// </summary>
        public static void CopyTable(DataTable dtSource, DataTable dtDestination)
        {
            // remove any relation that uses the destination table
            if (dtDestination.DataSet != null)
            {
                // A column in a relation or constraint cannot be removed, so every relation
                // touching this table is dropped before the columns are cleared below.
                for (int nRelationPos = 0; nRelationPos < dtDestination.DataSet.Relations.Count; nRelationPos++)
                {
                    bool bUsesTable = false;
                    DataRelation drRelation = dtDestination.DataSet.Relations[nRelationPos];

                    foreach (DataColumn dcChild in drRelation.ChildColumns)
                    {
                        if (dcChild.Table.Equals(dtDestination))
                            bUsesTable = true;
                    }

                    foreach (DataColumn dcParent in drRelation.ParentColumns)
                    {
                        if (dcParent.Table.Equals(dtDestination))
                            bUsesTable = true;
                    }

                    if (bUsesTable)
                    {
                        // The child table's foreign key constraint is removed along with the
                        // relation.
                        if (drRelation.ChildKeyConstraint != null)
                            drRelation.ChildTable.Constraints.Remove(drRelation.ChildKeyConstraint);
                        dtDestination.DataSet.Relations.Remove(drRelation);
                        // Removal shifts later relations down, so the index steps back.
                        nRelationPos--;
                    }
                }
            }

            dtDestination.Clear();
            // Unique and primary key constraints go before the columns for the same reason.
            dtDestination.Constraints.Clear();
            dtDestination.Columns.Clear();
            // Renaming throws DuplicateNameException if another table in the same DataSet already
            // has the source's name.
            dtDestination.TableName = dtSource.TableName;

            // copy the columns
            foreach (DataColumn dcColumn in dtSource.Columns)
            {
                // Only name, type and expression are copied. Defaults, AllowDBNull, MaxLength,
                // ReadOnly and auto-increment settings of the source columns are not.
                dtDestination.Columns.Add(new DataColumn(dcColumn.ColumnName, dcColumn.DataType, dcColumn.Expression));
            }

            // copy the primary key
            DataColumn[] dcArrPrimaryKey = new DataColumn[dtSource.PrimaryKey.Length];
            for (int nKeyPos = 0; nKeyPos < dcArrPrimaryKey.Length; nKeyPos++)
            {
                // The key is rebuilt by name onto the new columns; a source with no key leaves the
                // destination without one.
                dcArrPrimaryKey[nKeyPos] = dtDestination.Columns[dtSource.PrimaryKey[nKeyPos].ColumnName];
            }
            dtDestination.PrimaryKey = dcArrPrimaryKey;

            // copy the rows
            foreach (DataRow drRow in dtSource.Rows)
            {
                dtDestination.ImportRow(drRow);
            }
        }

        /// <summary>
        /// Imports the row into the target table, adding any of the row's columns
        /// that the target table doesnt have.
        /// </summary>
        public static void ImportWithColumns(ref DataTable dtTarget, DataRow drRow)
        {
            foreach (DataColumn dcColumn in drRow.Table.Columns)
            {
                if (!dtTarget.Columns.Contains(dcColumn.ColumnName))
                {
                    // Added columns get only name and type.
                    dtTarget.Columns.Add(dcColumn.ColumnName, dcColumn.DataType);
                }
            }

            // ImportRow matches columns by name; target columns the row lacks are left at their
            // default.
            dtTarget.ImportRow(drRow);
        }

        /// <summary>
        /// The first table is copied, and then the second is appended to the copy.
        /// Appending is just importing all the rows from the second table to the first.  Doesnt preserve row State.
        /// Duplicates are kept.
        /// </summary>
        public static DataTable Append(DataTable dtOne, DataTable dtTwo)
        {
            // default always allow duplicates
            return Append(dtOne, dtTwo, true);
        }

        /// <summary>
        /// Appednds the data of two given tables together
        /// </summary>
        public static DataTable Append(DataTable dtOne, DataTable dtTwo, bool bAllowDuplicates)
        {
            // The copy leaves dtOne untouched and carries its schema and constraints, so rows of
            // dtTwo that break its primary key throw ConstraintException.
            DataTable dtReturnTable = dtOne.Copy();

            Append(dtTwo, ref dtReturnTable, bAllowDuplicates);

            return dtReturnTable;
        }

        /// <summary>
        /// Merges the first data table paramter into the second.
        /// </summary>
        public static void Append(DataTable dtOne, ref DataTable dtTwo, bool bAllowDuplicates)
        {
            // import the rows of first into two
            foreach (DataRow drRow in dtOne.Rows)
            {
                // ImportRow copies values and RowState, matching columns by name and dropping
                // those the target lacks. When bAllowDuplicates is false, the ref argument is then
                // rebound to a new, sorted, distinct table that belongs to no DataSet. The table
                // the caller passed still holds every imported row.
                dtTwo.ImportRow(drRow);
            }

            // if not appending duplicates and there are duplicates in either table, remove them
            if (!bAllowDuplicates)
                dtTwo = TableOperations.SelectDistinct(dtTwo, dtTwo.Columns);
        }
        #endregion

        #region Join functions

        public static DataTable Join(DataTable dtOne, DataTable dtTwo, string strColumn, bool bAllowDuplicates)
        {
            // Inner join: rows of dtOne without a match in dtTwo are left out.
            return Join(dtOne, dtTwo, strColumn, bAllowDuplicates, false);
        }

        public static DataTable LeftOuterJoin(DataTable dtOne, DataTable dtTwo, string strColumn, bool bAllowDuplicates)
        {
            // Rows of dtOne without a match are kept, with dtTwo's extra columns left DBNull.
            return Join(dtOne, dtTwo, strColumn, bAllowDuplicates, true);
        }

        private static DataTable Join(DataTable dtOne, DataTable dtTwo, string strColumn, bool bAllowDuplicates, bool bLeftOuterJoin)
        {
            // both tables need the strColumn column
            if (!dtOne.Columns.Contains(strColumn) || !dtTwo.Columns.Contains(strColumn))
            {
                Logger.WriteLine("Both Tables require common column, returning null");
                // Callers must handle null when either table lacks strColumn.
                return null;
            }

            // create a new table that looks like the first one
            DataTable dtReturnTable = dtOne.Clone();

            // then loop through all the columns in two, for any that don't exist, add them
            foreach (DataColumn dc in dtTwo.Columns)
            {
                if (!dtReturnTable.Columns.Contains(dc.ColumnName))
                {
                    // Columns present in both tables keep dtOne's definition, but on matched rows
                    // their values come from dtTwo.
                    dtReturnTable.Columns.Add(new DataColumn(dc.ColumnName, dc.DataType, dc.Expression));
                }
            }

            // create a dataset to hold the two tables
            DataSet dsTableset = new DataSet();

            // add all tables from dsOne into this newly created dataset
            // make copies of these tables, so that the injunctive join doesnt destroy
            // the dataset that is passed in
            DataTable dtOneTableCopy = dtOne.Copy();

            // make a copy of the second table
            DataTable dtTwoTableCopy = dtTwo.Copy();

            // if they are the same name, in order to make a data relation, were going to
            // have to change the name of two of its name
            if (dtOneTableCopy.TableName.Equals(dtTwoTableCopy.TableName))
            {
                // A DataSet cannot hold two tables with the same name. Only the working copy is
                // renamed; the output is unaffected.
                dtTwoTableCopy.TableName = dtTwoTableCopy.TableName + "2";
            }

            // add in these tables for comparison
            dsTableset.Tables.Add(dtOneTableCopy);
            // The relation is created without constraints, so the join column need not be unique
            // and neither copy gains keys. The two join columns must have the same type, or
            // DataRelation throws.
            dsTableset.Tables.Add(dtTwoTableCopy);

            // create a relation on the desired column
            DataRelation drOneRelation = new DataRelation("TableRelation", dtOneTableCopy.Columns[strColumn], dtTwoTableCopy.Columns[strColumn], false);
            // add in the new relation
            dsTableset.Relations.Add(drOneRelation);

            // now, walk each row of the table, if the row is a parent, and its child row does NOT exist, add it to the return dataset by itself.
            // if the row is a parent, and its child DOES exist, add it with its child to the return table.
            // if this row is a child and NOT a parent, that means the join wont capture it, and the row is ignored.

            // walk all the rows in the first table
            foreach (DataRow drFromOneTable in dsTableset.Tables[0].Rows)
            {
                // get child rows from the parent, through the desired relation
                DataRow[] drChildRowArray = drFromOneTable.GetChildRows("TableRelation");

                // if no rows are returned, and its an outer join, add by itself
                if (drChildRowArray == null || drChildRowArray.Length == 0)
                {
                    // Unmatched rows survive only in the left outer join.
                    if (bLeftOuterJoin)
                    {
                        DataRow drNewRow = dtReturnTable.NewRow();

                        foreach (DataColumn dc in drFromOneTable.Table.Columns)
                        {
                            drNewRow[dc.ColumnName] = drFromOneTable[dc.ColumnName];
                        }

                        dtReturnTable.Rows.Add(drNewRow);
                    }
                }
                // child rows existed for this parent case, duplicates in the join are added
                else
                {
                    // Example: one dtOne row matching three dtTwo rows gives three output rows, or
                    // only the first match when bAllowDuplicates is false. The output keeps
                    // constraints cloned from dtOne, so a primary key on dtOne makes repeated
                    // parent rows throw ConstraintException.
                    int nNumberOfRows = 1;

                    if (bAllowDuplicates)
                        nNumberOfRows = drChildRowArray.GetLength(0);

                    for (int nChildRowPos = 0; nChildRowPos < nNumberOfRows; nChildRowPos++)
                    {
                        // get the target row
                        DataRow drTargetRow = drChildRowArray[nChildRowPos];

                        // create a new row, copy all data from the parent, and the child, into the new row
                        DataRow drNewRow = dtReturnTable.NewRow();

                        foreach (DataColumn dc in drFromOneTable.Table.Columns)
                        {
                            drNewRow[dc.ColumnName] = drFromOneTable[dc.ColumnName];
                        }

                        foreach (DataColumn dc in drTargetRow.Table.Columns)
                        {
                            // Child values are written last, so for columns in both tables,
                            // including the join column, dtTwo's value wins.
                            drNewRow[dc.ColumnName] = drTargetRow[dc.ColumnName];
                        }

                        // add this new row to the table
                        dtReturnTable.Rows.Add(drNewRow);
                    }
                }
            }

            // all done
            return dtReturnTable;
        }
        #endregion

        #region Select Distinct Functions

        /// <summary>
        /// Returns a table containing only the specified columns, and only distinct values, also sorts data
        /// </summary>
        public static DataTable SelectDistinct(DataTable SourceTable, DataColumnCollection Fields)
        {
            // No fields means a full copy, unsorted, with no rows removed.
            if (Fields.Count == 0)
            {
                return SourceTable.Copy();
            }

            System.Collections.ArrayList arrLstColumnNames = new System.Collections.ArrayList();

            foreach (DataColumn dc in Fields)
            {
                arrLstColumnNames.Add(dc.ColumnName);
            }

            string[] strArrColumnNames = new string[arrLstColumnNames.Count];
            arrLstColumnNames.ToArray().CopyTo(strArrColumnNames, 0);

            return SelectDistinct(SourceTable, strArrColumnNames);
        }

        /// <summary>
        /// 
        /// Creates a new table from the given DataTable and array of string column names
        /// containing the data only in those columns given.  Used to remove duplicated data of one
        /// column.
        /// 
        /// </summary>
        public static DataTable SelectDistinct(DataTable dtTable, string[] strArrColumns)
        {
            // Unlike the overload above, missing or empty columns return null here.
            if (strArrColumns == null)
                return null;

            if (strArrColumns.Length == 0)
                return null;

            if (dtTable == null)
                return null;

            // create the lists
            List<string> lstColumns = new List<string>(strArrColumns);
            List<string> lstDeleteColumns = new List<string>();

            // create the new table from the selected columns
            DataTable dtTableReturn = dtTable.Clone();

            // for each column, if the column is not in the desired list of columns, delete it
            for (int nColumnIter = 0; nColumnIter < dtTableReturn.Columns.Count; nColumnIter++)
            {
                // this column
                DataColumn dcThisColumn = dtTableReturn.Columns[nColumnIter];

                // if the desired columns list doesnt contain this column, remove it
                if (!lstColumns.Contains(dcThisColumn.ColumnName))
                {
                    // Names of dropped columns are collected and passed to MakeHashKey.
                    lstDeleteColumns.Add(dcThisColumn.ColumnName);
                    dtTableReturn.Columns.Remove(dcThisColumn);
                    // Removal shifts later columns down, so the index steps back.
                    nColumnIter--;
                }
            }

            // sort rows on the values of this column
            DataRow[] drArrRowsToSort = dtTable.Select("", String.Join(", ", strArrColumns));

            // run back one
            int nRowIndex = 0;
            // Rows are sorted on the listed columns so duplicates sit next to each other. A row is
            // imported only when its MakeHashKey string differs from the next row's, so the last
            // row of each run survives. Example: sorted rows A, A, B import rows 2 and 3; row 1 is
            // skipped here, and the last row, having no successor, is imported after the loop. An
            // empty table imports nothing, since nRowIndex stays 0.
            for (nRowIndex = 0; nRowIndex < (drArrRowsToSort.Length - 1); nRowIndex++)
            {
                DataRow drThisRow = drArrRowsToSort[nRowIndex];
                DataRow drNextRow = drArrRowsToSort[nRowIndex + 1];

                // make a key up from the row
                string strThisKey = BRIVOVOVersioningUtilities.MakeHashKey(drThisRow, lstDeleteColumns.ToArray());
                string strNextKey = BRIVOVOVersioningUtilities.MakeHashKey(drNextRow, lstDeleteColumns.ToArray());

                if (!strThisKey.Equals(strNextKey))
                {
                    // ImportRow into the reduced clone drops the values of removed columns.
                    dtTableReturn.ImportRow(drThisRow);
                }
            }

            // import the last row
            if (drArrRowsToSort.Length > nRowIndex)
                dtTableReturn.ImportRow(drArrRowsToSort[nRowIndex]);

            // return the new table
            return dtTableReturn;
        }

        public static void SelectDistinctWithRef(ref DataTable dtTable, DataColumnCollection Fields)
        {
            System.Collections.ArrayList arrLstColumnNames = new System.Collections.ArrayList();

            foreach (DataColumn dc in Fields)
            {
                arrLstColumnNames.Add(dc.ColumnName);
            }

            string[] strArrColumnNames = new string[arrLstColumnNames.Count];
            arrLstColumnNames.ToArray().CopyTo(strArrColumnNames, 0);

            // An empty collection leaves the table unchanged, because the overload below returns
            // early.
            SelectDistinctWithRef(ref dtTable, strArrColumnNames);
        }

        /// <summary>
        /// Unlike SelectDistinct, this changes dtTable itself. Unlisted columns and their data are
        /// dropped, and duplicate rows are removed, with the remaining rows left in their original
        /// order.
        /// </summary>
        public static void SelectDistinctWithRef(ref DataTable dtTable, string[] strArrColumns)
        {
            if (strArrColumns == null)
                return;

            if (strArrColumns.Length == 0)
                return;

            if (dtTable == null)
                return;

            // create the lists
            List<string> lstColumns = new List<string>(strArrColumns);
            List<string> lstDeleteColumns = new List<string>();

            // for each column, if the column is not in the desired list of columns, delete it
            for (int nColumnIter = 0; nColumnIter < dtTable.Columns.Count; nColumnIter++)
            {
                // this column
                DataColumn dcThisColumn = dtTable.Columns[nColumnIter];

                // if the desired columns list doesnt contain this column, remove it
                if (!lstColumns.Contains(dcThisColumn.ColumnName))
                {
                    lstDeleteColumns.Add(dcThisColumn.ColumnName);
                    dtTable.Columns.Remove(dcThisColumn);
                    // Removal shifts later columns down, so the index steps back.
                    nColumnIter--;
                }
            }

            // sort rows on the values of this column
            DataRow[] drArrRowsToSort = dtTable.Select("", String.Join(", ", strArrColumns));

            // run back one
            int nRowIndex = 0;
            for (nRowIndex = 0; nRowIndex < (drArrRowsToSort.Length - 1); nRowIndex++)
            {
                DataRow drThisRow = drArrRowsToSort[nRowIndex];
                DataRow drNextRow = drArrRowsToSort[nRowIndex + 1];

                // make a key up from the row
                string strThisKey = BRIVOVOVersioningUtilities.MakeHashKey(drThisRow, lstDeleteColumns.ToArray());
                string strNextKey = BRIVOVOVersioningUtilities.MakeHashKey(drNextRow, lstDeleteColumns.ToArray());

                // Of each run of equal adjacent rows, the earlier ones are removed and the last is
                // kept. The sorted array is separate from Rows, so removing from the table leaves
                // its indices valid.
                if (strThisKey.Equals(strNextKey))
                {
                    // Rows.Remove detaches the row instead of marking it Deleted.
                    dtTable.Rows.Remove(drThisRow);
                }
            }
        }
        #endregion

        #endregion

        #region Data Table functions
        /// <summary>
        /// creates a clone of the source row, into the destination row, 
        /// of the columns passed to it.
        /// </summary>
        public static DataRow createRowClone(DataRow sourceRow, DataRow newRow, DataColumnCollection columns)
        {
            foreach (DataColumn col in columns)
            {
                // Both rows need every named column; newRow is changed in place and also returned.
                newRow[col.ColumnName] = sourceRow[col.ColumnName];
            }
            return newRow;
        }

        /// <summary>
        /// Adds value to the end of the data row, if the value doesnt exist
        /// in the column of that table, generates a new column in the database of
        /// the table for that value, and adds it, using the strColumnName as the 
        /// name of this column.
        /// </summary>
        public static void AddValueToDataRow(ref DataRow drRow, string strColumnName, string strValue)
        {
            DataTable dtTable = drRow.Table;

            if(!dtTable.Columns.Contains(strColumnName))
            {
                // A column added this way has type string and is added to the whole table, so
                // every other row holds DBNull in it.
                dtTable.Columns.Add(strColumnName);
            }

            // The string is converted to an existing column's type; a value that cannot be
            // converted throws ArgumentException.
            drRow[strColumnName] = strValue;
        }

        /// <summary>
        /// Adds a table with the provided name into the current data set.
        /// This table has no structure.
        /// </summary>
        public static void AddTableToDataSet(ref DataSet dsData, string strTableName)
        {
            // check for duplicates
            if (dsData.Tables.Contains(strTableName))
                return;

            // create the copy of the table
            DataTable dtResults = new DataTable();
            // The new table has no columns; an existing table with the same name is kept
            // unchanged.
            dtResults.TableName = strTableName;

            // add the results in 
            dsData.Tables.Add(dtResults);
        }
        #endregion
    }
}
