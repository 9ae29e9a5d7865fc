/*
 * Lists the countries the Obbera 350 can be set to, each keyed by a Windows locale identifier.
 */
namespace Obbera.Instrument
{
	/// <summary>
	/// The enum's ushort base matches Config.Country350, which stores the same 16-bit value; its
	/// default of 0 is no member here.
	/// </summary>
	public static class Obbera350
	{
		/// <summary>Countries of the Obbera 350, each valued by its Windows LCID.</summary>
		public enum Country350 : ushort
		{
			Bulgaria = 0x0402,
			China = 0x0804,
			CzechRepublic = 0x0405,
			Denmark = 0x0406,
			Germany = 0x0407,
			Austria = 0x0C07,
			Switzerland = 0x0807,
			UnitedStates = 0x0409,
			BritishEnglish = 0x0809,
			Spain = 0x0C0A,
			Chile = 0x340A,
			Finland = 0x040B,
			France = 0x040C,
			Hungary = 0x040E,
			Italy = 0x0410,
			Japan = 0x0411,
			Korea = 0x0412,
			Netherlands = 0x0413,
			Belgium = 0x0813,
			Norway = 0x0414,
			Poland = 0x0415,
			Portugal = 0x0816,
			Romania = 0x0418,
			Russland = 0x0419,
			Croatia = 0x041A,
			Serbia = 0x241A,
			Sweden = 0x041D,
			Turkey = 0x041F,
			Slovenia = 0x0424,
			VietnamUnicode = 0x042A,
			HongKongUnicode = 0x0C04
		}
	}
}
