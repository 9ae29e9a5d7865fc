namespace Obbera.EasySoft
{
	/// <summary>
	/// Summary description for clsLizenz.
	/// </summary>
	internal enum LicenseType
	{
		New,
		Update,
		Expired
	}
}
