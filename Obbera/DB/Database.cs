using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Obbera.DB
{
	/// <summary>The program's data store: named text values in one file ("name=value" lines), written back on each change.</summary>
	public class Database
	{
		private readonly string m_file;
		private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

		public Database(string file)
		{
			m_file = file;
			if (!File.Exists(file))
				return;
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
			{
				int i = line.IndexOf('=');
				if (i > 0)
					m_values[line.Substring(0, i)] = line.Substring(i + 1);
			}
		}

		/// <summary>The stored value, or null.</summary>
		internal string Get(string name)
		{
			lock (m_values)
			{
				string value;
				return m_values.TryGetValue(name, out value) ? value : null;
			}
		}

		internal void Set(string name, string value)
		{
			lock (m_values)
			{
				m_values[name] = value;
				File.WriteAllLines(m_file, m_values.Select(v => v.Key + "=" + v.Value), Encoding.UTF8);
			}
		}
	}
}
