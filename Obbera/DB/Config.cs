/*
 * Exposes typed settings over the database's string store. Each property reads or writes a text
 * value keyed by its own name, converting with invariant formats, and a missing value falls back
 * to a default. Every setter goes through Database.Set, which rewrites the whole file. Reads parse
 * on each access, so a stored value in the wrong format throws.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Obbera.DB
{
	/// <summary>The program's settings, kept in the database under their property names.</summary>
	public class Config
	{
		/// <summary>
		/// The invariant culture keeps stored numbers and dates independent of the user's regional
		/// settings.
		/// </summary>
		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		private readonly Database m_database;

		public Config(Database database)
		{
			m_database = database;
		}

		public string getValue(string name, string defaultValue)
		{
			return m_database.Get(name) ?? defaultValue;
		}

		public void setValue(string name, string value)
		{
			m_database.Set(name, value);
		}

		/// <summary>
		/// CallerMemberName makes the calling property's name the key, so renaming a property
		/// orphans its stored value. Values are written as "True" or "False". With no stored value,
		/// AutoUpdateCheck reads "True" and so defaults to true, while the other flags default to
		/// false.
		/// </summary>
		private bool GetBool(bool defaultValue = false, [CallerMemberName] string name = null) => bool.Parse(getValue(name, defaultValue.ToString()));
		private void SetBool(bool value, [CallerMemberName] string name = null) => setValue(name, value.ToString());
		/// <summary>
		/// The round-trip format "o" with RoundtripKind keeps the DateTimeKind; an unset date comes
		/// back as DateTime.MinValue.
		/// </summary>
		private DateTime GetDate([CallerMemberName] string name = null) => DateTime.ParseExact(getValue(name, DateTime.MinValue.ToString("o")), "o", Inv, DateTimeStyles.RoundtripKind);
		private void SetDate(DateTime value, [CallerMemberName] string name = null) => setValue(name, value.ToString("o", Inv));

		public bool IsDemo { get => GetBool(); set => SetBool(value); }
		public bool IsDemoMobile { get => GetBool(); set => SetBool(value); }
		public bool IsAdmin { get => GetBool(); set => SetBool(value); }
		public bool IsObbera300 { get => GetBool(); set => SetBool(value); }
		public bool IsObbera312 { get => GetBool(); set => SetBool(value); }
		public bool IsObbera314 { get => GetBool(); set => SetBool(value); }
		public bool IsObbera320 { get => GetBool(); set => SetBool(value); }
		public bool IsObbera324 { get => GetBool(); set => SetBool(value); }
		public bool IsObbera330 { get => GetBool(); set => SetBool(value); }
		public bool IsObbera330_380 { get => GetBool(); set => SetBool(value); }
		public bool IsObbera330_380_Allowed { get => GetBool(); set => SetBool(value); }
		public bool IsObbera338 { get => GetBool(); set => SetBool(value); }
		public bool IsObbera350 { get => GetBool(); set => SetBool(value); }
		public bool IsObbera350_2010 { get => GetBool(); set => SetBool(value); }
		public bool IsObbera350Parallel { get => GetBool(); set => SetBool(value); }
		public bool IsObbera350Maritime { get => GetBool(); set => SetBool(value); }
		public bool IsObbera360 { get => GetBool(); set => SetBool(value); }
		public bool IsObbera560 { get => GetBool(); set => SetBool(value); }
		public bool HasComplianceTest { get => GetBool(); set => SetBool(value); }
		public bool IsCustomerManagement { get => GetBool(); set => SetBool(value); }
		public bool IsTaskManagement { get => GetBool(); set => SetBool(value); }
		public bool IsLogger { get => GetBool(); set => SetBool(value); }
		public bool IsPDA { get => GetBool(); set => SetBool(value); }
		public bool IsCustomerIDNumeric { get => GetBool(); set => SetBool(value); }
		public bool IsSystemIDNumeric { get => GetBool(); set => SetBool(value); }
		public bool CustomerShowProposal { get => GetBool(); set => SetBool(value); }
		public bool SystemShowProposal { get => GetBool(); set => SetBool(value); }
		public bool AutoUpdateCheck { get => GetBool(true); set => SetBool(value); }
		/// <summary>
		/// Empty by default; CheckLicense treats a non-empty key as licensed.
		/// </summary>
		public string LicenseKey { get => getValue(nameof(LicenseKey), string.Empty); set => setValue(nameof(LicenseKey), value); }
		/// <summary>
		/// Stored as its decimal number; unset reads as 0.
		/// </summary>
		public ushort Country350 { get => ushort.Parse(getValue(nameof(Country350), "0"), Inv); set => setValue(nameof(Country350), value.ToString(Inv)); }
		public DateTime ComplianceTestingDemoDate { get => GetDate(); set => SetDate(value); }
		public DateTime LastUpdateCheckDate { get => GetDate(); set => SetDate(value); }

		public Rectangle LogWindowBounds
		{
			get
			{
				// Four comma-separated integers in X, Y, Width, Height order; unset gives a window
				// at 100,100 of size 800 by 400. Fewer than four parts throws on r[3].
				int[] r = Array.ConvertAll(getValue(nameof(LogWindowBounds), "100,100,800,400").Split(','), s => int.Parse(s, Inv));
				return new Rectangle(r[0], r[1], r[2], r[3]);
			}
			set => setValue(nameof(LogWindowBounds), string.Format(Inv, "{0},{1},{2},{3}", value.X, value.Y, value.Width, value.Height));
		}
	}
}
