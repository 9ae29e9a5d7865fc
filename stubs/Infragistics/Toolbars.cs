// Replacement for Infragistics.Win.UltraWinToolbars (commercial, not served): a plain ribbon of
// Windows Forms buttons, docked at the top of the form, rebuilt whenever one of its parts changes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinToolbars
{
	public enum FormDisplayStyle { Standard, RoundedSizable }
	public enum RibbonToolSize { Default, Large }

	public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

	public class ToolClickEventArgs : EventArgs
	{
		public ToolClickEventArgs(ToolBase tool) { Tool = tool; }
		public ToolBase Tool { get; private set; }
	}

	/// <summary>A part of the ribbon; a change is passed up to the ribbon, which redraws.</summary>
	public abstract class RibbonPart
	{
		internal RibbonPart m_parent;
		internal virtual void Changed()
		{
			if (m_parent != null)
				m_parent.Changed();
		}
	}

	/// <summary>Parts added here get the owner as parent.</summary>
	public class ItemList<T> : Collection<T> where T : RibbonPart
	{
		RibbonPart m_owner;
		internal ItemList(RibbonPart owner) { m_owner = owner; }
		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			item.m_parent = m_owner;
			m_owner.Changed();
		}
	}

	public class UltraToolbarsManager : Component
	{
		Control m_container;
		RibbonControl m_control;

		public UltraToolbarsManager() { Ribbon = new Ribbon(this); }
		/// <summary>
		/// Office2007UICompatibility and FormDisplayStyle are stored but never read, so the form
		/// keeps its standard frame, whereas the library draws an Office-style frame for
		/// RoundedSizable.
		/// </summary>
		public bool Office2007UICompatibility { get; set; }
		public FormDisplayStyle FormDisplayStyle { get; set; }
		/// <summary>
		/// The stub consults the filter only for the caption area's children, once per rebuild; the
		/// library passes it every UI element it creates.
		/// </summary>
		public IUIElementCreationFilter CreationFilter { get; set; }
		public Ribbon Ribbon { get; private set; }
		public event ToolClickEventHandler ToolClick;

		/// <summary>The ribbon docks at the top of this control; hidden, it takes no space.</summary>
		public Control DockWithinContainer
		{
			get { return m_container; }
			set
			{
				m_container = value;
				m_control = new RibbonControl(this);
				value.Controls.Add(m_control);
				// Docked first, so it spans the whole width above the other docked controls.
				value.ControlAdded += delegate { m_control.SendToBack(); };
			}
		}

		internal void Changed()
		{
			if (m_control != null)
				m_control.Changed();
		}

		/// <summary>A click leaves Checked alone: the handler sets the state it wants.</summary>
		internal void Click(ToolBase tool)
		{
			if (ToolClick != null)
				ToolClick(this, new ToolClickEventArgs(tool));
		}
	}

	public class Ribbon : RibbonPart
	{
		UltraToolbarsManager m_manager;
		bool m_visible;
		RibbonTab m_selected;

		internal Ribbon(UltraToolbarsManager manager)
		{
			m_manager = manager;
			Tabs = new ItemList<RibbonTab>(this);
			QuickAccessToolbar = new QuickAccessToolbar();
			QuickAccessToolbar.m_parent = this;
		}
		public ItemList<RibbonTab> Tabs { get; private set; }
		public QuickAccessToolbar QuickAccessToolbar { get; private set; }
		public bool Visible
		{
			get { return m_visible; }
			set { m_visible = value; Changed(); }
		}
		public RibbonTab SelectedTab
		{
			get { return m_selected != null || Tabs.Count == 0 ? m_selected : Tabs[0]; }
			set { m_selected = value; Changed(); }
		}
		internal override void Changed() { m_manager.Changed(); }
	}

	public class QuickAccessToolbar : RibbonPart
	{
		internal QuickAccessToolbar() { Tools = new ItemList<ToolBase>(this); }
		public ItemList<ToolBase> Tools { get; private set; }
	}

	public class RibbonTab : RibbonPart
	{
		public RibbonTab(string key, string caption)
		{
			Key = key;
			Caption = caption;
			Groups = new ItemList<RibbonGroup>(this);
		}
		public string Key { get; set; }
		public string Caption { get; set; }
		public ItemList<RibbonGroup> Groups { get; private set; }
	}

	public class RibbonGroupSettings
	{
		public DefaultableBoolean ShowToolTips;
	}

	public class RibbonGroup : RibbonPart
	{
		public RibbonGroup(string key, string caption)
		{
			Key = key;
			Caption = caption;
			Settings = new RibbonGroupSettings();
			Tools = new ItemList<ToolBase>(this);
		}
		public string Key { get; set; }
		public string Caption { get; set; }
		public RibbonTab Tab { get { return m_parent as RibbonTab; } }
		public RibbonGroupSettings Settings { get; private set; }
		public ItemList<ToolBase> Tools { get; private set; }
	}

	public class SharedProps
	{
		ToolBase m_tool;
		string m_caption;
		bool m_visible = true;
		bool m_enabled = true;

		internal SharedProps(ToolBase tool) { m_tool = tool; }
		public string ToolTipText { get; set; }
		/// <summary>
		/// Spring is stored but not used; no tool stretches to fill free space as it does in the
		/// library.
		/// </summary>
		public bool Spring { get; set; }
		public string Caption
		{
			get { return m_caption; }
			set { m_caption = value; m_tool.Changed(); }
		}
		public bool Visible
		{
			get { return m_visible; }
			set { m_visible = value; m_tool.Changed(); }
		}
		public bool Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; m_tool.Changed(); }
		}
	}

	public class AppearanceHolder
	{
		public Appearance Appearance { get; set; }
	}

	public class InstanceProps
	{
		public InstanceProps()
		{
			AppearancesLarge = new AppearanceHolder();
			AppearancesSmall = new AppearanceHolder();
		}
		public AppearanceHolder AppearancesLarge { get; private set; }
		public AppearanceHolder AppearancesSmall { get; private set; }
		/// <summary>
		/// PreferredSizeOnRibbon is not read: each visible tool in a group is drawn large and each
		/// visible quick access tool small, whatever the setting.
		/// </summary>
		public RibbonToolSize PreferredSizeOnRibbon { get; set; }
	}

	public abstract class ToolBase : RibbonPart
	{
		protected ToolBase(string key)
		{
			Key = key;
			SharedProps = new SharedProps(this);
			InstanceProps = new InstanceProps();
		}
		public string Key { get; private set; }
		public object Tag { get; set; }
		public SharedProps SharedProps { get; private set; }
		public InstanceProps InstanceProps { get; private set; }
		public RibbonGroup OwningRibbonGroup { get { return m_parent as RibbonGroup; } }

		/// <summary>Selects the tab that shows this tool.</summary>
		public void BringIntoView()
		{
			RibbonTab tab = OwningRibbonGroup != null ? OwningRibbonGroup.Tab : null;
			if (tab != null && tab.m_parent != null)
				((Ribbon)tab.m_parent).SelectedTab = tab;
		}

		internal Image GetImage(int size)
		{
			Appearance a = InstanceProps.AppearancesLarge.Appearance;
			if (size < 32 || a == null || a.Image == null)
				a = InstanceProps.AppearancesSmall.Appearance ?? a;
			return a == null || a.Image == null ? null : new Bitmap(a.Image, size, size);
		}
	}

	public class ButtonTool : ToolBase
	{
		public ButtonTool(string key) : base(key) { }
	}

	/// <summary>A button shown pressed while Checked; setting Checked raises no ToolClick.</summary>
	public class StateButtonTool : ToolBase
	{
		bool m_checked;

		public StateButtonTool(string key) : base(key) { }
		/// <summary>
		/// In the library a click toggles Checked and setting it raises ToolClick, with
		/// InitializeChecked setting it quietly; this stub does neither.
		/// </summary>
		public bool Checked
		{
			get { return m_checked; }
			set { m_checked = value; Changed(); }
		}
	}

	public class RibbonCaptionAreaUIElement : UIElement { }
	public class QatQuickCustomizeToolUIElement : UIElement { }

	class ToolUIElement : UIElement
	{
		internal ToolBase Tool;
	}

	/// <summary>
	/// The ribbon on screen: the caption area with the quick access tools, the tab headers and
	/// the selected tab's groups of large buttons, each group with its caption below.
	/// </summary>
	class RibbonControl : Control
	{
		static readonly Color BandColor = Color.FromArgb(214, 228, 245);
		static readonly Color GroupColor = Color.FromArgb(240, 245, 252);
		UltraToolbarsManager m_manager;
		ToolTip m_toolTip = new ToolTip() { ShowAlways = true };
		List<Tuple<Rectangle, string>> m_groups = new List<Tuple<Rectangle, string>>();
		bool m_pending;

		internal RibbonControl(UltraToolbarsManager manager)
		{
			m_manager = manager;
			Dock = DockStyle.Top;
			Height = 148;
			Visible = false;
			BackColor = BandColor;
		}

		internal void Changed()
		{
			Visible = m_manager.Ribbon.Visible;
			if (m_pending)
				return;
			m_pending = true;
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(Rebuild));
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			BeginInvoke(new MethodInvoker(Rebuild));
		}

		void Rebuild()
		{
			m_pending = false;
			SuspendLayout();
			while (Controls.Count > 0)
			{
				Button button = (Button)Controls[0];
				if (button.Image != null)
					button.Image.Dispose();
				button.Dispose();
			}
			m_toolTip.RemoveAll();
			m_groups.Clear();
			Ribbon ribbon = m_manager.Ribbon;

			// The caption area is built as elements, which the creation filter may change.
			RibbonCaptionAreaUIElement area = new RibbonCaptionAreaUIElement();
			IUIElementCreationFilter filter = m_manager.CreationFilter;
			if (filter == null || !filter.BeforeCreateChildElements(area))
			{
				foreach (ToolBase tool in ribbon.QuickAccessToolbar.Tools)
				{
					ToolUIElement element = new ToolUIElement();
					element.Tool = tool;
					area.ChildElements.Add(element);
				}
				area.ChildElements.Add(new QatQuickCustomizeToolUIElement());
			}
			if (filter != null)
				filter.AfterCreateChildElements(area);
			int x = 4;
			foreach (UIElement element in area.ChildElements)
			{
				ToolUIElement toolElement = element as ToolUIElement;
				// The quick customize element becomes an arrow button with no click handler, where
				// the library opens the quick access toolbar's customize menu.
				Button button = toolElement != null ? AddTool(toolElement.Tool, false, true) : AddButton("\u25BE", BandColor);
				if (button == null)
					continue;
				button.Bounds = new Rectangle(x, 2, button.Image != null ? 24 : TextWidth(button.Text) + 12, 22);
				x += button.Width + 2;
			}

			x = 4;
			foreach (RibbonTab tab in ribbon.Tabs)
			{
				RibbonTab thisTab = tab;
				Button header = AddButton(tab.Caption, tab == ribbon.SelectedTab ? GroupColor : BandColor);
				if (tab == ribbon.SelectedTab)
					header.Font = new Font(Font, FontStyle.Bold);
				header.Bounds = new Rectangle(x, 26, TextWidth(tab.Caption) + 20, 24);
				header.Click += delegate { ribbon.SelectedTab = thisTab; };
				x += header.Width + 2;
			}

			x = 4;
			if (ribbon.SelectedTab != null)
			{
				foreach (RibbonGroup group in ribbon.SelectedTab.Groups)
				{
					int left = x;
					foreach (ToolBase tool in group.Tools)
					{
						Button button = AddTool(tool, true, group.Settings.ShowToolTips != DefaultableBoolean.False);
						if (button == null)
							continue;
						button.Bounds = new Rectangle(x + 2, 54, Math.Max(56, TextWidth(button.Text) + 10), 68);
						x += button.Width + 2;
					}
					int width = Math.Max(x + 4, left + TextWidth(group.Caption) + 12) - left;
					m_groups.Add(Tuple.Create(new Rectangle(left, 52, width, 92), group.Caption));
					x = left + width + 4;
				}
			}
			ResumeLayout();
			Invalidate();
		}

		int TextWidth(string text)
		{
			return TextRenderer.MeasureText(text ?? string.Empty, Font).Width;
		}

		Button AddButton(string text, Color color)
		{
			Button button = new Button();
			button.FlatStyle = FlatStyle.Flat;
			button.FlatAppearance.BorderColor = Color.FromArgb(160, 185, 215);
			button.BackColor = color;
			button.Text = text;
			Controls.Add(button);
			return button;
		}

		/// <summary>A button for the tool, large (image above caption) in a group, small in the caption area.</summary>
		Button AddTool(ToolBase tool, bool large, bool toolTip)
		{
			if (!tool.SharedProps.Visible)
				return null;
			StateButtonTool state = tool as StateButtonTool;
			Button button = AddButton(tool.SharedProps.Caption, state != null && state.Checked ? Color.FromArgb(255, 214, 120) : GroupColor);
			button.Image = tool.GetImage(large ? 32 : 16);
			if (large)
				button.TextImageRelation = TextImageRelation.ImageAboveText;
			else if (button.Image != null)
				button.Text = string.Empty;
			button.Enabled = tool.SharedProps.Enabled;
			if (toolTip)
				m_toolTip.SetToolTip(button, tool.SharedProps.ToolTipText);
			button.Click += delegate { m_manager.Click(tool); };
			return button;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (SolidBrush brush = new SolidBrush(GroupColor))
				e.Graphics.FillRectangle(brush, 0, 50, Width, Height - 50);
			foreach (Tuple<Rectangle, string> group in m_groups)
			{
				Rectangle r = group.Item1;
				e.Graphics.DrawLine(Pens.LightSteelBlue, r.Right, r.Top + 4, r.Right, r.Bottom - 4);
				TextRenderer.DrawText(e.Graphics, group.Item2, Font, new Rectangle(r.Left, r.Bottom - 20, r.Width, 18), Color.DimGray, TextFormatFlags.HorizontalCenter);
			}
		}
	}
}
