using System;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;

namespace Engine.Base
{
	/// <summary>
	/// Log service available thru out the application. Initialize it at the application startup.
	/// </summary>
	public class Log
	{
		/// <summary>
		/// Log instance.
		/// </summary>
		static Log _instance = new Log();

		/// <summary>
		/// The logger.
		/// </summary>
		private ILogger _loggers;

		private Stopwatch _watch;

		/// <summary>
		/// Preset log levels
		/// </summary>
		public enum Level
		{
			Error = 0,
			Warning,
			Info,
			Debug
		}

		/// <summary>
		/// Log mapping colleciton
		/// </summary>
		public static Dictionary<Level, string> Levels = new Dictionary<Level, string>()
		{
			{Level.Error, "Err"},
			{Level.Warning, "Warn"},
			{Level.Info, "Info"},
			{Level.Debug, "Debug"}
		};
		
		public enum Category
		{
			Engine = 0,
			GUI,
			Content,
			Graphics,
			Physics,
			Logic,
			Misc,
			UseDefined1,
			UseDefined2,
			UseDefined3,
			UseDefined4,
			UseDefined5,
			UseDefined6,
			None,
			All
		}
		
		/// <summary>
		/// Set a signature separator for the specified Log.Category
		/// </summary>
		/// <param name='cat'>
		/// Cat.
		/// </param>
		/// <param name='msg'>
		/// Message.
		/// </param>
		public static void SetCategorySignature(Category cat, string msg)
		{
			Categories[cat] = msg;
		}
		
		/// <summary>
		/// Available separator
		/// </summary>
		public static Dictionary<Category, string> Categories = new Dictionary<Category, string>()
		{
			{ Category.Engine, "Engine" },
			{ Category.GUI, "GUI" },
			{ Category.Content, "Content" },
			{ Category.Graphics, "Graphics" },
			{ Category.Physics, "Physics" },
			{ Category.Logic, "Logic" },
			{ Category.Misc, "Misc" },
			{ Category.UseDefined1, "UseDefined1" },
			{ Category.UseDefined2, "UseDefined2" },
			{ Category.UseDefined3, "UseDefined3" },
			{ Category.UseDefined4, "UseDefined4" },
			{ Category.UseDefined5, "UseDefined5" },
			{ Category.UseDefined6, "UseDefined6" },
			{ Category.None, "" },
			{ Category.All, "All" },
		};

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static Log Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// Gets or sets the log level.
		/// </summary>
		/// <value>The level.</value>
		public Level CurrentLevel { get; set; }

		/// <summary>
		/// Gets or sets the log file
		/// </summary>
		/// <value>The log file.</value>
		public string LogFile
		{
			set
			{
				ILogger logger = _loggers;

				while (logger != null)
				{
					if (logger is FileLogger)
					{
						(logger as FileLogger).LogFile = value;
						break;
					}

					logger = logger.NextLogger;
				}
			}
		}

		/// <summary>
		/// Set to <c>true</c> to enable trace.
		/// </summary>
		/// <value><c>true</c> if enable trace; otherwise, <c>false</c>.</value>
		public bool EnableTrace
		{
			set
			{
				ILogger logger = _loggers;

				while (logger != null)
				{
					if (logger is TraceLogger)
					{
						(logger as TraceLogger).Enabled = value;
						return;
					}

					logger = logger.NextLogger;
				}

				TraceLogger tlogger = new TraceLogger() { Enabled = value };
				AppendLogger(tlogger);
			}
		}

		/// <summary>
		///  Appends the logger.
		/// </summary>
		/// <param name="logger">Logger.</param>
		public void AppendLogger(ILogger logger)
		{
			if (logger == _loggers)
			{
				return;
			}

			logger.NextLogger = _loggers;
			_loggers = logger;
		}

		/// <summary>
		/// Removes all loggers
		/// </summary>
		public void RemoveAllLoggers()
		{
			_loggers = null;
		}

		/// <summary>
		/// Close the logger.
		/// </summary>
		public void Close()
		{
			ILogger logger = _loggers;

			while (logger != null)
			{
				logger.Close();

				logger = logger.NextLogger;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Log"/> class.
		/// </summary>
		private Log()
		{
			CurrentLevel = Level.Info;

			_watch = new Stopwatch();

			// Append File logger, which writes once LogFile is set
			AppendLogger(new FileLogger());

			// Append Trace logger
#if TRACE
			TraceLogger tlogger = new TraceLogger() { Enabled = true };
			AppendLogger(tlogger);
#endif
		}

		public void StartTick()
		{
			_watch.Reset();
			_watch.Start();
		}

		public float EndTick()
		{
			_watch.Stop();
			return (float)_watch.Elapsed.TotalMilliseconds;
		}
        
        public void Info(string format, params Object[] args)
        {
            Info(Category.None, format, args);
        }

        public void Warn(string format, params Object[] args)
        {
            Warn(Category.None, format, args);
        }

        public void Error(string format, params Object[] args)
        {
            Error(Category.None, format, args);
        }
        
		/// <summary>
		/// Info the specified category, format and args.
		/// </summary>
		/// <param name="category">Category.</param>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void Info(Category category, string format, params Object[] args)
		{
			WriteLine(category, Level.Info, format, args);
		}

		/// <summary>
		/// Warns the specified category, format and args.
		/// </summary>
		/// <param name="category">Category.</param>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void Warn(Category category, string format, params Object[] args)
        {
			WriteLine(category, Level.Warning, format, args);
        }

		/// <summary>
		/// Error the specified category, format and args.
		/// </summary>
		/// <param name="category">Category.</param>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void Error(Category category, string format, params object[] args)
        {
			WriteLine(category, Level.Error, format, args);
        }
		
		/// <summary>
		/// Writes a line.
		/// </summary>
		/// <param name="lvl">Lvl.</param>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		private void WriteLine(Category category, Level lvl, string format, params object[] args)
		{
			if (lvl > CurrentLevel)
			{
				return;
			}
			
			// append prefix info here
			string result = string.Format("[{0}({1})]{2}-{3}:{4}--{5}",Levels[lvl], Thread.CurrentThread.ManagedThreadId, Categories[category], DateTime.Now.Minute, DateTime.Now.Second, args.Length == 0 ? format : string.Format(format, args));

			WriteLog(category, result);
		}
		
		/// <summary>
		/// Writes the log.
		/// </summary>
		/// <param name="result">Result.</param>
		private void WriteLog(Category category, string result)
		{
			ILogger logger = _loggers;
			
			while (logger != null)
			{
				logger.WriteLine(category, result);
				logger = logger.NextLogger;
			}
		}
	}
}
