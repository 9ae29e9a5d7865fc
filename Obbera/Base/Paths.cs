using System;
using System.IO;

namespace Obbera.Base.Paths
{
	/// <summary>The program's folders under the user's application data, made when asked for.</summary>
	public static class Paths
	{
		/// <summary>Where the database file lives.</summary>
		public static string DataFolder
		{
			get { return Folder("Data"); }
		}

		/// <summary>Where crash logs and screenshots go.</summary>
		public static string LogFolder
		{
			get { return Folder("Log"); }
		}

		private static string Folder(string name)
		{
			string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obbera", "EasySoft", name);
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
