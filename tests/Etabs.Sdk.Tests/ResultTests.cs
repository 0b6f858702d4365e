/*
 * Covers ControlResult, ResultTable and Table. Results collect messages, tables and named values
 * through chained calls that skip blank or null entries. Both table types look up columns ignoring
 * case, read missing cells as empty text, and parse numbers with a fallback. Table also filters
 * rows, lists distinct values and copies itself into a ResultTable.
 */
using System.Collections.Generic;
using Xunit;

namespace Etabs.Sdk.Tests
{
    public class ControlResultTests
    {
        [Fact]
        public void ReturnsAVerdictWithMessagesValuesAndTables()
        {
            var table = new ResultTable("Drifts", "Story");
            // Each call returns the same result, so the chain ends on the object that Failed
            // created.
            var result = ControlResult.Failed("2 stories fail")
                .AddMessage("Story 3 exceeds the limit")
                .AddTable(table)
                .Set("MaxDrift", 0.03);

            Assert.False(result.Passed);
            Assert.Equal("2 stories fail", result.Summary);
            Assert.Equal(new[] { "Story 3 exceeds the limit" }, result.Messages);
            Assert.Same(table, Assert.Single(result.Tables));
            Assert.Equal(0.03, result.Values["MaxDrift"]);
            Assert.True(ControlResult.Ok("fine").Passed);
        }

        [Fact]
        public void BlankMessagesNullValuesAndNullTablesAreIgnored()
        {
            // Keys are trimmed, so " Ratio " is stored as "Ratio". A null value neither replaces
            // nor removes it, and a blank key is ignored.
            var result = ControlResult.Ok("fine")
                .AddMessage(" ")
                .AddMessage(null)
                .AddTable(null)
                .Set(" Ratio ", 1)
                .Set("Ratio", null)
                .Set(" ", 2);

            Assert.Empty(result.Messages);
            Assert.Empty(result.Tables);
            Assert.Single(result.Values);
            Assert.Equal(1, result.Values["Ratio"]);
        }

        [Fact]
        public void BeginReportReturnsTheSameReport()
        {
            // No report exists until BeginReport is called. Later calls return that same report
            // with its blocks intact.
            var result = ControlResult.Ok("fine");
            Assert.Null(result.Report);
            var report = result.BeginReport().Paragraph("kept");

            Assert.Same(report, result.BeginReport());
            Assert.Same(report, result.Report);
            Assert.Single(report.Blocks);
        }
    }

    public class ResultTableTests
    {
        [Fact]
        public void BuildsAndReadsRows()
        {
            var table = new ResultTable("Drifts", "Story", "Drift")
                .AddRow("S1", 0.004)
                .AddRow("S2", 0.012);

            Assert.Equal(2, table.RowCount);
            Assert.Equal("S2", table.Get(1, "Story"));
            Assert.Equal(0.012, table.GetNumber(1, "Drift"));
        }

        [Fact]
        public void AddRowWritesInvariantTextAndNullAsEmpty()
        {
            Culture.Under("de-DE", () =>
            {
                // Under a German culture, numbers are still written as invariant text. Null cells
                // become empty, and a null row array adds an empty row.
                var table = new ResultTable("t", "a").AddRow(0.5, 1500.25, null, 3).AddRow(null);
                Assert.Equal(new[] { "0.5", "1500.25", "", "3" }, table.Rows[0]);
                Assert.Empty(table.Rows[1]);
            });
        }

        [Fact]
        public void LookupIgnoresCaseAndTheFirstDuplicateWins()
        {
            // The two headers differ only in case. Lookup ignores case and the first match wins,
            // so "STORY" reads the first cell.
            var table = new ResultTable("t", "Story", "STORY", "Drift").AddRow("first", "second");

            Assert.Equal(0, table.IndexOf("story"));
            Assert.True(table.Has("drift"));
            Assert.Equal("first", table.Get(0, "STORY"));
        }

        [Fact]
        public void ShortRowsAndMissingCellsReadAsEmpty()
        {
            // The row has no cell for B, and the added null row has no cells at all.
            var table = new ResultTable("t", "A", "B").AddRow("1");
            table.Rows.Add(null);

            Assert.Equal("", table.Get(0, "B"));
            Assert.Equal("", table.Get(0, "C"));
            Assert.Equal("", table.Get(1, "A"));
            // A row index past the end also reads as empty rather than throwing.
            Assert.Equal("", table.Get(5, "A"));
            Assert.Equal(-1, table.IndexOf("C"));
        }

        [Fact]
        public void GetNumberFallsBackOnBlankAndNonNumericCells()
        {
            // Blank and non-numeric cells give the fallback, and surrounding spaces are trimmed
            // before parsing.
            var table = new ResultTable("t", "A", "B", "C").AddRow(" ", "abc", " 2.5 ");

            Assert.Equal(9, table.GetNumber(0, "A", 9));
            Assert.Equal(9, table.GetNumber(0, "B", 9));
            Assert.Equal(2.5, table.GetNumber(0, "C", 9));
            Assert.Equal(9, table.GetNumber(0, "D", 9));
        }
    }

    public class TableTests
    {
        private static Table Stories()
        {
            // The fixture mixes case ("S1" and "s1"), includes an empty drift, and has a row
            // shorter than the columns.
            var table = new Table("Story Drifts", new[] { "Story", "Drift" });
            table.AddRow("S1", "0.004");
            table.AddRow("S2", "");
            table.AddRow("s1", "0.012");
            table.AddRow("S1");
            return table;
        }

        [Fact]
        public void ReadsCells()
        {
            var table = Stories();

            Assert.Equal(4, table.RowCount);
            Assert.Equal("s1", table.Get(2, "story"));
            Assert.Equal(0.012, table.GetNumber(2, "DRIFT"));
            // Row 1 has an empty drift, so the fallback 7 is returned.
            Assert.Equal(7, table.GetNumber(1, "Drift", 7));
            Assert.Equal("", table.Get(3, "Drift"));
            Assert.Equal("", table.Get(9, "Story"));
        }

        [Fact]
        public void WhereSharesTheRowArraysWithItsSource()
        {
            var table = Stories();
            // Rows 0 and 3 match, and the filtered table keeps the source name.
            var sub = table.Where(r => table.Get(r, "Story") == "S1");

            Assert.Equal("Story Drifts", sub.Name);
            Assert.Equal(2, sub.RowCount);
            // The filtered rows are the same arrays as the source's, so a write through the
            // filtered table shows in the source.
            sub.Rows[0][1] = "0.9";
            Assert.Equal("0.9", table.Get(0, "Drift"));
        }

        [Fact]
        public void DistinctKeepsFirstSeenOrderCaseSensitiveAndSkipsEmptyCells()
        {
            var table = Stories();

            // Distinct compares with case, so "s1" is kept separate. It also skips the empty drift
            // cell and the cell missing from the short row.
            Assert.Equal(new[] { "S1", "S2", "s1" }, table.Distinct("Story"));
            Assert.Equal(new[] { "0.004", "0.012" }, table.Distinct("Drift"));
        }

        [Fact]
        public void ToResultTableCopiesTheRows()
        {
            var table = Stories();
            var copy = table.ToResultTable();

            Assert.Equal("Story Drifts", copy.Title);
            Assert.Equal(table.Columns, copy.Columns);
            Assert.Equal(0.012, copy.GetNumber(2, "Drift"));
            // Changing the copy leaves the source untouched, so the row arrays are new.
            copy.Rows[0][0] = "changed";
            Assert.Equal("S1", table.Get(0, "Story"));
            // An empty title is kept as given. Only the call without a title takes the table name.
            Assert.Equal("", table.ToResultTable("").Title);
            Assert.Equal("Mine", table.ToResultTable("Mine").Title);
        }
    }
}
