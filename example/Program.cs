/*
 * Runs a story drift check from the command line. Main turns the arguments into a ControlContext.
 * StoryDriftControl.Run then reads a limit and a CSV of story drifts from that context and
 * compares each row against the limit. It fills a ControlResult with a verdict, messages, values,
 * a table, a written CSV file and a report, which Main prints. Run needs the CSV path stored under
 * "Table" and the limit under "Limit", and the process exit code carries the verdict.
 */
using System;
using System.IO;

namespace Etabs.Sdk.Example
{
    /// <summary>Story drift check: every story's drift in the CSV input "Table" stays within "Limit".</summary>
    public class StoryDriftControl : IControl
    {
        public ControlResult Run(ControlContext ctx)
        {
            // A missing limit reads as the fallback 0, so running without a limit argument ends in
            // the failed result below. The negated test also rejects NaN, which fails every
            // comparison.
            double limit = ctx.InputNumber("Limit", 0);
            if (!(limit > 0))
                return ControlResult.Failed("The input \"Limit\" is missing or not a positive number; no story was checked.");

            Table drifts = Csv.Read(ctx.InputText("Table"));
            var table = new ResultTable("Story drifts", "Story", "Drift", "Limit", "Result");
            var result = new ControlResult();
            int failing = 0;
            double largest = 0;
            for (int r = 0; r < drifts.RowCount; r++)
            {
                string story = drifts.Get(r, "Story");
                double drift = drifts.GetNumber(r, "Drift");
                // A drift equal to the limit passes. With a limit of 0.02, a drift of 0.02 passes
                // and 0.0201 fails.
                bool ok = drift <= limit;
                string verdict = ok ? "pass" : "fail";
                if (!ok)
                {
                    failing++;
                    result.AddMessage($"{story}: drift {drift} exceeds the limit {limit}.");
                }
                // The maximum starts from 0, so with no rows, or only negative drifts, MaxDrift
                // and the indicator both report 0.
                largest = Math.Max(largest, drift);
                table.AddRow(story, drift, limit, verdict);
                ctx.Log($"{story}: {drift} ({verdict})");
            }

            // With no rows, failing stays 0, so an empty or missing CSV gives a passing result.
            result.Passed = failing == 0;
            result.Summary = result.Passed
                ? $"All {drifts.RowCount} stories are within the drift limit {limit}."
                : $"{failing} of {drifts.RowCount} stories exceed the drift limit {limit}.";
            result.AddTable(table).Set("MaxDrift", largest).Set("FailingStories", failing);

            // A null output folder is combined as an empty string, which gives the bare file name
            // relative to the working directory.
            string csvPath = Path.Combine(ctx.OutputFolder ?? "", "story-drift.csv");
            Csv.Write(csvPath, table);
            ctx.Log("Wrote " + csvPath);

            string status = result.Passed ? "pass" : "fail";
            // The headline and indicator statuses follow the verdict. The edition in the reference
            // comes from the context's settings or inputs.
            result.BeginReport()
                .SetHeadline(result.Summary, status)
                .Indicator("Largest drift", largest, status)
                .Section("Story drift")
                    .Reference($"Standard 2800, edition {ctx.Code2800Edition}")
                    .Table(table)
                .EndSection()
                .Attachment(Path.GetFileName(csvPath), csvPath);
            return result;
        }
    }

    public static class Program
    {
        /// <summary>Does the engine's part: builds the context, runs the check, prints the result.</summary>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: <drifts.csv> [limit] [2800 edition] [output folder]");
                return 2;
            }
            // Without a fourth argument the CSV goes to the working directory. Log lines go to
            // standard output with a prefix.
            var ctx = new ControlContext
            {
                OutputFolder = args.Length > 3 ? args[3] : Directory.GetCurrentDirectory(),
                Logger = message => Console.WriteLine("log: " + message),
            };
            ctx.Inputs["Table"] = args[0];
            // The limit is stored as text, and InputNumber parses it when Run reads it.
            if (args.Length > 1) ctx.Inputs["Limit"] = args[1];
            if (args.Length > 2) ctx.Settings[ControlContext.Code2800EditionKey] = args[2];

            ControlResult result = new StoryDriftControl().Run(ctx);

            Console.WriteLine("Verdict: " + (result.Passed ? "PASS" : "FAIL"));
            Console.WriteLine("Summary: " + result.Summary);
            foreach (var message in result.Messages) Console.WriteLine("Message: " + message);
            foreach (var value in result.Values) Console.WriteLine($"Value: {value.Key} = {value.Value}");
            if (result.Report != null)
            {
                Console.WriteLine($"Report: {result.Report.Headline} [{result.Report.Status}]");
                foreach (var block in result.Report.Blocks)
                    Console.WriteLine($"  {block.Kind}: {block.Title ?? block.Text ?? block.Table?.Title}"
                        + (block.Table == null ? "" : $" ({block.Table.Rows.Count} rows)"));
                foreach (var file in result.Report.Attachments) Console.WriteLine("CSV written: " + file.FilePath);
            }
            // Exit code 0 means pass, 1 means fail, and 2 means a usage error.
            return result.Passed ? 0 : 1;
        }
    }
}
