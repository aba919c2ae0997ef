using System.Diagnostics;

namespace Engine.Base
{
	public class TraceLogger : ILogger
	{
		/// <summary>
		/// Set to <c>true</c> to enable.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public bool Enabled
		{
			get;
			set;
		}
		
		/// <summary>
		/// Close the logger.
		/// </summary>
		public void Close()
		{
			
		}
		
		/// <summary>
		/// Writes the line.
		/// </summary>
		/// <param name="category">Category.</param>
		/// <param name="message">Message.</param>
		public void WriteLine(Log.Category category, string message)
		{
			if (Enabled)
			{
				Trace.WriteLine(message);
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
	}
}
