/*
 * Holds the colours, font and DPI scale shared by the program's dialogs and ribbon.
 */
using System;
using System.Drawing;

namespace Obbera.UI
{
	/// <summary>Look shared by all dialogs.</summary>
	public static class UIDefaults
	{
		public static readonly Color BackColor = Color.FromArgb(232, 238, 247);
		public static readonly Font DialogFont = new Font(FontFamily.GenericSansSerif, 8.25f);

		/// <summary>Screen DPI / 96.</summary>
		public static float ScaleFactor
		{
			get
			{
				// Measured from the desktop on each call and disposed at once; at 120 DPI the
				// factor is 1.25.
				using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
					return g.DpiX / 96f;
			}
		}
	}

	/// <summary>Colours of the menu (ribbon) area.</summary>
	public class ColorScheme
	{
		public static readonly ColorScheme Instance = new ColorScheme();

		public Color MenuBackColor { get; } = Color.FromArgb(191, 219, 255);
		public Color TextColor { get; } = Color.FromArgb(21, 66, 139);
	}
}
