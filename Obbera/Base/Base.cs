using System;
using System.Globalization;
using System.Resources;
using System.Text;

namespace Obbera.Base
{
	/// <summary>The four products that the program can be started as.</summary>
	public enum ProgramType
	{
		EasyHeat,
		EasyEmission,
		EasyKool,
		EnergyMonitor
	}

	public static class Localize
	{
		/// <summary>The culture the texts are shown in (the UI culture).</summary>
		public static CultureInfo Language
		{
			get { return CultureInfo.CurrentUICulture; }
		}

		/// <summary>The resource text of that name; a missing text shows its name.</summary>
		public static string GetText(ResourceManager rm, string name)
		{
			return rm.GetString(name, Language) ?? name;
		}
	}

	public static class Format
	{
		/// <summary>Type, message and stack trace of the exception and of each inner exception.</summary>
		public static string Exception(Exception e)
		{
			StringBuilder sb = new StringBuilder();
			for (Exception x = e; x != null; x = x.InnerException)
			{
				if (x != e)
					sb.AppendLine("Inner exception:");
				sb.AppendLine(x.GetType().FullName + ": " + x.Message);
				if (x.StackTrace != null)
					sb.AppendLine(x.StackTrace);
			}
			return sb.ToString();
		}
	}
}
