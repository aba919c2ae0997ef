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
            Log.Instance.LogFile = file;
            Log.Instance.CurrentLevel = Log.Level.Info;
            Log.Instance.Info(Log.Category.Engine, "hello {0}", 42);
            Log.Instance.Close();
            string text = File.ReadAllText(file);
            Assert.Matches(@"^\[Info\(\d+\)\]Engine-\d+:\d+--hello 42", text);
        }
    }
}
