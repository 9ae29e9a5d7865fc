using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Infragistics.Win.FormattedLinkLabel;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;
using Obbera.Base;
using Obbera.Base.Log;
using Obbera.DB;
using Obbera.UI;

namespace Obbera.EasySoft
{
	/// <summary>
	/// Main window: the ribbon with the modules that ModulManager loads, each tab led by the
	/// general group (Back, Log, Licence, Product info, About), the module panel and the status
	/// bar with the status text and the progress bar.
	/// </summary>
	internal class EasysoftMain : Form
	{
		private ResourceManager m_rm;
		private Database m_database;
		private ProgramType m_programType;
		private string m_strProductName;
		private UltraToolbarsManager m_toolbarsManager;
		private ModulManager m_modulManager;
		private LogWindow m_logWindow;
		private ArrayList m_backTools;

		public EasysoftMain(ResourceManager rm, Database database, ProgramType programType)
		{
			m_rm = rm;
			m_database = database;
			m_programType = programType;
			m_strProductName = Localize.GetText(rm, "Title." + programType.ToString());
			m_backTools = new ArrayList();
			NewLogWindow();

			SuspendLayout();
			Text = m_strProductName;
			Icon = (Icon)rm.GetObject("ObberaIcon");
			Size = new Size(1024, 700);
			StartPosition = FormStartPosition.CenterScreen;
			BackColor = UIDefaults.BackColor;

			// Docking runs from the last control added, so the fill panel comes first.
			Panel panel = new Panel();
			panel.Dock = DockStyle.Fill;
			Controls.Add(panel);

			UltraStatusPanel progressPanel = new UltraStatusPanel();
			progressPanel.Style = PanelStyle.Progress;
			progressPanel.Width = 200;
			progressPanel.Visible = false;
			UltraStatusPanel containerPanel = new UltraStatusPanel();
			containerPanel.Style = PanelStyle.ControlContainer;
			UltraFormattedLinkLabel statusText = new UltraFormattedLinkLabel();
			containerPanel.Control = statusText;
			UltraStatusBar statusBar = new UltraStatusBar();
			statusBar.Dock = DockStyle.Bottom;
			statusBar.Panels.Add(containerPanel);
			statusBar.Panels.Add(progressPanel);
			Controls.Add(statusBar);

			m_toolbarsManager = new UltraToolbarsManager();
			m_toolbarsManager.Office2007UICompatibility = true;
			m_toolbarsManager.FormDisplayStyle = FormDisplayStyle.RoundedSizable;
			m_toolbarsManager.CreationFilter = new MyCreationFilter();
			m_toolbarsManager.DockWithinContainer = this;
			m_toolbarsManager.Ribbon.Visible = true;
			m_toolbarsManager.ToolClick += new ToolClickEventHandler(OnToolClick);

			m_modulManager = new ModulManager(this, rm, database, programType);
			m_modulManager.Panel = panel;
			m_modulManager.ProgressStatus = progressPanel;
			m_modulManager.StatusPanelContainer = containerPanel;
			m_modulManager.StatusPanelText = statusText;
			m_modulManager.AddMenu(m_toolbarsManager);
			m_modulManager.AddQuickAccessToolbar(m_toolbarsManager.Ribbon.QuickAccessToolbar);
			m_modulManager.SetProductInfoText(programType);

			FormClosing += new FormClosingEventHandler(OnFormClosing);
			ResumeLayout();
		}

		/// <summary>
		/// The general group at the head of the tab of this category. Tool keys end with the
		/// category, so they are unique per tab; the tool's Tag names what it does.
		/// </summary>
		public RibbonGroup GetGeneralGroup(string category)
		{
			RibbonGroup group = new RibbonGroup("General" + category, Localize.GetText(m_rm, "Group.General.Text"));
			group.Settings.ShowToolTips = Infragistics.Win.DefaultableBoolean.True;
			foreach (string strName in new string[] { "Back", "Log", "License", "ProductInfo", "About" })
			{
				ButtonTool tool = new ButtonTool(strName + category);
				tool.Tag = strName;
				tool.SharedProps.Caption = Localize.GetText(m_rm, "Menu." + strName + ".Text");
				Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
				appearance.Image = (Bitmap)m_rm.GetObject("Menu." + strName + ".Bitmap");
				tool.InstanceProps.AppearancesLarge.Appearance = appearance;
				tool.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
				if (strName == "Back")
				{
					tool.SharedProps.Visible = false;
					m_backTools.Add(tool);
				}
				group.Tools.Add(tool);
			}
			return group;
		}

		public void ShowBackButton(bool bShow)
		{
			foreach (ButtonTool tool in m_backTools)
				tool.SharedProps.Visible = bShow;
		}

		/// <summary>
		/// Shows the text after the product name in the title; an empty text leaves the product
		/// name alone. Every caller passes false as the second argument.
		/// </summary>
		public void SetTitle(string strText, bool bFlag)
		{
			Text = strText.Length > 0 ? m_strProductName + " - " + strText : m_strProductName;
		}

		/// <summary>
		/// Every log event goes to the log window, also while it is hidden; the sender is kept in
		/// the event for its row.
		/// </summary>
		public void OnLogMessage(object sender, LogEventArgs logArgs)
		{
			logArgs.Sender = sender;
			m_logWindow.NewLogEvent(logArgs);
		}

		private void NewLogWindow()
		{
			m_logWindow = new LogWindow(m_rm, m_database, m_programType);
			// The handle lets the window take rows before it is shown.
			IntPtr handle = m_logWindow.Handle;
		}

		private void OnToolClick(object sender, ToolClickEventArgs e)
		{
			m_modulManager.OnToolClicked(sender, e);
			switch (e.Tool.Tag as string)
			{
				case "Back":
					m_modulManager.ActivatePreviousModule();
					break;
				case "Log":
					if (m_logWindow.IsClosed())
						NewLogWindow();
					m_logWindow.Show();
					m_logWindow.Activate();
					break;
				case "License":
					new License(m_rm, m_database, LicenseType.Update, m_programType).ShowDialog(this);
					break;
				case "ProductInfo":
					new ProductInfo(m_programType, m_rm, m_database).ShowDialog(this);
					break;
				case "About":
					new About(m_programType, m_rm, m_database, Program.GetVersion(m_programType)).ShowDialog(this);
					break;
			}
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			if (!m_modulManager.CloseModul())
				e.Cancel = true;
		}
	}
}
