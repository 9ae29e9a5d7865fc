// Stand-in for the plug-in modules: two example modules whose panel shows the context that
// ModulManager hands them and raises each module event that ModulManager handles.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Obbera.Base;
using Obbera.Base.Log;
using Obbera.DB;
using Obbera.Modul;

namespace ModulExample
{
	public class CustomerModul : ExampleModul
	{
		public CustomerModul() : base(10, "Customer example", "Customers")
		{
		}
	}

	public class MeasurementModul : ExampleModul
	{
		public MeasurementModul() : base(20, "Measurement example", "Measurements")
		{
		}
	}

	/// <summary>
	/// One example module. Its panel holds a label per context value ("label" + name), and rows of
	/// input boxes ("text..." or "number...") with the button ("button...") that raises an event.
	/// </summary>
	public abstract class ExampleModul : Obbera.Modul.Interface
	{
		static readonly string[] s_context = { "CustomerID", "CustomerName", "System", "Measurement", "Employee", "Task", "MeasureType", "ComplianceTesting" };

		protected ExampleModul(int index, string name, string category)
		{
			m_index = index;
			m_name = name;
			m_category = category;
			m_values = new string[s_context.Length];
			m_labels = new Label[s_context.Length];
			for (int i = 0; i < m_values.Length; ++i)
				m_values[i] = string.Empty;
		}

		public override event CustomerChanged CustomerChanged;
		public override event SystemChanged SystemChanged;
		public override event MeasurementChanged MeasurementChanged;
		public override event MeasureTypeChanged MeasureTypeChanged;
		public override event EventHandler ComplianceTestingConfigChanged;
		public override event EmployeeChanged EmployeeChanged;
		public override event TaskChanged TaskChanged;
		public override event LinkModul LinkModul;
		public override event ModulState ModulState;
		public override event LogEvent LogMessage;
		public override event Progress Progress;
		public override event ModulHeader ModulHeader;
		public override event StatusText StatusText;

		public override int GetIndex()
		{
			return m_index;
		}

		public override string GetName()
		{
			return m_name;
		}

		public override string GetNameHelp()
		{
			return m_name + ": raises each module event";
		}

		public override string GetCategory()
		{
			return m_category;
		}

		public override string GetCategoryHelp()
		{
			return "Example modules";
		}

		public override Bitmap GetBitmap()
		{
			return Blank(32);
		}

		public override Bitmap GetSmallBitmap()
		{
			return Blank(16);
		}

		public override bool IsEnabled()
		{
			return true;
		}

		public override bool ShowModul(ProgramType programType, UserRights userRights, Config config)
		{
			return true;
		}

		public override void SetRibbonTab(RibbonTab tab, Database database)
		{
		}

		/// <summary>The link button goes to the other module of the list.</summary>
		public override void AllAvailableModuls(ArrayList moduls)
		{
			foreach (ModulInfo info in moduls)
			{
				if (info.Index != m_index)
					m_linkIndex = info.Index;
			}
		}

		public override int Activate(Panel panel, Database database)
		{
			if (m_view == null)
				Build();
			panel.Controls.Add(m_view);
			return 0;
		}

		public override bool Deactivate()
		{
			return !m_refuse.Checked;
		}

		public override void SetActualCustomer(string customerID, string customerName)
		{
			Show(0, customerID);
			Show(1, customerName);
		}

		public override void SetActualSystem(string systemID)
		{
			Show(2, systemID);
		}

		public override void SetActualMeasurement(string measurementID)
		{
			Show(3, measurementID);
		}

		public override void SetActualEmployee(string employeeID)
		{
			Show(4, employeeID);
		}

		public override void SetActualTask(string taskID)
		{
			Show(5, taskID);
		}

		public override void SetActualMeasureType(int measureType)
		{
			Show(6, measureType.ToString());
		}

		/// <summary>Counts the calls, so each one can be seen.</summary>
		public override void SetActualComplianceTestingConfig()
		{
			Show(7, (++m_complianceCount).ToString());
		}

		void Show(int i, string value)
		{
			m_values[i] = value;
			if (m_labels[i] != null)
				m_labels[i].Text = value;
		}

		static Bitmap Blank(int size)
		{
			Bitmap bitmap = new Bitmap(size, size);
			// A white corner, which ModulManager makes transparent, around a plain square.
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				g.FillRectangle(Brushes.SteelBlue, 2, 2, size - 4, size - 4);
			}
			return bitmap;
		}

		void Build()
		{
			m_view = new FlowLayoutPanel();
			m_view.Dock = DockStyle.Fill;
			m_view.AutoScroll = true;
			Add(new Label(), "labelTitle", m_category + " / " + m_name, true);
			for (int i = 0; i < s_context.Length; ++i)
			{
				Add(new Label(), string.Empty, s_context[i] + ":", false);
				m_labels[i] = (Label)Add(new Label(), "label" + s_context[i], m_values[i], true);
			}
			Row("Customer", "Customer changed", () => CustomerChanged?.Invoke(this, new CustomerChangedEventArgs(Input("textCustomerID"), Input("textCustomerName"))), "textCustomerID", "textCustomerName");
			Row("System", "System changed", () => SystemChanged?.Invoke(this, new SystemChangedEventArgs(Input("textSystem"))), "textSystem");
			Row("Measurement", "Measurement changed", () => MeasurementChanged?.Invoke(this, new MeasurementChangedEventArgs(Input("textMeasurement"))), "textMeasurement");
			Row("MeasureType", "Measure type changed", () => MeasureTypeChanged?.Invoke(this, new MeasureTypeChangedEventArgs(Number("numberMeasureType"))), "numberMeasureType");
			Row("Employee", "Employee changed", () => EmployeeChanged?.Invoke(this, new EmployeeChangedEventArgs(Input("textEmployee"))), "textEmployee");
			Row("Task", "Task changed", () => TaskChanged?.Invoke(this, new TaskChangedEventArgs(Input("textTask"))), "textTask");
			Row("ComplianceTesting", "Compliance testing config changed", () => ComplianceTestingConfigChanged?.Invoke(this, EventArgs.Empty));
			Row("Link", "Link to the other module", () => LinkModul?.Invoke(this, new LinkModulEventArgs(m_linkIndex)));
			Row("ProgressPercent", "Progress in percent", () => Progress?.Invoke(this, new ProgressEventArgs(Number("numberProgress"), 100, true)), "numberProgress");
			Row("ProgressWait", "Progress: please wait", () => Progress?.Invoke(this, new ProgressEventArgs(1, 100, false)));
			Row("ProgressEnd", "Progress end", () => Progress?.Invoke(this, new ProgressEventArgs(-1, 100, false)));
			Row("Status", "Status text", () => StatusText?.Invoke(this, new StatusTextEventArgs(Input("textStatus"), false)), "textStatus");
			Row("StatusImportant", "Important status text", () => StatusText?.Invoke(this, new StatusTextEventArgs(Input("textStatus"), true)));
			Row("Header", "Header", () => ModulHeader?.Invoke(this, new ModulHeaderEventArgs(Input("textHeader"))), "textHeader");
			Row("Disable", "Disable own ribbon button", () => ModulState?.Invoke(this, new StateEventArgs(false)));
			Row("Log", "Log message", () => LogMessage?.Invoke(this, new LogEventArgs(LogType.Information, Number("numberLog"), Input("textLog"))), "numberLog", "textLog");
			Row("Throw", "Throw an exception", () => { throw new InvalidOperationException("Test exception of " + m_name); });
			m_refuse = (CheckBox)Add(new CheckBox(), "checkRefuse", "Refuse to close", true);
		}

		void Row(string name, string caption, Action action, params string[] inputs)
		{
			foreach (string input in inputs)
			{
				if (input.StartsWith("number"))
					Add(new NumericUpDown { Minimum = -1, Maximum = 99999 }, input, null, false);
				else
					Add(new TextBox(), input, string.Empty, false);
			}
			Add(new Button(), "button" + name, caption, true).Click += delegate { action(); };
		}

		Control Add(Control control, string name, string text, bool lastInRow)
		{
			control.Name = name;
			if (text != null)
				control.Text = text;
			if (!(control is TextBox || control is NumericUpDown))
				control.AutoSize = true;
			m_view.Controls.Add(control);
			m_view.SetFlowBreak(control, lastInRow);
			return control;
		}

		string Input(string name)
		{
			return m_view.Controls[name].Text;
		}

		int Number(string name)
		{
			return (int)((NumericUpDown)m_view.Controls[name]).Value;
		}

		int m_index;
		string m_name;
		string m_category;
		int m_linkIndex;
		int m_complianceCount;
		string[] m_values;
		Label[] m_labels;
		FlowLayoutPanel m_view;
		CheckBox m_refuse;
	}
}
