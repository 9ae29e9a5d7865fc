/*
 * Declares the events a module raises toward the host and their argument types, plus the rights
 * and module info handed to modules. Each argument class sets its values once in the constructor
 * and exposes them read-only, so one handler cannot change what later handlers see. Customer,
 * system, measurement, employee and task changes carry string IDs; measure type and link target
 * are ints.
 */
using System;

namespace Obbera.Modul
{
	public delegate void CustomerChanged(object sender, CustomerChangedEventArgs e);
	public delegate void SystemChanged(object sender, SystemChangedEventArgs e);
	public delegate void MeasurementChanged(object sender, MeasurementChangedEventArgs e);
	public delegate void MeasureTypeChanged(object sender, MeasureTypeChangedEventArgs e);
	public delegate void EmployeeChanged(object sender, EmployeeChangedEventArgs e);
	public delegate void TaskChanged(object sender, TaskChangedEventArgs e);
	public delegate void LinkModul(object sender, LinkModulEventArgs e);
	public delegate void ModulState(object sender, StateEventArgs e);
	public delegate void Progress(object sender, ProgressEventArgs e);
	public delegate void ModulHeader(object sender, ModulHeaderEventArgs e);
	public delegate void StatusText(object sender, StatusTextEventArgs e);

	public class CustomerChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Only the customer event carries a name as well as an ID, matching SetActualCustomer's
		/// two arguments.
		/// </summary>
		public CustomerChangedEventArgs(string id, string name) { ID = id; Name = name; }
		public string ID { get; private set; }
		public string Name { get; private set; }
	}

	public class SystemChangedEventArgs : EventArgs
	{
		public SystemChangedEventArgs(string id) { ID = id; }
		public string ID { get; private set; }
	}

	public class MeasurementChangedEventArgs : EventArgs
	{
		public MeasurementChangedEventArgs(string id) { ID = id; }
		public string ID { get; private set; }
	}

	public class MeasureTypeChangedEventArgs : EventArgs
	{
		public MeasureTypeChangedEventArgs(int measureType) { MeasureType = measureType; }
		public int MeasureType { get; private set; }
	}

	public class EmployeeChangedEventArgs : EventArgs
	{
		public EmployeeChangedEventArgs(string id) { ID = id; }
		public string ID { get; private set; }
	}

	public class TaskChangedEventArgs : EventArgs
	{
		public TaskChangedEventArgs(string id) { ID = id; }
		public string ID { get; private set; }
	}

	public class LinkModulEventArgs : EventArgs
	{
		public LinkModulEventArgs(int modulIndex) { ModulIndex = modulIndex; }
		public int ModulIndex { get; private set; }
	}

	public class StateEventArgs : EventArgs
	{
		public StateEventArgs(bool enabled) { Enabled = enabled; }
		public bool Enabled { get; private set; }
	}

	/// <summary>
	/// Value in 0..Maximum shown in percent, or (ShowPercent false) a running "please wait" bar;
	/// a value of 0 or less ends the progress.
	/// </summary>
	public class ProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Nothing checks the range. For example, Value 30 with Maximum 120 is 25 percent when
		/// ShowPercent is set, while a Value of 0 or less signals the end.
		/// </summary>
		public ProgressEventArgs(int value, int maximum, bool showPercent) { Value = value; Maximum = maximum; ShowPercent = showPercent; }
		public int Value { get; private set; }
		public int Maximum { get; private set; }
		public bool ShowPercent { get; private set; }
	}

	public class ModulHeaderEventArgs : EventArgs
	{
		public ModulHeaderEventArgs(string text) { Text = text; }
		public string Text { get; private set; }
	}

	/// <summary>An empty, plain status text clears the status field.</summary>
	public class StatusTextEventArgs : EventArgs
	{
		public StatusTextEventArgs() : this(string.Empty, false) { }
		/// <summary>
		/// Important sets a text apart from plain status text; only an empty text with Important
		/// false counts as clearing.
		/// </summary>
		public StatusTextEventArgs(string statusText, bool important) { StatusText = statusText; Important = important; }
		public string StatusText { get; private set; }
		public bool Important { get; private set; }
	}

	/// <summary>
	/// Passed to Interface.ShowModul together with the program type and config.
	/// </summary>
	public enum UserRights
	{
		READ,
		READ_MODIFY
	}

	/// <summary>Name and images of a module with a ribbon button, handed to every module.</summary>
	public class ModulInfo
	{
		/// <summary>
		/// These are fields rather than properties, so whoever holds an instance can change it;
		/// Bitmap holds a reference to the image, not a copy.
		/// </summary>
		public string Name;
		public System.Drawing.Bitmap Bitmap;
		public int Index;
	}
}

namespace Obbera.Modul
{
	/// <summary>Names of the known module indexes; an index without a name prints as its number.</summary>
	public enum ModulIndex
	{
	}
}
