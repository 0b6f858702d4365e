/*
 * Pins down how ControlContext reads its Inputs and Settings dictionaries. The typed readers
 * convert raw objects or fall back to a default. Null dictionaries and null values read as absent,
 * and Log writes only once a Logger is set. Code2800Edition picks edition 4 or 5 from settings
 * first, then inputs, and otherwise defaults to 5.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Etabs.Sdk.Tests
{
    public class ControlContextTests
    {
        [Fact]
        public void ReadsInputsAndSettings()
        {
            var ctx = new ControlContext();
            ctx.Inputs["Limit"] = "0.02";
            ctx.Settings["Factor"] = 2;
            ctx.Settings["Verbose"] = true;
            ctx.Settings["Stories"] = new List<string> { "S1", "S2" };

            Assert.Equal(0.02, ctx.InputNumber("Limit"));
            Assert.Equal("0.02", ctx.InputText("Limit"));
            Assert.Equal(2, ctx.GetNumber("Factor"));
            Assert.Equal("2", ctx.GetText("Factor"));
            Assert.True(ctx.GetBool("Verbose"));
            Assert.Equal(new[] { "S1", "S2" }, ctx.GetList("Stories"));
        }

        [Fact]
        public void NumbersComeFromIntDoubleAndTextElseTheFallback()
        {
            var values = new Dictionary<string, object>
            {
                ["int"] = 3, ["double"] = 2.5, ["text"] = "1,234", ["float"] = 1.5f,
                ["bool"] = true, ["word"] = "abc", ["null"] = null,
            };
            // One dictionary serves as both Inputs and Settings, so both readers see identical
            // values.
            var ctx = new ControlContext { Inputs = values, Settings = values };

            // InputNumber and GetNumber each convert by the same rules.
            foreach (var read in new Func<string, double, double>[] { ctx.InputNumber, ctx.GetNumber })
            {
                Assert.Equal(3, read("int", 7));
                Assert.Equal(2.5, read("double", 7));
                // The comma is taken as a thousands separator, so "1,234" reads as 1234, not
                // 1.234.
                Assert.Equal(1234, read("text", 7));
                Assert.Equal(1.5, read("float", 7));
                // A bool is not converted to a number. Text that does not parse falls back just
                // like a null or missing key.
                Assert.Equal(7, read("bool", 7));
                Assert.Equal(7, read("word", 7));
                Assert.Equal(7, read("null", 7));
                Assert.Equal(7, read("missing", 7));
            }
        }

        [Fact]
        public void GetBoolAcceptsTrueOneAndYesAndAnyOtherPresentValueIsFalse()
        {
            var ctx = new ControlContext();
            ctx.Settings["a"] = "true";
            ctx.Settings["b"] = 1;
            ctx.Settings["c"] = " YES ";
            ctx.Settings["d"] = "no";
            ctx.Settings["e"] = 2;

            Assert.True(ctx.GetBool("a"));
            Assert.True(ctx.GetBool("b"));
            Assert.True(ctx.GetBool("c"));
            // The fallback applies only to a missing key. A present value other than true, 1 or
            // yes (trimmed, in any case) reads as false.
            Assert.False(ctx.GetBool("d", true));
            Assert.False(ctx.GetBool("e", true));
            Assert.True(ctx.GetBool("missing", true));
        }

        [Fact]
        public void GetListTakesAListOrAScalar()
        {
            var ctx = new ControlContext();
            ctx.Settings["list"] = new object[] { "a", null, 2.5 };
            ctx.Settings["scalar"] = "x";
            ctx.Settings["blank"] = "  ";

            // Null elements are dropped, and the number 2.5 becomes the text "2.5".
            Assert.Equal(new[] { "a", "2.5" }, ctx.GetList("list"));
            Assert.Equal(new[] { "x" }, ctx.GetList("scalar"));
            // A blank scalar gives an empty list rather than a list with one blank item.
            Assert.Empty(ctx.GetList("blank"));
            Assert.Empty(ctx.GetList("missing"));
        }

        [Fact]
        public void NullInputsAndSettingsReadAsEmpty()
        {
            var ctx = new ControlContext();
            ctx.Inputs["present"] = null;
            // A key mapped to null counts as absent.
            Assert.False(ctx.HasInput("present"));

            ctx.Inputs = null;
            ctx.Settings = null;
            Assert.False(ctx.HasInput("x"));
            Assert.Null(ctx.Input("x"));
            Assert.Equal(4, ctx.InputNumber("x", 4));
            Assert.Equal("f", ctx.InputText("x", "f"));
            Assert.Equal(4, ctx.GetNumber("x", 4));
            Assert.Equal("f", ctx.GetText("x", "f"));
            Assert.True(ctx.GetBool("x", true));
            Assert.Empty(ctx.GetList("x"));
            // With no settings or inputs, the edition defaults to 5.
            Assert.Equal(5, ctx.Code2800Edition);
        }

        [Fact]
        public void InputTableGivesOnlyAResultTable()
        {
            var table = new ResultTable("Drifts", "Story");
            var ctx = new ControlContext();
            ctx.Inputs["table"] = table;
            ctx.Inputs["text"] = "Drifts";

            Assert.Same(table, ctx.InputTable("table"));
            Assert.Null(ctx.InputTable("text"));
            Assert.Null(ctx.InputTable("missing"));
        }

        [Fact]
        public void LogWritesToTheLoggerAndIsDroppedWithoutOne()
        {
            var lines = new List<string>();
            var ctx = new ControlContext();
            ctx.Log("dropped");
            ctx.Logger = lines.Add;
            ctx.Log("one");
            ctx.Log(null);

            // The message logged before a logger is set is lost, and a null message is written as
            // an empty line.
            Assert.Equal(new[] { "one", "" }, lines);
        }

        [Fact]
        public void Code2800EditionReadsTheSettingThenTheInputElseFive()
        {
            // A setting of 4 or 5 wins. A setting of 3 or 6 is passed over in favour of the input
            // if that is 4 or 5, and otherwise the edition is 5. The input may be text. Both 3.5
            // and 4.5 read as 4, so a fractional value is rounded before the check rather than
            // rejected.
            Assert.Equal(4, Edition(4, null));
            Assert.Equal(5, Edition(5, 4));
            Assert.Equal(4, Edition(3, 4));
            Assert.Equal(4, Edition(null, "4"));
            Assert.Equal(5, Edition(6, null));
            Assert.Equal(5, Edition(null, null));
            Assert.Equal(4, Edition(4.5, null));
            Assert.Equal(4, Edition(3.5, null));

            var ctx = new ControlContext();
            ctx.Settings[ControlContext.Code2800EditionKey] = 4;
            Assert.True(ctx.Is2800Edition4);
            ctx.Settings[ControlContext.Code2800EditionKey] = 5;
            Assert.False(ctx.Is2800Edition4);
        }

        /// <summary>
        /// Builds a fresh context with the edition key set in both dictionaries. A null value there
        /// acts as absent.
        /// </summary>
        private static int Edition(object setting, object input)
        {
            var ctx = new ControlContext();
            ctx.Settings[ControlContext.Code2800EditionKey] = setting;
            ctx.Inputs[ControlContext.Code2800EditionKey] = input;
            return ctx.Code2800Edition;
        }
    }
}
