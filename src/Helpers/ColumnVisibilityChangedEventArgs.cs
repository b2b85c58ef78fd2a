/*
 * Immutable event data for a routed event about a grid column being shown or hidden. It carries
 * the column, the new visibility and the name of the report class. All three values are fixed by
 * the constructor and exposed through read-only properties.
 */
using System;
using System.Windows;

namespace TrafficAnalyser.Helpers
{
	/// <summary>
	/// Event argument help for ColumnVisibilityChangedEventArgs
	/// </summary>
	public class ColumnVisibilityChangedEventArgs : RoutedEventArgs
	{
        //**********************************************************************
		// Private Fields
		//**********************************************************************		

		private readonly Column m_Column;
		private readonly bool m_IsVisible;
		private readonly String m_ReportClassName;

        //**********************************************************************
        // Constructors
        //**********************************************************************

		public ColumnVisibilityChangedEventArgs(Column column, bool isChecked, String reportClassName)
		{
			m_Column = column;
			// The isChecked argument is stored as the visibility, so IsVisible returns exactly the
			// checked state passed in.
			m_IsVisible = isChecked;
			m_ReportClassName = reportClassName;
		}

        //**********************************************************************
        // Public Properties 
        //**********************************************************************

		public Column GridColumn
		{
			get
			{
				return m_Column;
			}
		}

		public bool IsVisible
		{
			get
			{
				return m_IsVisible;
			}
		}

		public String ReportClassName
		{
			get
			{
				return m_ReportClassName;
			}
		}
	}
}
