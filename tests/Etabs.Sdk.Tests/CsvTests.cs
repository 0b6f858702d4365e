/*
 * Checks Csv.Write and Csv.Read together. Tables written with a comma or semicolon separator must
 * read back unchanged, a missing file must read as an empty table, and blank lines and padding
 * must be dropped on reading.
 */
using System.IO;
using Xunit;

namespace Etabs.Sdk.Tests
{
    public class CsvTests
    {
        /// <summary>
        /// Each field holds a separator, a quote or both, so it only survives the round trip if
        /// Write quotes and escapes it.
        /// </summary>
        private static readonly string[] Tricky = { "a,b", "say \"hi\"", "x;y" };

        private static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
        }

        [Theory]
        [InlineData(',')]
        [InlineData(';')]
        public void TablesRoundTrip(char separator)
        {
            string path = TempFile();
            try
            {
                var table = new Table("t", new[] { "Name", "Note;s", "Value" });
                table.AddRow(Tricky);
                table.AddRow("plain", "", "1.5");
                // Line breaks inside a field, including an empty line, must stay within one quoted
                // field.
                table.AddRow("two\nlines", "\"q\"\n\nx", "2");
                Csv.Write(path, table, separator);
                var back = Csv.Read(path, separator);

                Assert.Equal(table.Columns, back.Columns);
                Assert.Equal(table.Rows, back.Rows);

                // A ResultTable can be written too, and the number 2.5 reads back as the text
                // "2.5".
                var result = new ResultTable("r", "Name", "Value").AddRow(Tricky[0], Tricky[1]).AddRow("x;y", 2.5);
                Csv.Write(path, result, separator);
                back = Csv.Read(path, separator);

                Assert.Equal(result.Columns, back.Columns);
                Assert.Equal(new[] { Tricky[0], Tricky[1] }, back.Rows[0]);
                Assert.Equal(new[] { "x;y", "2.5" }, back.Rows[1]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AMissingFileGivesAnEmptyTableNamedAfterIt()
        {
            // Reading a path whose folder does not exist returns an empty table named after the
            // file without its extension, instead of throwing.
            var table = Csv.Read(Path.Combine(Path.GetTempPath(), "no-such-dir", "drifts.csv"));

            Assert.Equal("drifts", table.Name);
            Assert.Empty(table.Columns);
            Assert.Equal(0, table.RowCount);
        }

        [Fact]
        public void BlankLinesAreSkippedAndFieldsTrimmed()
        {
            string path = TempFile();
            try
            {
                // Empty and space-only lines are skipped, spaces around fields are trimmed, quotes
                // are removed, and a trailing empty field is kept.
                File.WriteAllText(path, "Story,Drift\n\n S1 , \"0.004\"\n   \nS2,\n");
                var table = Csv.Read(path);

                Assert.Equal(2, table.RowCount);
                Assert.Equal(new[] { "S1", "0.004" }, table.Rows[0]);
                Assert.Equal(new[] { "S2", "" }, table.Rows[1]);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
