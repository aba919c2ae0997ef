/*
 * Tests for the logging layer: the line format Log writes to its file, FileLogger moving between
 * files and pausing its output, level filtering, and turning trace output on and off. Log.Instance
 * is shared, so each test closes it before pointing it at a new file and closes it again before
 * reading, so the file holds the written text. Level and listener changes are undone in finally.
 */
using System.Diagnostics;
using System.IO;
using Engine.Base;
using Xunit;

namespace Tests.Com
{
    public class LogTests
    {
        [Fact]
        public void E1_Log_WritesFormattedLinesToLogFile()
        {
            string file = Path.GetTempFileName();
            Log.Instance.Close();
            Log.Instance.LogFile = file;
            Log.Instance.CurrentLevel = Log.Level.Info;
            Log.Instance.Info(Log.Category.Engine, "hello {0}", 42);
            Log.Instance.Close();
            // The expected shape is "[Level(number)]Category-number:number--message", with the {0}
            // argument already formatted into the message.
            Assert.Matches(@"^\[Info\(\d+\)\]Engine-\d+:\d+--hello 42\r?\n$", File.ReadAllText(file));
        }

        [Fact]
        public void LogFile_SwitchesAndReopensWithoutLoss_AllCategoryAndBracesAreWritten()
        {
            string first = Path.GetTempFileName(), second = Path.GetTempFileName();
            var logger = new FileLogger { LogFile = first };
            logger.WriteLine(Log.Category.All, "one");
            // A new LogFile sends later lines to the new file. Turning WriteToFile off and back on
            // must keep appending to that file, so "two" is not lost when "three" is written.
            logger.LogFile = second;
            logger.WriteLine(Log.Category.All, "two");
            logger.WriteToFile = false;
            logger.WriteToFile = true;
            logger.WriteLine(Log.Category.All, "three");
            logger.Close();
            Assert.Equal("one", File.ReadAllText(first).Trim());
            Assert.Equal("two\nthree", File.ReadAllText(second).Replace("\r", "").Trim());

            Log.Instance.Close();
            Log.Instance.LogFile = first;
            Log.Instance.Info(Log.Category.All, "everything");
            // A message with braces and no arguments must be written as it is, not run through
            // format placeholders.
            Log.Instance.Info("a {plain} message");
            Log.Instance.Close();
            string text = File.ReadAllText(first);
            Assert.Contains("]All-", text);
            Assert.Contains("--a {plain} message", text);
        }

        [Fact]
        public void CurrentLevel_FiltersMoreDetailedLevels_AndEnableTraceSwitchesTraceOutput()
        {
            var listener = new StringWriter();
            var textListener = new TextWriterTraceListener(listener);
            Trace.Listeners.Add(textListener);
            try
            {
                Log.Instance.EnableTrace = true;
                // At level Warning, Warn reaches the trace listener and Info is filtered out. Once
                // EnableTrace is false, even Error is not traced.
                Log.Instance.CurrentLevel = Log.Level.Warning;
                Log.Instance.Warn("kept");
                Log.Instance.Info("dropped");
                Log.Instance.EnableTrace = false;
                Log.Instance.Error("silent");
                Trace.Flush();
                string text = listener.ToString();
                Assert.Contains("[Warn(", text);
                Assert.Contains("--kept", text);
                Assert.DoesNotContain("dropped", text);
                Assert.DoesNotContain("silent", text);
            }
            finally
            {
                Trace.Listeners.Remove(textListener);
                Log.Instance.CurrentLevel = Log.Level.Info;
            }
        }
    }
}
