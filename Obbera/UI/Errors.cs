using System;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;

namespace Obbera.UI.Errors
{
	/// <summary>Shows the resource text "Error" + number in an error message box.</summary>
	public static class Error
	{
		public static void showError(ResourceManager rm, int n)
		{
			Show(null, rm, n, null);
		}

		public static void showError(IWin32Window owner, ResourceManager rm, int n)
		{
			Show(owner, rm, n, null);
		}

		/// <summary>The error's text with text on a new line below it.</summary>
		public static void showErrorText(ResourceManager rm, int n, string text)
		{
			Show(null, rm, n, text);
		}

		private static void Show(IWin32Window owner, ResourceManager rm, int n, string text)
		{
			string message = Localize.GetText(rm, "Error" + n);
			if (text != null)
				message += Environment.NewLine + text;
			string caption = rm.GetString("Error.Caption", Localize.Language) ?? "Error";
			MessageBox.Show(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
