/*
 * Wraps WinForms controls so dialogs share the UIDefaults font and DPI scaling. It also adds
 * resource captions, a digits-only input mask and a fixed icon-beside-text layout.
 */
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;

namespace Obbera.UI.Controls
{
	/// <summary>Label in the dialog font, sized to its text.</summary>
	public class TLabel : Label
	{
		public TLabel()
		{
			Font = UIDefaults.DialogFont;
			AutoSize = true;
		}

		protected override void OnTextChanged(System.EventArgs e)
		{
			base.OnTextChanged(e);
			// Runs after base so that PreferredSize measures the new text.
			if (AutoSize)
				Size = PreferredSize;
		}
	}

	/// <summary>Button captioned with the resource text of that name.</summary>
	public class TButtonX : Button
	{
		public TButtonX(ResourceManager rm, string name)
		{
			Text = Localize.GetText(rm, name);
			Font = UIDefaults.DialogFont;
			// A 90 by 25 base size is scaled by DPI and truncated: at 144 DPI the factor is 1.5,
			// giving 135 by 37.
			Size = new Size((int)(90 * UIDefaults.ScaleFactor), (int)(25 * UIDefaults.ScaleFactor));
		}
	}

	/// <summary>TextBox that with Mask.Numeric takes only the digits 0-9.</summary>
	public class TTextBox : TextBox
	{
		public enum Mask
		{
			None,
			Numeric
		}

		public Mask Masked { get; set; }

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Control characters such as Backspace pass so editing still works; only ASCII 0-9
			// count as digits.
			if (Masked == Mask.Numeric && !IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
				e.Handled = true;
			base.OnKeyPress(e);
		}

		protected override void OnTextChanged(System.EventArgs e)
		{
			// Catches text that bypasses KeyPress, such as a paste: "12a3" becomes "123" and the
			// caret moves to the end. Setting Text re-enters this method, which then passes the
			// digits-only text to base, so handlers never see the rejected text.
			if (Masked == Mask.Numeric && !Text.All(IsDigit))
			{
				Text = new string(Text.Where(IsDigit).ToArray());
				SelectionStart = Text.Length;
				return;
			}
			base.OnTextChanged(e);
		}

		private static bool IsDigit(char c)
		{
			return c >= '0' && c <= '9';
		}
	}

	/// <summary>An icon beside wrapped text.</summary>
	public class TInfoBox : Control
	{
		private readonly PictureBox m_picture = new PictureBox();
		private readonly Label m_label = new Label();
		private Icon m_icon;

		public TInfoBox()
		{
			m_label.Font = UIDefaults.DialogFont;
			Controls.Add(m_picture);
			Controls.Add(m_label);
		}

		public TInfoBox(string text, int left, int top, int width, int height) : this()
		{
			Text = text;
			SetBounds(left, top, width, height);
		}

		public Icon Icon
		{
			get { return m_icon; }
			set
			{
				m_icon = value;
				m_picture.Image = value == null ? null : value.ToBitmap();
			}
		}

		public override string Text
		{
			get { return m_label.Text; }
			set { m_label.Text = value; }
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			m_picture.SetBounds(0, 0, 40, 40);
			m_label.SetBounds(40, 0, Width - 40, Height);
			base.OnLayout(e);
		}
	}
}
