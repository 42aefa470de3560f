/*
 * Checks TableOperations and TableCompare on small string tables. MakeTable splits a comma list
 * into columns and each row string into values. Values reads one column from every row, sorted, so
 * that assertions do not depend on row order. The tests cover regex search, table and row
 * comparison, merging and copying data sets, distinct selection, appending, joins and single-row
 * helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Utilities;
using Xunit;

namespace Utilities.Tests
{
    public class TableTests
    {
        /// <summary>
        /// No column name or value may contain a comma, since commas split both. Every column added
        /// by name alone is typed as string.
        /// </summary>
        private static DataTable MakeTable(string strName, string strColumns, params string[] strArrRows)
        {
            DataTable dtTable = new DataTable(strName);
            foreach (string strColumn in strColumns.Split(','))
            {
                dtTable.Columns.Add(strColumn);
            }
            foreach (string strRow in strArrRows)
            {
                dtTable.Rows.Add(strRow.Split(','));
            }
            return dtTable;
        }

        private static string[] Values(DataTable dtTable, string strColumn)
        {
            // Sorting with the default string order makes the result independent of the order rows
            // were added.
            return dtTable.Rows.Cast<DataRow>().Select(dr => dr[strColumn].ToString()).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void SearchIsCaseInsensitiveOverTheChosenColumnsOnly()
        {
            DataTable dtTable = MakeTable("T", "Name,Note", "Alpha,zeta", "beta,ALPHA", "gamma,x");

            // The ^ anchor matches only at the start and case is ignored, so Alpha matches. Only
            // Name is searched, so beta, whose Note is ALPHA, is left out. Searching every column
            // finds both.
            List<DataRow> drLstByName = TableOperations.Search("^alp", dtTable, new List<string> { "Name" });
            Assert.Equal(new[] { dtTable.Rows[0] }, drLstByName);
            Assert.Equal(2, TableOperations.Search("alpha", dtTable).Count);
        }

        [Fact]
        public void CompareTablesReportsRemovedAddedAndChangedRows()
        {
            DataTable dtLHS = MakeTable("T", "Key,Value", "1,a", "2,b", "3,c");
            DataTable dtRHS = MakeTable("T", "Key,Value", "4,d", "3,x", "2,b");

            // Row 1,a is only on the left, so it is Removed; 4,d is only on the right, so it is
            // Added. Rows 3,c and 3,x share Key 3, and Changed lists both, c then x. Row 2,b is on
            // both sides and appears in no list.
            TableCompareResult result = TableCompare.Compare(dtLHS, dtRHS, dtLHS.Columns);
            Assert.Equal("1", Assert.Single(result.Removed)["Key"]);
            Assert.Equal("4", Assert.Single(result.Added)["Key"]);
            Assert.Equal(new[] { "c", "x" }, result.Changed.Select(dr => dr["Value"].ToString()));
            // The result converts to bool: false here because differences exist, and true for a
            // table against its own copy compared on Key alone.
            Assert.False(result);
            Assert.True(TableCompare.Compare(dtLHS, dtLHS.Copy(), new ArrayList { "Key" }));

            // Left row 2,b and right row 2,b agree on Value. The two-row overload below finds 3,c
            // and 3,x different.
            Assert.True(TableCompare.CompareField(dtLHS.Rows[1], dtRHS.Rows[2], "Value"));
            Assert.False(TableCompare.Compare(dtLHS.Rows[2], dtRHS.Rows[1]));
            // An empty column list is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => TableCompare.Compare(dtLHS, dtRHS, new ArrayList()));

            DataTable dtNumbers = new DataTable("N");
            dtNumbers.Columns.Add("Key", typeof(int));
            dtNumbers.Rows.Add(2);
            dtNumbers.Rows.Add(10);
            DataTable dtTen = dtNumbers.Clone();
            dtTen.Rows.Add(10);
            // With int values, 10 is on both sides, so only 2 is Removed and nothing is Added. The
            // assertion compares the boxed int 2, so the typed value is kept.
            TableCompareResult numbers = TableCompare.Compare(dtNumbers, dtTen, dtNumbers.Columns);
            Assert.Equal(2, Assert.Single(numbers.Removed)["Key"]);
            Assert.Empty(numbers.Added);
        }

        [Fact]
        public void CompareRelationsComparesTheChildRowsOfTwoParents()
        {
            DataSet dsData = new DataSet();
            DataTable dtParents = MakeTable("Parents", "Id", "1", "2", "3");
            DataTable dtChildren = MakeTable("Children", "ParentId,Key,Value", "1,k1,a", "1,k2,b", "2,k1,a", "2,k2,c");
            dsData.Tables.AddRange(new[] { dtParents, dtChildren });
            // Parent 1 has children k1,a and k2,b, parent 2 has k1,a and k2,c, and parent 3 has
            // none.
            dsData.Relations.Add("ParentChildren", dtParents.Columns["Id"], dtChildren.Columns["ParentId"]);
            ArrayList arrLstColumns = new ArrayList { "Key", "Value" };

            // Children of the two parents are paired by Key and compared on Key and Value. k1
            // matches, k2 differs (b against c) and is listed in Changed from both sides, and
            // nothing is Removed.
            TableCompareResult changed = TableCompare.CompareRelations(dtParents.Rows[0], dtParents.Rows[1], "ParentChildren", "ParentChildren", arrLstColumns, "Key");
            Assert.Equal(new[] { "b", "c" }, changed.Changed.Select(dr => dr["Value"].ToString()));
            Assert.Empty(changed.Removed);

            // Against a parent with no children, both children of parent 1 are Removed and nothing
            // is Added.
            TableCompareResult childless = TableCompare.CompareRelations(dtParents.Rows[0], dtParents.Rows[2], "ParentChildren", "ParentChildren", arrLstColumns, "Key");
            Assert.Equal(2, childless.Removed.Length);
            Assert.Empty(childless.Added);
        }

        [Fact]
        public void MergeDataSetsGiveACommonRowOnceAndCarryOverOtherTables()
        {
            DataSet dsOne = new DataSet();
            dsOne.Tables.Add(MakeTable("T", "Name", "a", "b"));
            dsOne.Tables.Add(MakeTable("OnlyOne", "X", "1"));
            DataSet dsTwo = new DataSet();
            dsTwo.Tables.Add(MakeTable("T", "Name", "b", "c"));
            dsTwo.Tables.Add(MakeTable("OnlyTwo", "Y", "2"));

            // With true, b, which is in T of both sets, appears once. Tables found in only one
            // set, OnlyOne and OnlyTwo, are carried into the result. Without the flag T keeps all
            // four rows, with b twice.
            DataSet dsMerged = TableOperations.MergeDataSet(dsOne, dsTwo, true);
            Assert.Equal(new[] { "a", "b", "c" }, Values(dsMerged.Tables["T"], "Name"));
            Assert.True(dsMerged.Tables.Contains("OnlyOne") && dsMerged.Tables.Contains("OnlyTwo"));
            Assert.Equal(4, TableOperations.MergeDataSet(dsOne, dsTwo).Tables["T"].Rows.Count);

            DataSet dsTarget = dsTwo.Copy();
            // The ref form merges into the target in place, giving the same distinct rows and
            // bringing over OnlyOne with its value.
            TableOperations.MergeDataSetWithRef(dsOne, ref dsTarget);
            Assert.Equal(new[] { "a", "b", "c" }, Values(dsTarget.Tables["T"], "Name"));
            Assert.Equal("1", dsTarget.Tables["OnlyOne"].Rows[0]["X"]);
        }

        [Fact]
        public void CopyDataSetMakesTheDestinationLikeTheSource()
        {
            DataSet dsSource = new DataSet();
            dsSource.Tables.Add(MakeTable("T", "Name,Size", "a,1"));
            dsSource.Tables.Add(MakeTable("New", "X", "1"));
            DataSet dsDestination = new DataSet();
            DataTable dtOld = MakeTable("T", "Id", "1");
            DataTable dtGone = MakeTable("Gone", "Id", "1");
            dsDestination.Tables.AddRange(new[] { dtOld, dtGone });
            dsDestination.Relations.Add("OldGone", dtOld.Columns["Id"], dtGone.Columns["Id"]);

            // The destination ends with the source's tables in the source's order. Gone and its
            // relation are removed, New is added, and T stays the same DataTable object but takes
            // the source's Size value.
            TableOperations.CopyDataSet(dsSource, ref dsDestination);
            Assert.Equal(new[] { "T", "New" }, dsDestination.Tables.Cast<DataTable>().Select(dt => dt.TableName));
            Assert.Same(dtOld, dsDestination.Tables["T"]);
            Assert.Equal("1", dtOld.Rows[0]["Size"]);
            Assert.Empty(dsDestination.Relations);

            DataSet dsNone = null;
            // A null destination is set to the source instance itself, not to a copy.
            TableOperations.CopyDataSet(dsSource, ref dsNone);
            Assert.Same(dsSource, dsNone);

            DataTable dtTyped = new DataTable("Typed");
            dtTyped.Columns.Add("Id", typeof(int));
            dtTyped.PrimaryKey = new[] { dtTyped.Columns["Id"] };
            dtTyped.Rows.Add(5);
            DataTable dtCopy = new DataTable();
            // Rows.Find needs a primary key, so CopyTable must carry the key and the int column
            // type into the empty table.
            TableOperations.CopyTable(dtTyped, dtCopy);
            Assert.Equal(5, dtCopy.Rows.Find(5)["Id"]);
        }

        [Fact]
        public void AppendAndSelectDistinctKeepOneRowPerDistinctValues()
        {
            DataTable dtTable = MakeTable("T", "A,B,C", "a,bc,1", "ab,c,2", "a,bc,3");
            // The rows a,bc and ab,c must stay distinct although their values read the same end to
            // end. The two a,bc rows collapse to one, and only the chosen columns are kept.
            DataTable dtDistinct = TableOperations.SelectDistinct(dtTable, new[] { "A", "B" });
            Assert.Equal(2, dtDistinct.Columns.Count);
            Assert.Equal(new[] { "a", "ab" }, Values(dtDistinct, "A"));
            // An empty column list gives null.
            Assert.Null(TableOperations.SelectDistinct(dtTable, new string[0]));
            // A, a and A collapse to one row, so distinct values are compared without regard to
            // case.
            Assert.Single(TableOperations.SelectDistinct(MakeTable("T", "N", "A", "a", "A"), new[] { "N" }).Rows.Cast<DataRow>());

            DataTable dtOne = MakeTable("T", "Name", "x", "y");
            DataTable dtTwo = MakeTable("T", "Name", "y", "z");
            // Append keeps all four rows, with y twice; with false the repeated y is dropped.
            Assert.Equal(4, TableOperations.Append(dtOne, dtTwo).Rows.Count);
            Assert.Equal(new[] { "x", "y", "z" }, Values(TableOperations.Append(dtOne, dtTwo, false), "Name"));

            DataTable dtRef = dtTable.Copy();
            // The ref form replaces the table with one holding only column A and its distinct
            // values, and case-differing values again give one row.
            TableOperations.SelectDistinctWithRef(ref dtRef, new[] { "A" });
            Assert.Equal("A", Assert.Single(dtRef.Columns.Cast<DataColumn>()).ColumnName);
            Assert.Equal(new[] { "a", "ab" }, Values(dtRef, "A"));
            DataTable dtCases = MakeTable("T", "N", "A", "a", "A");
            TableOperations.SelectDistinctWithRef(ref dtCases, new[] { "N" });
            Assert.Single(dtCases.Rows.Cast<DataRow>());
        }

        [Fact]
        public void JoinAndLeftOuterJoinOnACommonColumn()
        {
            DataTable dtOne = MakeTable("One", "Id,Name", "1,a", "2,b", "3,c");
            DataTable dtTwo = MakeTable("Two", "Id,Score", "1,10", "1,11", "2,20");

            // Each left row is paired with every matching right row, so Id 1 yields two rows, 10
            // and 11, both with Name a, and Id 3 yields none.
            DataTable dtJoin = TableOperations.Join(dtOne, dtTwo, "Id", true);
            Assert.Equal(new[] { "10", "11", "20" }, Values(dtJoin, "Score"));
            Assert.Equal("a", dtJoin.Select("Score = '11'")[0]["Name"]);
            Assert.Equal(2, TableOperations.Join(dtOne, dtTwo, "Id", false).Rows.Count);

            // The outer join keeps Id 3 with a null Score, giving four rows.
            DataTable dtOuter = TableOperations.LeftOuterJoin(dtOne, dtTwo, "Id", true);
            Assert.Equal(4, dtOuter.Rows.Count);
            Assert.True(dtOuter.Select("Id = '3'")[0].IsNull("Score"));
            // Joining on Name, which Two lacks, gives null.
            Assert.Null(TableOperations.Join(dtOne, dtTwo, "Name", true));
        }

        [Fact]
        public void RowAndTableHelpers()
        {
            DataTable dtParent = MakeTable("P", "Name", "o'brien", "x");
            DataTable dtChild = MakeTable("C", "Name,Size", "o'brien,1", "y,2", "x,3");
            // TrimTable keeps only child rows whose Name appears in the parent, so y is dropped.
            // The apostrophe in o'brien makes the test cover values that contain quotes.
            TableOperations.TrimTable(dtParent, ref dtChild, "Name");
            Assert.Equal(new[] { "o'brien", "x" }, Values(dtChild, "Name"));

            DataTable dtMatching = TableOperations.CopyMatchingRows("o'brien", "Name", dtChild);
            Assert.Equal("1", Assert.Single(dtMatching.Rows.Cast<DataRow>())["Size"]);
            // A null source table gives null.
            Assert.Null(TableOperations.CopyMatchingRows("x", "Name", null));

            DataTable dtTarget = MakeTable("Target", "Name");
            // The target lacks Size, so ImportWithColumns must add that column before the row's
            // value can be read.
            TableOperations.ImportWithColumns(ref dtTarget, dtChild.Rows[0]);
            Assert.Equal("1", dtTarget.Rows[0]["Size"]);
            DataTable dtNumbers = new DataTable();
            dtNumbers.Columns.Add("Count", typeof(int));
            dtNumbers.Rows.Add(7);
            DataTable dtImported = new DataTable();
            // An empty target takes the int column with its type, so the value reads back as the
            // int 7.
            TableOperations.ImportWithColumns(ref dtImported, dtNumbers.Rows[0]);
            Assert.Equal(7, dtImported.Rows[0]["Count"]);

            // dtTarget has Size only because of the import above; the clone copies the listed
            // columns from row y,2 into a new target row.
            DataRow drClone = TableOperations.createRowClone(dtChild.Rows[1], dtTarget.NewRow(), dtChild.Columns);
            Assert.Equal("3", drClone["Size"]);

            DataRow drRow = dtTarget.Rows[0];
            // The row's table has no Added column, so the call must add one before setting the
            // value, which is read back through the table.
            TableOperations.AddValueToDataRow(ref drRow, "Added", "v");
            Assert.Equal("v", dtTarget.Rows[0]["Added"]);

            DataSet dsData = new DataSet();
            TableOperations.AddTableToDataSet(ref dsData, "Empty");
            // Adding a name already present must not add a second table.
            TableOperations.AddTableToDataSet(ref dsData, "Empty");
            Assert.Equal("Empty", Assert.Single(dsData.Tables.Cast<DataTable>()).TableName);
        }
    }
}
