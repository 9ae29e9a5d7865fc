// Replacement for Infragistics.Win.UltraWinStatusBar and Infragistics.Win.FormattedLinkLabel
// (commercial, not served): a status bar drawing its panels left to right, and a text label.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinStatusBar
{
	public enum PanelStyle { Text, Progress, ControlContainer }

	public class ProgressBarInfo
	{
		UltraStatusPanel m_panel;
		int m_minimum, m_maximum = 100, m_value;
		string m_label = string.Empty;
		bool m_showLabel;

		internal ProgressBarInfo(UltraStatusPanel panel) { m_panel = panel; }
		/// <summary>
		/// PercentFormat is stored but never used; "[Percent]" always becomes the rounded whole
		/// number.
		/// </summary>
		public string PercentFormat { get; set; }
		public int Minimum { get { return m_minimum; } set { m_minimum = value; m_panel.Changed(); } }
		public int Maximum { get { return m_maximum; } set { m_maximum = value; m_panel.Changed(); } }
		public int Value { get { return m_value; } set { m_value = value; m_panel.Changed(); } }
		public string Label { get { return m_label; } set { m_label = value; m_panel.Changed(); } }
		public bool ShowLabel { get { return m_showLabel; } set { m_showLabel = value; m_panel.Changed(); } }

		internal void Draw(Graphics g, Rectangle r, Font font)
		{
			double part = m_maximum > m_minimum ? Math.Max(0, Math.Min(1, (double)(m_value - m_minimum) / (m_maximum - m_minimum))) : 0;
			g.FillRectangle(Brushes.White, r);
			g.FillRectangle(Brushes.YellowGreen, r.X, r.Y, (int)(r.Width * part), r.Height);
			g.DrawRectangle(Pens.Gray, r.X, r.Y, r.Width - 1, r.Height - 1);
			// "[Percent]" is the number only; the caller's label brings its own sign.
			if (m_showLabel && m_label != null)
				TextRenderer.DrawText(g, m_label.Replace("[Percent]", ((int)Math.Round(part * 100)).ToString()), font, r, Color.Black);
		}
	}

	public class UltraStatusPanel
	{
		Control m_control;
		int m_width = 100;
		bool m_visible = true;
		internal UltraStatusBar m_bar;

		public UltraStatusPanel()
		{
			Appearance = new Appearance();
			ProgressBarInfo = new ProgressBarInfo(this);
		}
		/// <summary>
		/// A Text panel paints only its appearance's back colour here, while the library's panel
		/// also shows its text.
		/// </summary>
		public PanelStyle Style { get; set; }
		public Appearance Appearance { get; private set; }
		public ProgressBarInfo ProgressBarInfo { get; private set; }
		public Control Control { get { return m_control; } set { m_control = value; Changed(); } }
		public int Width { get { return m_width; } set { m_width = value; Changed(); } }
		public bool Visible { get { return m_visible; } set { m_visible = value; Changed(); } }

		internal void Changed()
		{
			if (m_bar != null)
				m_bar.Arrange();
		}
	}

	public class PanelList : Collection<UltraStatusPanel>
	{
		UltraStatusBar m_bar;
		internal PanelList(UltraStatusBar bar) { m_bar = bar; }
		protected override void InsertItem(int index, UltraStatusPanel item)
		{
			base.InsertItem(index, item);
			item.m_bar = m_bar;
			m_bar.Arrange();
		}
	}

	/// <summary>The visible panels side by side from the left; a container panel holds its control.</summary>
	public class UltraStatusBar : Control
	{
		public UltraStatusBar()
		{
			Panels = new PanelList(this);
			Height = 23;
			DoubleBuffered = true;
		}
		public PanelList Panels { get; private set; }

		Rectangle PanelRect(int x, UltraStatusPanel panel)
		{
			return new Rectangle(x, 2, panel.Width, Height - 4);
		}

		internal void Arrange()
		{
			int x = 2;
			foreach (UltraStatusPanel panel in Panels)
			{
				Control control = panel.Style == PanelStyle.ControlContainer ? panel.Control : null;
				if (control != null)
				{
					if (control.Parent != this)
						Controls.Add(control);
					control.Visible = panel.Visible;
					control.Bounds = PanelRect(x, panel);
					control.Invalidate();
				}
				if (panel.Visible)
					x += panel.Width + 2;
			}
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			Arrange();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int x = 2;
			foreach (UltraStatusPanel panel in Panels)
			{
				if (!panel.Visible)
					continue;
				Rectangle r = PanelRect(x, panel);
				if (!panel.Appearance.BackColor.IsEmpty)
					using (SolidBrush brush = new SolidBrush(panel.Appearance.BackColor))
						e.Graphics.FillRectangle(brush, r);
				if (panel.Style == PanelStyle.Progress)
					panel.ProgressBarInfo.Draw(e.Graphics, r, Font);
				x += panel.Width + 2;
			}
		}
	}
}

namespace Infragistics.Win.FormattedLinkLabel
{
	/// <summary>A label drawing its text in its appearance's colours and size.</summary>
	public class UltraFormattedLinkLabel : Control
	{
		public UltraFormattedLinkLabel()
		{
			Appearance = new Appearance();
		}
		public Appearance Appearance { get; private set; }

		/// <summary>The shown text, the same as Text.</summary>
		public object Value
		{
			get { return Text; }
			// Value is drawn as plain text, so markup that the library's formatted label would
			// render, such as tags or links, shows literally.
			set { Text = value == null ? string.Empty : value.ToString(); }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Appearance a = Appearance;
			e.Graphics.Clear(a.BackColor.IsEmpty ? BackColor : a.BackColor);
			using (Font font = new Font(Font.FontFamily, a.FontData.SizeInPoints > 0 ? a.FontData.SizeInPoints : Font.SizeInPoints))
				TextRenderer.DrawText(e.Graphics, Text, font, ClientRectangle, a.ForeColor.IsEmpty ? ForeColor : a.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
		}
	}
}
