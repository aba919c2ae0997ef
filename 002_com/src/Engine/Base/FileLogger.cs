using System;
using System.IO;

namespace Engine.Base
{
	public class FileLogger : ILogger
	{
		private string _logFile = "Engine.Default.log";
		
		/// <summary>
		/// Sets the log file.
		/// </summary>
		/// <value>The log file.</value>
		public string LogFile
		{
			set
			{
				_logFile = value;
				Close();
				OpenFile();
			}
		}
		
		/// <summary>
		/// Sets to <c>true</c> to write to file.
		/// </summary>
		/// <value><c>true</c> if write to file; otherwise, <c>false</c>.</value>
		public bool WriteToFile
		{
			set
			{
				if (value)
				{
					OpenFile();
				}
				else
				{
					Close();
				}
			}
		}
		
		/// <summary>
		/// Opens the log file.
		/// </summary>
		void OpenFile()
		{
			if (_writer != null)
			{
				return;
			}
			
			// Reopening the same file after WriteToFile was turned off appends to it.
			_writer = new StreamWriter(_logFile, _logFile == _openedFile);
			_openedFile = _logFile;
		}
		
		/// <summary>
		/// Close the logger.
		/// </summary>
		public void Close()
		{
			if (_writer != null)
			{
				_writer.Close();
				_writer = null;
			}
		}
		
		/// <summary>
		/// Gets or sets the next logger.
		/// </summary>
		/// <value>The next logger.</value>
		public ILogger NextLogger
		{
			get;
			set;
		}
		
		/// <summary>
		/// Write the specified line.
		/// </summary>
		/// <param name="s">String.</param>
		public void WriteLine(string s)
		{
			if (_writer != null)
			{
				_writer.WriteLine(s);
				_writer.Flush();
			}
		}
		
		public void WriteLine(Log.Category category, string message)
		{
			if (_writer != null)
			{
				_writer.WriteLine(message);
				_writer.Flush();
			}
		}
		
		/// <summary>
		/// The _writer.
		/// </summary>
		private StreamWriter _writer;

		/// <summary>
		/// The file last opened.
		/// </summary>
		private string _openedFile;
	}
}
