// Replacement for Infragistics.Win.Misc's UltraDesktopAlert (commercial, not served): a small
// topmost window at the top right of the screen with caption, image, text and footer.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.Misc
{
	public enum DesktopAlertStyle { Default, WindowsLive }
	public enum AnimationStyle { Default, DropFromTopRight }

	public class DesktopAlertLinkClickedEventArgs : EventArgs { }
	public delegate void DesktopAlertLinkClickedHandler(object sender, DesktopAlertLinkClickedEventArgs e);

	public class UltraDesktopAlertShowWindowInfo
	{
		public string Caption { get; set; }
		public string Text { get; set; }
		public string FooterText { get; set; }
		public Image Image { get; set; }
	}

	public class UltraDesktopAlert : Component
	{
		public UltraDesktopAlert(IContainer container)
		{
			container.Add(this);
			Opacity = 1;
		}
		/// <summary>
		/// Style, AnimationStyleShow, TreatCaptionAsLink and TreatTextAsLink are stored but never
		/// read, so the window is neither styled nor animated and only the footer can be a link,
		/// while the library can also show caption and text as links that raise
		/// DesktopAlertLinkClicked.
		/// </summary>
		public DesktopAlertStyle Style { get; set; }
		public AnimationStyle AnimationStyleShow { get; set; }
		public DefaultableBoolean AutoClose { get; set; }
		public float Opacity { get; set; }
		public DefaultableBoolean TreatCaptionAsLink { get; set; }
		public DefaultableBoolean TreatTextAsLink { get; set; }
		public DefaultableBoolean TreatFooterTextAsLink { get; set; }
		public event DesktopAlertLinkClickedHandler DesktopAlertLinkClicked;

		/// <summary>Opens the alert window; it stays until closed unless AutoClose is True.</summary>
		public void Show(UltraDesktopAlertShowWindowInfo info)
		{
			Form form = new Form();
			form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			form.ControlBox = false;
			form.TopMost = true;
			form.ShowInTaskbar = false;
			form.BackColor = Color.FromArgb(240, 245, 252);
			form.Opacity = Opacity;
			form.StartPosition = FormStartPosition.Manual;
			form.Size = new Size(340, 130);
			Rectangle area = Screen.PrimaryScreen.WorkingArea;
			form.Location = new Point(area.Right - form.Width - 10, area.Top + 10);

			Label caption = new Label();
			caption.Text = info.Caption;
			caption.Font = new Font(form.Font, FontStyle.Bold);
			caption.Bounds = new Rectangle(8, 6, 290, 18);
			Button close = new Button();
			close.Text = "x";
			close.FlatStyle = FlatStyle.Flat;
			close.Bounds = new Rectangle(308, 4, 22, 22);
			close.Click += delegate { form.Close(); };
			PictureBox image = new PictureBox();
			image.Image = info.Image;
			image.SizeMode = PictureBoxSizeMode.Zoom;
			image.Bounds = new Rectangle(8, 30, 32, 32);
			Label text = new Label();
			text.Text = info.Text;
			text.Bounds = new Rectangle(48, 30, 280, 50);
			Label footer = TreatFooterTextAsLink == DefaultableBoolean.True ? new LinkLabel() : new Label();
			footer.Text = info.FooterText;
			footer.Bounds = new Rectangle(48, 82, 280, 18);
			if (footer is LinkLabel)
				((LinkLabel)footer).LinkClicked += delegate
				{
					if (DesktopAlertLinkClicked != null)
						DesktopAlertLinkClicked(this, new DesktopAlertLinkClickedEventArgs());
				};
			form.Controls.AddRange(new Control[] { caption, close, image, text, footer });
			if (AutoClose != DefaultableBoolean.False)
			{
				Timer timer = new Timer();
				// The seven-second delay is fixed; the stub has no AutoCloseDelay setting.
				timer.Interval = 7000;
				timer.Tick += delegate { timer.Dispose(); form.Close(); };
				timer.Start();
			}
			form.Show();
		}
	}
}
