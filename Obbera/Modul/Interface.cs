using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Obbera.Base;
using Obbera.DB;

namespace Obbera.Modul
{
	/// <summary>
	/// Base class of every plug-in module. ModulManager creates each non-abstract type derived from
	/// it (found by this class's full name) and talks to the module only through these members.
	/// </summary>
	public abstract class Interface
	{
		public abstract event CustomerChanged CustomerChanged;
		public abstract event SystemChanged SystemChanged;
		public abstract event MeasurementChanged MeasurementChanged;
		public abstract event MeasureTypeChanged MeasureTypeChanged;
		public abstract event EventHandler ComplianceTestingConfigChanged;
		public abstract event EmployeeChanged EmployeeChanged;
		public abstract event TaskChanged TaskChanged;
		public abstract event LinkModul LinkModul;
		public abstract event ModulState ModulState;
		public abstract event Obbera.Base.Log.LogEvent LogMessage;
		public abstract event Progress Progress;
		public abstract event ModulHeader ModulHeader;
		public abstract event StatusText StatusText;

		/// <summary>Unique index of the module; it decides the order of tabs and buttons.</summary>
		public abstract int GetIndex();
		public abstract string GetName();
		public abstract string GetNameHelp();
		public abstract string GetCategory();
		public abstract string GetCategoryHelp();
		public abstract Bitmap GetBitmap();
		public abstract Bitmap GetSmallBitmap();
		public abstract bool IsEnabled();
		/// <summary>Whether the module is offered at all for this program type, rights and config.</summary>
		public abstract bool ShowModul(ProgramType programType, UserRights userRights, Config config);
		public abstract void SetRibbonTab(RibbonTab tab, Database database);
		/// <summary>Receives the ModulInfo of every module that has a ribbon button.</summary>
		public abstract void AllAvailableModuls(ArrayList moduls);
		/// <summary>Shows the module in the panel; a non-zero result is the index of a module to link to.</summary>
		public abstract int Activate(Panel panel, Database database);
		/// <summary>False keeps the module active.</summary>
		public abstract bool Deactivate();
		public abstract void SetActualCustomer(string customerID, string customerName);
		public abstract void SetActualSystem(string systemID);
		public abstract void SetActualMeasurement(string measurementID);
		public abstract void SetActualMeasureType(int measureType);
		public abstract void SetActualComplianceTestingConfig();
		public abstract void SetActualEmployee(string employeeID);
		public abstract void SetActualTask(string taskID);
	}
}
