/*
 * Defines the log entry that modules raise through LogEvent: its kind, a number, text and the
 * local time it was made, plus a sender filled in when it is passed on.
 */
using System;

namespace Obbera.Base.Log
{
	public enum LogType
	{
		Error,
		Warning,
		Information,
		Database,
		Debug,
		MODUL
	}

	public delegate void LogEvent(object sender, LogEventArgs e);

	/// <summary>One log entry; DateTime is the moment it was made.</summary>
	public class LogEventArgs : EventArgs
	{
		public LogEventArgs(LogType type, int number, string text)
		{
			DateTime = DateTime.Now;
			Type = type;
			Number = number;
			Text = text;
		}

		public DateTime DateTime { get; private set; }
		public LogType Type { get; private set; }
		public int Number { get; private set; }
		public string Text { get; private set; }
		/// <summary>
		/// Settable, unlike the rest, so the receiver can record which object raised the entry.
		/// </summary>
		public object Sender { get; set; }
	}
}
