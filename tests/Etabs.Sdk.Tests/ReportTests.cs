/*
 * Checks how a Report is built by chaining, with every call returning the same report. Section
 * content becomes ordered blocks. Numeric values turn into invariant-culture text, with optional
 * pass or fail statuses.
 */
using System.Linq;
using Xunit;

namespace Etabs.Sdk.Tests
{
    public class ReportTests
    {
        [Fact]
        public void ChainedCallsAddBlocksInOrder()
        {
            var report = ControlResult.Ok("fine").BeginReport()
                .SetProject("Tower")
                .SetHeadline("All stories pass", "pass")
                .Indicator("Max drift", 0.004)
                .Section("Drift", 2)
                    .Paragraph("Lead", true)
                    .Quote("q")
                    .Reference("Standard 2800, 4th edition")
                    .Note("n", "warning", "Heads up")
                    .Formula("Δ ≤ 0.02", "limit")
                    .Image("a.png", "caption")
                    .Table(new ReportTable("t", "A"))
                .EndSection()
                .Attachment("a.png", "/tmp/a.png");

            // Project, headline, indicator and attachment calls add no blocks. The list holds just
            // the section, its content calls, and a closing endSection block.
            Assert.Equal(new[] { "section", "paragraph", "quote", "reference", "note", "formula", "image", "table", "endSection" },
                report.Blocks.Select(b => b.Kind));
            Assert.Equal(2, report.Blocks[0].Level);
            Assert.Equal("Drift", report.Blocks[0].Title);
            Assert.Equal("pass", report.Status);
            Assert.Equal("a.png", Assert.Single(report.Attachments).FileName);
        }

        [Fact]
        public void TableFromAResultTableCopiesItAndSkipsNull()
        {
            var source = new ResultTable("Drifts", "Story", "Drift").AddRow("S1", 0.004);
            source.Rows.Add(null);
            // A null ResultTable adds no block, so only one table block remains.
            var report = new Report().Table(source).Table((ResultTable)null);

            var table = Assert.Single(report.Blocks).Table;
            Assert.Equal("Drifts", table.Title);
            Assert.Equal(source.Columns, table.Columns);
            Assert.Equal(new[] { "S1", "0.004" }, table.Rows[0].Select(c => c.Text));
            Assert.Null(table.Rows[0][0].Status);
            // A null source row becomes an empty row, and the columns are copied rather than
            // shared.
            Assert.Empty(table.Rows[1]);
            Assert.NotSame(source.Columns, table.Columns);
        }

        [Fact]
        public void ABlankHeadlineStatusKeepsTheEarlierStatus()
        {
            // A blank status passed with the headline leaves the status that was set earlier.
            var report = new Report().SetStatus("fail").SetHeadline("One story fails", " ");

            Assert.Equal("One story fails", report.Headline);
            Assert.Equal("fail", report.Status);
        }

        [Fact]
        public void ValuesBecomeInvariantText()
        {
            // French formatting would write a decimal comma, so "0.25" shows the conversion is
            // invariant.
            Culture.Under("fr-FR", () =>
            {
                var report = new Report().Indicator("Ratio", 0.25, "pass").Indicator("None", null);
                // If takes the pass or fail status from the condition and keeps the value as text.
                var cell = ReportCell.If(false, 1.5);

                Assert.Equal("0.25", report.Indicators[0].Value);
                Assert.Equal("pass", report.Indicators[0].Status);
                Assert.Equal("", report.Indicators[1].Value);
                Assert.Equal("1.5", cell.Text);
                Assert.Equal("fail", cell.Status);
                Assert.Equal("pass", ReportCell.If(true, "x").Status);
            });
        }

        [Fact]
        public void ReportTableAddRowKeepsReportCells()
        {
            var strong = ReportCell.Strong("S1");
            var table = new ReportTable("t", "Story", "Ratio", "Verdict", "Note")
                .AddRow(strong, 0.5, ReportCell.Fail(), null);

            var row = Assert.Single(table.Rows);
            Assert.Same(strong, row[0]);
            Assert.True(row[0].Bold);
            Assert.Equal("0.5", row[1].Text);
            Assert.Null(row[1].Status);
            Assert.Equal("fail", row[2].Status);
            Assert.Equal("", row[3].Text);
        }
    }
}
