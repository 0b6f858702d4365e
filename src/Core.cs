using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Etabs.Sdk
{
    /// <summary>
    /// Data a Control needs to do its job.
    /// </summary>
    public class ControlContext
    {
        /// <summary>
        /// Used both as a setting key and as an input name; Code2800Edition reads the setting
        /// first.
        /// </summary>
        public const string Code2800EditionKey = "Code2800Edition";

        public string ModelPath { get; set; }
        public string OutputFolder { get; set; }
        public IDictionary<string, object> Settings { get; set; }

        /// <summary>Values of the check's declared inputs, keyed by the input's <c>name</c>.</summary>
        public IDictionary<string, object> Inputs { get; set; }
        public Action<string> Logger { get; set; }

        public IEtabs Etabs { get; set; }
        public ICad Cad { get; set; }

        /// <summary>
        /// Settings and Inputs start empty but can be set to null; every reader below treats null
        /// as empty.
        /// </summary>
        public ControlContext()
        {
            Settings = new Dictionary<string, object>();
            Inputs = new Dictionary<string, object>();
        }

        public void Log(string message)
        {
            // With no Logger set, messages are dropped; a null message is logged as empty text.
            if (Logger != null) Logger(message ?? "");
        }

        /// <summary>True when the input was provided (a non-null value).</summary>
        public bool HasInput(string name)
        {
            object v;
            // An input that is present with a null value counts as not provided.
            return Inputs != null && !string.IsNullOrWhiteSpace(name)
            && Inputs.TryGetValue(name, out v) && v != null;
        }

        /// <summary>The raw value of an input, or null when it wasn't provided.</summary>
        public object Input(string name)
        {
            if (Inputs == null || string.IsNullOrWhiteSpace(name)) return null;
            object v;
            return Inputs.TryGetValue(name, out v) ? v : null;
        }

        /// <summary>An input as a number, or <paramref name="fallback"/> when missing or not numeric.</summary>
        public double InputNumber(string name, double fallback = 0)
        {
            object v = Input(name);
            if (v == null) return fallback;
            // Only double and int return directly; any other type, such as float, long or decimal,
            // is turned into invariant text and parsed.
            if (v is double) return (double)v;
            if (v is int) return (int)v;
            double d;
            string s = Convert.ToString(v, CultureInfo.InvariantCulture);
            // NumberStyles.Any accepts thousands separators, so "1,234" gives 1234. A bool gives
            // "True", which fails to parse and returns the fallback.
            if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return d;
            return fallback;
        }

        /// <summary>An input as text (invariant culture).</summary>
        public string InputText(string name, string fallback = "")
        {
            object v = Input(name);
            if (v == null) return fallback;
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>A table input's result, or null when there isn't one.</summary>
        public ResultTable InputTable(string name)
        {
            return Input(name) as ResultTable;
        }

        /// <summary>A setting value as a number, or <paramref name="fallback"/> when missing.</summary>
        public double GetNumber(string key, double fallback = 0)
        {
            object v;
            // Same conversion rules as InputNumber, but reading Settings.
            if (Settings == null || !Settings.TryGetValue(key, out v) || v == null) return fallback;
            if (v is double) return (double)v;
            if (v is int) return (int)v;
            double d;
            string s = Convert.ToString(v, CultureInfo.InvariantCulture);
            if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return d;
            return fallback;
        }

        /// <summary>A setting value as text, or <paramref name="fallback"/> when missing.</summary>
        public string GetText(string key, string fallback = "")
        {
            object v;
            if (Settings == null || !Settings.TryGetValue(key, out v) || v == null) return fallback;
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>A setting value as a bool, or <paramref name="fallback"/> when missing.</summary>
        public bool GetBool(string key, bool fallback = false)
        {
            object v;
            if (Settings == null || !Settings.TryGetValue(key, out v) || v == null) return fallback;
            if (v is bool) return (bool)v;
            // A present value that isn't a bool or one of "true", "1" or "yes" (any case, trimmed)
            // gives false, not the fallback.
            string s = Convert.ToString(v, CultureInfo.InvariantCulture).Trim().ToLowerInvariant();
            return s == "true" || s == "1" || s == "yes";
        }

        /// <summary>
        /// The Standard 2800 edition the run should use, read from the setting
        /// "Code2800Edition" and, when that isn't 4 or 5, from the input of the same name.
        /// Anything other than 4 falls back to 5.
        /// </summary>
        public int Code2800Edition
        {
            get
            {
                // Math.Round rounds halves to even, so 4.5 becomes 4 and 5.5 becomes 6.
                int v = (int)Math.Round(GetNumber(Code2800EditionKey, 0));
                // The input is read only when the setting is missing or isn't 4 or 5; for example,
                // setting 3 with input 4 yields 4.
                if (v != 4 && v != 5) v = (int)Math.Round(InputNumber(Code2800EditionKey, 0));
                // Any other result, such as 0 when both are missing or 6, becomes 5.
                return v == 4 ? 4 : 5;
            }
        }

        /// <summary>Shortcut for <c>Code2800Edition == 4</c>.</summary>
        public bool Is2800Edition4
        {
            get { return Code2800Edition == 4; }
        }

        /// <summary>A setting value as a list of strings, or an empty one when missing.</summary>
        public IList<string> GetList(string key)
        {
            var result = new List<string>();
            object v;
            if (Settings == null || !Settings.TryGetValue(key, out v) || v == null) return result;
            var enumerable = v as System.Collections.IEnumerable;
            // A string is itself enumerable (of chars), so it is excluded here and taken as one
            // item.
            if (enumerable != null && !(v is string))
            {
                foreach (var item in enumerable)
                {
                    // Null items are skipped; the rest become invariant text, so 2.5 gives "2.5".
                    if (item != null) result.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
                }
                return result;
            }
            string s = Convert.ToString(v, CultureInfo.InvariantCulture);
            // A blank scalar gives an empty list rather than one blank item.
            if (!string.IsNullOrWhiteSpace(s)) result.Add(s);
            return result;
        }
    }

    /// <summary>
    /// What a Control returns.
    ///
    /// Passed = did the check pass; Summary = one-liner; Tables/Messages/Report/Values =
    /// optional rich output.
    /// </summary>
    public class ControlResult
    {
        public bool Passed { get; set; }
        public string Summary { get; set; }
        public List<ResultTable> Tables { get; set; }
        public List<string> Messages { get; set; }
        public Report Report { get; set; }
        public Dictionary<string, object> Values { get; set; }

        /// <summary>
        /// The collections start empty so the chaining helpers can add without null checks; Report
        /// stays null until BeginReport.
        /// </summary>
        public ControlResult()
        {
            Tables = new List<ResultTable>();
            Messages = new List<string>();
            Values = new Dictionary<string, object>();
        }

        public static ControlResult Ok(string summary)
        {
            return new ControlResult { Passed = true, Summary = summary };
        }

        public static ControlResult Failed(string summary)
        {
            return new ControlResult { Passed = false, Summary = summary };
        }

        public ControlResult AddMessage(string message)
        {
            // Blank messages are dropped.
            if (!string.IsNullOrWhiteSpace(message)) Messages.Add(message);
            return this;
        }

        public ControlResult AddTable(ResultTable table)
        {
            if (table != null) Tables.Add(table);
            return this;
        }

        public ControlResult Set(string name, object value)
        {
            // A null value is ignored; it does not remove an earlier entry under the same name.
            if (string.IsNullOrWhiteSpace(name) || value == null) return this;
            if (Values == null) Values = new Dictionary<string, object>();
            // Names are trimmed, so " Ratio" and "Ratio" share one slot and the last write wins.
            Values[name.Trim()] = value;
            return this;
        }

        /// <summary>Start writing a styled report of this check's work.</summary>
        public Report BeginReport()
        {
            // Repeated calls return the same report, so blocks added earlier are kept.
            if (Report == null) Report = new Report();
            return Report;
        }
    }

    /// <summary>Named table of a check's results.</summary>
    public class ResultTable
    {
        public string Title { get; set; }
        public List<string> Columns { get; set; }
        public List<List<string>> Rows { get; set; }

        public ResultTable()
        {
            Columns = new List<string>();
            Rows = new List<List<string>>();
        }

        public ResultTable(string title, params string[] columns)
        {
            Title = title;
            Columns = new List<string>(columns ?? new string[0]);
            Rows = new List<List<string>>();
        }

        /// <summary>Add a row (values converted to text).</summary>
        public ResultTable AddRow(params object[] cells)
        {
            var row = new List<string>();
            // A null array adds an empty row. Null cells become "" and numbers use invariant
            // culture, so 0.5 stays "0.5". Rows may be shorter than Columns.
            foreach (var c in cells ?? new object[0])
                row.Add(c == null ? "" : Convert.ToString(c, CultureInfo.InvariantCulture));
            Rows.Add(row);
            return this;
        }

        public int RowCount
        {
            get { return Rows == null ? 0 : Rows.Count; }
        }

        /// <summary>Index of <paramref name="column"/> (case-insensitive), or -1 if missing.</summary>
        public int IndexOf(string column)
        {
            if (Columns == null) return -1;
            // The match ignores case; with duplicate headers the first one wins.
            for (int i = 0; i < Columns.Count; i++)
                if (string.Equals(Columns[i], column, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }

        public bool Has(string column)
        {
            return IndexOf(column) >= 0;
        }

        /// <summary>Cell text at <paramref name="row"/>/<paramref name="column"/>, or "" if missing.</summary>
        public string Get(int row, string column)
        {
            if (Rows == null || row < 0 || row >= Rows.Count) return "";
            int c = IndexOf(column);
            if (c < 0) return "";
            var r = Rows[row];
            // Rows shorter than the header, and null rows, read as empty text instead of throwing.
            return r == null || c >= r.Count ? "" : (r[c] ?? "");
        }

        /// <summary>Cell parsed as double (invariant culture) or fallback.</summary>
        public double GetNumber(int row, string column, double fallback = 0)
        {
            string s = Get(row, column).Trim();
            // Blank cells give the fallback, as do cells that don't parse.
            if (s.Length == 0) return fallback;
            double d;
            if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return d;
            return fallback;
        }
    }

    /// <summary>Named table of results from ETABS.</summary>
    public class Table
    {
        public string Name { get; set; }
        public List<string> Columns { get; private set; }
        public List<string[]> Rows { get; private set; }

        /// <summary>
        /// Columns and Rows are never null here, so unlike ResultTable the members below need no
        /// null checks.
        /// </summary>
        public Table()
        {
            Columns = new List<string>();
            Rows = new List<string[]>();
        }

        public Table(string name, IEnumerable<string> columns) : this()
        {
            Name = name;
            if (columns != null) Columns.AddRange(columns);
        }

        public int RowCount
        {
            get { return Rows.Count; }
        }

        /// <summary>Index of <paramref name="column"/> (case-insensitive), or -1 if missing.</summary>
        public int IndexOf(string column)
        {
            for (int i = 0; i < Columns.Count; i++)
                if (string.Equals(Columns[i], column, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }

        public bool Has(string column)
        {
            return IndexOf(column) >= 0;
        }

        /// <summary>Cell text at <paramref name="row"/>/<paramref name="column"/>, or "" if missing.</summary>
        public string Get(int row, string column)
        {
            if (row < 0 || row >= Rows.Count) return "";
            int c = IndexOf(column);
            if (c < 0) return "";
            var r = Rows[row];
            // Rows shorter than the header read as empty text.
            return c >= r.Length ? "" : (r[c] ?? "");
        }

        /// <summary>Cell parsed as double (invariant culture) or fallback.</summary>
        public double GetNumber(int row, string column, double fallback = 0)
        {
            string s = Get(row, column).Trim();
            if (s.Length == 0) return fallback;
            double d;
            if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return d;
            return fallback;
        }

        public void AddRow(params string[] cells)
        {
            // The array is stored as given, not copied; a null array becomes an empty row.
            Rows.Add(cells ?? new string[0]);
        }

        /// <summary>Rows matched by a row-index predicate (subset share columns).</summary>
        public Table Where(Func<int, bool> rowFilter)
        {
            // The subset copies the column list but shares the row arrays with this table, so
            // editing a cell in one shows in the other.
            var sub = new Table(Name, Columns);
            for (int r = 0; r < Rows.Count; r++)
                if (rowFilter(r)) sub.Rows.Add(Rows[r]);
            return sub;
        }

        /// <summary>Distinct, non-empty values in a column, in first-seen order.</summary>
        public IList<string> Distinct(string column)
        {
            var list = new List<string>();
            for (int r = 0; r < Rows.Count; r++)
            {
                string v = Get(r, column);
                // The comparison is ordinal and case-sensitive, so "A" and "a" both appear; empty
                // cells are skipped. The cost grows with the square of the number of distinct
                // values.
                if (v.Length > 0 && !list.Contains(v)) list.Add(v);
            }
            return list;
        }

        /// <summary>Copy into a ResultTable (titled <paramref name="title"/>, else Name).</summary>
        public ResultTable ToResultTable(string title = null)
        {
            // Only a null title falls back to Name; an empty title is kept.
            var rt = new ResultTable { Title = title ?? Name };
            rt.Columns.AddRange(Columns);
            // Each row is copied into a new list, so the result can be edited without touching
            // this table.
            foreach (var r in Rows) rt.Rows.Add(new List<string>(r));
            return rt;
        }
    }

    /// <summary>Read and write .csv files.</summary>
    public static class Csv
    {
        public static Table Read(string path, char separator = ',')
        {
            // The table is named after the file even when the file is missing; in that case it
            // comes back empty instead of throwing.
            var result = new Table { Name = System.IO.Path.GetFileNameWithoutExtension(path) };
            if (!System.IO.File.Exists(path)) return result;
            var lines = new List<string>();
            foreach (string line in System.IO.File.ReadAllLines(path, System.Text.Encoding.UTF8))
            {
                // Write quotes a cell that holds a line break, so while the quotes read so far
                // are unbalanced the next line belongs to the same cell; it rejoins with "\n".
                if (lines.Count > 0 && lines[lines.Count - 1].Count(ch => ch == '"') % 2 == 1)
                    lines[lines.Count - 1] += "\n" + line;
                else lines.Add(line);
            }
            if (lines.Count == 0) return result;
            // The first line is always the header. Every later non-blank line becomes a row, and
            // row lengths are not checked against the header.
            result.Columns.AddRange(SplitLine(lines[0], separator));
            for (int i = 1; i < lines.Count; i++)
            {
                if (string.IsNullOrWhiteSpace(lines[i])) continue;
                result.Rows.Add(SplitLine(lines[i], separator));
            }
            return result;
        }

        public static void Write(string path, Table table, char separator = ',')
        {
            if (table == null) return;
            var sb = new System.Text.StringBuilder();
            sb.AppendLine(string.Join(separator.ToString(), table.Columns.Select(Quote)));
            foreach (var row in table.Rows)
                sb.AppendLine(string.Join(separator.ToString(), row.Select(Quote)));
            // Encoding.UTF8 writes a byte order mark, which File.ReadAllLines in Read detects and
            // strips, so the first header keeps its name. Any existing file is overwritten.
            System.IO.File.WriteAllText(path, sb.ToString(), System.Text.Encoding.UTF8);
        }

        public static void Write(string path, ResultTable table, char separator = ',')
        {
            if (table == null) return;
            var sb = new System.Text.StringBuilder();
            sb.AppendLine(string.Join(separator.ToString(), table.Columns.Select(Quote)));
            foreach (var row in table.Rows)
                sb.AppendLine(string.Join(separator.ToString(), row.Select(Quote)));
            System.IO.File.WriteAllText(path, sb.ToString(), System.Text.Encoding.UTF8);
        }

        private static string Quote(string value)
        {
            if (value == null) return "";
            // A value is quoted when it holds a comma, quote, line break or semicolon, whatever
            // the separator, so the output works with either ',' or ';'.
            if (value.IndexOfAny(new[] { ',', '"', '\n', '\r', ';' }) < 0) return value;
            // Inner quotes are doubled: a"b is written as "a""b".
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        private static string[] SplitLine(string line, char separator)
        {
            var fields = new List<string>();
            var current = new System.Text.StringBuilder();
            bool inQuotes = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"')
                {
                    // Inside quotes, a doubled quote stands for one literal quote, and both
                    // characters are consumed.
                    if (inQuotes && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        current.Append('"');
                        i++;
                    }
                    else inQuotes = !inQuotes;
                }
                else if (c == separator && !inQuotes)
                {
                    // Fields are trimmed after their quotes are removed, so spaces at the edges of
                    // a quoted value are lost too; "a,b", c gives a,b and c.
                    fields.Add(current.ToString().Trim());
                    current.Length = 0;
                }
                else
                {
                    current.Append(c);
                }
            }
            // The last field is always added, so "a," gives two fields, the second one empty.
            fields.Add(current.ToString().Trim());
            return fields.ToArray();
        }
    }

    /// <summary>
    /// A styled report that any check can build while it explains itself.
    ///
    /// Build it by chaining the methods below onto a check's result:
    /// <code>
    ///   ControlResult.Ok("…")
    ///       .BeginReport()
    ///       .SetProject("پروژه نمونه")
    ///       .Indicator("هسته اصلی", "Ix = 2.1e8 cm4  |  Iy = 1.8e8 cm4")
    ///       .Indicator("ضریب Kz", "5.0", "pass")
    ///       .Section("بخش ۱: پایداری کلی")
    ///         .Paragraph("بررسی پایداری کلی براساس دستورالعمل:")
    ///         .Note("نسبت پایداری Ω... باید باشد", "info")
    ///         .Table(reportTable)
    ///       .EndSection()
    ///       .Attachment("1-UT.png", pngPath);
    /// </code>
    /// Every method returns the report so the calls chain.
    /// </summary>
    public class Report
    {
        public string Subtitle { get; set; }
        public string Project { get; set; }
        public string EtabsFile { get; set; }
        public string Engineer { get; set; }
        public string Headline { get; set; }
        public string Status { get; set; }
        public List<string> SummaryParagraphs { get; set; }
        public List<ReportIndicator> Indicators { get; set; }
        public List<ReportBlock> Blocks { get; set; }
        public List<ReportFile> Attachments { get; set; }

        public Report()
        {
            SummaryParagraphs = new List<string>();
            Indicators = new List<ReportIndicator>();
            Blocks = new List<ReportBlock>();
            Attachments = new List<ReportFile>();
        }

        /// <summary>Small line just under the title.</summary>
        public Report SetSubtitle(string text) { Subtitle = text; return this; }

        /// <summary>معرفی پروژه — project name.</summary>
        public Report SetProject(string text) { Project = text; return this; }

        /// <summary>نام فایل اجرایی ETABS — model file path.</summary>
        public Report SetEtabsFile(string text) { EtabsFile = text; return this; }

        /// <summary>نام مهندس طراح — engineer's name.</summary>
        public Report SetEngineer(string text) { Engineer = text; return this; }

        /// <summary>The one-line verdict, with an optional status.</summary>
        public Report SetHeadline(string text, string status = null)
        {
            Headline = text;
            // A blank status leaves the earlier Status in place.
            if (!string.IsNullOrWhiteSpace(status)) Status = status;
            return this;
        }

        /// <summary>Set the page-wide status, for example "pass", "fail", "warning" or "neutral".</summary>
        public Report SetStatus(string status)
        {
            Status = status;
            return this;
        }

        /// <summary>A paragraph of the top summary panel.</summary>
        public Report SummaryParagraph(string text)
        {
            if (!string.IsNullOrWhiteSpace(text)) SummaryParagraphs.Add(text);
            return this;
        }

        /// <summary>A key–value pill of a computed value (for example "پریود اصلی ساختمان"). Keep them short.</summary>
        public Report Indicator(string key, object value, string status = null)
        {
            // The value is turned into invariant text now; null becomes empty.
            Indicators.Add(new ReportIndicator { Key = key, Value = ToText(value), Status = status });
            return this;
        }

        /// <summary>Open a section. Close it with <c>EndSection</c>.</summary>
        public Report Section(string title, int level = 1)
        {
            // Sections are flat marker blocks. Nesting comes only from pairing each Section with a
            // later EndSection, and nothing checks that the pairs balance.
            Blocks.Add(new ReportBlock { Kind = "section", Title = title, Level = level });
            return this;
        }

        /// <summary>Close the section opened with <c>Section</c>.</summary>
        public Report EndSection()
        {
            Blocks.Add(new ReportBlock { Kind = "endSection" });
            return this;
        }

        /// <summary>Flowing text. Use <paramref name="bold"/> for a lead-in sentence.</summary>
        public Report Paragraph(string text, bool bold = false)
        {
            Blocks.Add(new ReportBlock { Kind = "paragraph", Text = text, Bold = bold });
            return this;
        }

        /// <summary>A cited extract from the criterion itself.</summary>
        public Report Quote(string text)
        {
            Blocks.Add(new ReportBlock { Kind = "quote", Text = text });
            return this;
        }

        /// <summary>
        /// A citation line: the standard, edition and clause behind the check.
        /// </summary>
        public Report Reference(string text)
        {
            Blocks.Add(new ReportBlock { Kind = "reference", Text = text });
            return this;
        }

        /// <summary>An emphasised note (limitation, exception, assumption). <paramref name="type"/> is "info", "pass", "warning" or "fail"; <paramref name="title"/> is an optional heading.</summary>
        public Report Note(string text, string type = "info", string title = null)
        {
            Blocks.Add(new ReportBlock { Kind = "note", Text = text, NoteType = type, Title = title });
            return this;
        }

        /// <summary>A displayed formula with an optional description.</summary>
        public Report Formula(string formula, string description = null)
        {
            Blocks.Add(new ReportBlock { Kind = "formula", Text = formula, Description = description });
            return this;
        }

        /// <summary>An image by its file path, with an optional caption and width.</summary>
        public Report Image(string imagePath, string caption = null, int width = 400)
        {
            Blocks.Add(new ReportBlock { Kind = "image", Path = imagePath, Title = caption, Width = width });
            return this;
        }

        /// <summary>A data table from ReportTable.</summary>
        public Report Table(ReportTable table)
        {
            // A null table is skipped, which also covers From returning null for a null
            // ResultTable.
            if (table != null) Blocks.Add(new ReportBlock { Kind = "table", Table = table });
            return this;
        }

        /// <summary>
        /// A data table copied from one of the result's own <c>ResultTable</c>s.
        /// </summary>
        public Report Table(ResultTable table)
        {
            return Table(ReportTable.From(table));
        }

        /// <summary>Add an attachment (for example an exported PNG).</summary>
        public Report Attachment(string fileName, string filePath, string description = null)
        {
            Attachments.Add(new ReportFile { FileName = fileName, FilePath = filePath, Description = description });
            return this;
        }

        /// <summary>
        /// Shared by Indicator, ReportTable.AddRow and ReportCell.If so every value renders the
        /// same way, for example 0.25 as "0.25" in any culture.
        /// </summary>
        internal static string ToText(object value)
        {
            if (value == null) return "";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// One entry of Report.Blocks; Kind selects which of the other fields apply, for example Path
    /// and Width only for "image".
    /// </summary>
    public class ReportBlock
    {
        public string Kind { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Level { get; set; }
        public bool Bold { get; set; }
        public string NoteType { get; set; }
        public string Path { get; set; }
        public int Width { get; set; }
        public ReportTable Table { get; set; }

        public ReportBlock()
        {
            // These match the defaults of Section and Image, so blocks built directly behave like
            // those built through Report.
            Level = 1;
            Width = 400;
        }
    }

    public class ReportTable
    {
        public string Title { get; set; }
        public string CaptionPosition { get; set; }
        public string Above { get; set; }
        public string Below { get; set; }
        public List<string> Columns { get; set; }
        public List<List<ReportCell>> Rows { get; set; }
        public List<int> Widths { get; set; }

        public ReportTable()
        {
            Columns = new List<string>();
            Rows = new List<List<ReportCell>>();
            // Captions go above the table unless CaptionAtBottom is called.
            CaptionPosition = "top";
        }

        public ReportTable(string title, params string[] columns) : this()
        {
            Title = title;
            if (columns != null) Columns.AddRange(columns);
        }

        /// <summary>Each cell may be a ReportCell (for coloured/bold cells) or any other value (which becomes text).</summary>
        public ReportTable AddRow(params object[] cells)
        {
            var row = new List<ReportCell>();
            // ReportCell values keep their status and bold flag; anything else becomes plain text,
            // and null becomes empty.
            foreach (var c in cells ?? new object[0])
                row.Add(c is ReportCell rc ? rc : new ReportCell(Report.ToText(c)));
            Rows.Add(row);
            return this;
        }

        /// <summary>Column width ratios by column, for example 1, 2, 2.</summary>
        public ReportTable SetWidths(params int[] ratios)
        {
            // Passing null clears the widths; the ratios are copied and not checked against the
            // column count.
            Widths = ratios == null ? null : new List<int>(ratios);
            return this;
        }

        /// <summary>Sentence shown above the table.</summary>
        public ReportTable DescribeAbove(string text)
        {
            Above = text;
            return this;
        }

        /// <summary>Sentence shown below the table.</summary>
        public ReportTable DescribeBelow(string text)
        {
            Below = text;
            return this;
        }

        /// <summary>Caption under the table instead of over it.</summary>
        public ReportTable CaptionAtBottom()
        {
            CaptionPosition = "bottom";
            return this;
        }

        /// <summary>Copy a result's own table — its title, header and cells.</summary>
        public static ReportTable From(ResultTable source)
        {
            if (source == null) return null;
            var t = new ReportTable { Title = source.Title };
            if (source.Columns != null) t.Columns.AddRange(source.Columns);
            if (source.Rows != null)
            {
                foreach (var row in source.Rows)
                {
                    var cells = new List<ReportCell>();
                    // A null source row becomes an empty row; cells copy text only, with no
                    // status.
                    if (row != null) foreach (var c in row) cells.Add(new ReportCell(c));
                    t.Rows.Add(cells);
                }
            }
            return t;
        }
    }

    public class ReportCell
    {
        public string Text { get; set; }
        public string Status { get; set; }
        public bool Bold { get; set; }

        public ReportCell() { }
        public ReportCell(string text) { Text = text; }
        public ReportCell(string text, string status) { Text = text; Status = status; }

        /// <summary>A cell coloured for a Pass/Fail/Warning verdict.</summary>
        public static ReportCell Pass(string text = "قبول") { return new ReportCell(text, "pass"); }
        public static ReportCell Fail(string text = "مردود") { return new ReportCell(text, "fail"); }
        public static ReportCell Warn(string text = "هشدار") { return new ReportCell(text, "warning"); }
        public static ReportCell Strong(string text) { return new ReportCell(text) { Bold = true }; }

        /// <summary>Value marked pass or fail according to <paramref name="ok"/>.</summary>
        public static ReportCell If(bool ok, object value) { return new ReportCell(Report.ToText(value), ok ? "pass" : "fail"); }
    }

    public class ReportIndicator
    {
        public string Key { get; set; }
        public string Value { get; set; }
        /// <summary>"pass", "fail", "warning" or "neutral" to colour the pill, or leave blank.</summary>
        public string Status { get; set; }
    }

    public class ReportFile
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string Description { get; set; }
    }
}
