/*
 * Holds each product's version string and a shared expiry timestamp as constants and a static
 * field.
 */
using System;

namespace Obbera.EasySoft
{
	public static class CurrentVersion
	{
		public const string EASYHEAT = "2.9 Preview";
		public const string EASYEMISSION = "2.7";
		public const string EASYKOOL = "2.2 beta";
		public const string EMON = "2.3"; // Energy Monitor
		public static DateTime DateExpiry = new DateTime(2113,12,31,0,59,59);
	}
}
