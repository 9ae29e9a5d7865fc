/*
 * Holds one record keyed by a module index: customer ID and name, system, measurement, employee
 * and task IDs, and a measure type. The constructor sets every field, and each property reads or
 * writes its field directly with no checks, so null strings or any integer values pass through
 * unchanged.
 */
using System;

namespace Obbera.EasySoft
{
	/// <summary>
	/// Summary description for ModulHistory.
	/// </summary>
	internal class ModulHistory
	{
		private int m_iModulIndex;
		private String m_strCustomerID;
		private String m_strCustomerName;
		private String m_strSystemID;
		private String m_strMeasurementID;
		private String m_strEmployeeID;
		private String m_strTaskID;
		private int m_iMeasureType;

		/// <summary>
		/// The parameter order differs from the property order: the system ID comes before the
		/// measurement ID here.
		/// </summary>
		public ModulHistory( int iModulIndex,
			String strCustomerID,
			String strCustomerName,
			String strSystemID,
			String strMeasurementID,
			String strEmployeeID,
			String strTaskID,
			int iMeasureType)
		{
			m_iModulIndex = iModulIndex;
			m_strCustomerID = strCustomerID;
			m_strCustomerName = strCustomerName;
			m_strSystemID = strSystemID;
			m_strMeasurementID = strMeasurementID;
			m_strEmployeeID = strEmployeeID;
			m_strTaskID = strTaskID;
			m_iMeasureType = iMeasureType;
		}
		public int ModulIndex
		{
			get{return m_iModulIndex;}
			set{m_iModulIndex = value;}
		}
		public String CustomerID
		{
			get{return m_strCustomerID;}
			set{m_strCustomerID = value;}
		}
		public String CustomerName
		{
			get{return m_strCustomerName;}
			set{m_strCustomerName = value;}
		}
		public String MeasurementID
		{
			get{return m_strMeasurementID;}
			set{m_strMeasurementID = value;}
		}
		public String SystemID
		{
			get{return m_strSystemID;}
			set{m_strSystemID = value;}
		}
		public String EmployeeID
		{
			get{return m_strEmployeeID;}
			set{m_strEmployeeID = value;}
		}
		public String TaskID
		{
			get{return m_strTaskID;}
			set{m_strTaskID = value;}
		}
		public int MeasureType
		{
			get{return m_iMeasureType;}
			set{m_iMeasureType = value;}
		}
	}
}
