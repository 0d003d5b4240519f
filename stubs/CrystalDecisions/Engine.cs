// Stand-in for CrystalDecisions.CrystalReports.Engine (the Crystal Reports report document).
// There is no report definition: a report keeps the data set and the parameter values it is given,
// and CrystalReportViewer shows them.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
	public class ReportDocument : Component
	{
		readonly ReportDefinition m_definition = new ReportDefinition();
		readonly DataDefinition m_data = new DataDefinition();

		public ReportDefinition ReportDefinition { get { return m_definition; } }
		public DataDefinition DataDefinition { get { return m_data; } }

		// The data set the report shows; each table is shown in turn.
		internal DataSet DataSource { get; private set; }

		public void SetDataSource(DataSet dataSet)
		{
			DataSource = dataSet;
		}

		// Sets the named parameter, adding it (in call order) the first time it is named.
		public void SetParameterValue(string name, object val)
		{
			m_data.ParameterFields.Set(name, val);
		}

		// The title the viewer shows.
		internal virtual string Title { get { return GetType().Name; } }
	}

	// A report class compiled with its definition (named by ResourceName).
	public class ReportClass : ReportDocument
	{
		public virtual string ResourceName { get; set; }

		internal override string Title
		{
			get
			{
				string name = ResourceName;
				if (string.IsNullOrEmpty(name)) return base.Title;
				return name.EndsWith(".rpt") ? name.Substring(0, name.Length - 4) : name;
			}
		}
	}

	public class ReportDefinition
	{
		readonly Sections m_sections = new Sections();

		public Sections Sections { get { return m_sections; } }
	}

	// Sections by position; without a definition a section is made when first asked for.
	public class Sections
	{
		readonly List<Section> m_list = new List<Section>();

		public Section this[int index]
		{
			get
			{
				while (m_list.Count <= index) m_list.Add(new Section());
				return m_list[index];
			}
		}
	}

	public class Section
	{
	}

	public class DataDefinition
	{
		readonly ParameterFieldDefinitions m_parameters = new ParameterFieldDefinitions();

		public ParameterFieldDefinitions ParameterFields { get { return m_parameters; } }
	}

	// The report's parameters in the order they were first set.
	public class ParameterFieldDefinitions : IEnumerable
	{
		readonly List<ParameterFieldDefinition> m_list = new List<ParameterFieldDefinition>();

		public int Count { get { return m_list.Count; } }
		public ParameterFieldDefinition this[int index] { get { return m_list[index]; } }

		internal void Set(string name, object val)
		{
			ParameterFieldDefinition field = m_list.Find(f => string.Equals(f.Name, name, System.StringComparison.OrdinalIgnoreCase));
			if (field == null) m_list.Add(field = new ParameterFieldDefinition(name));
			field.Value = val;
		}

		public IEnumerator GetEnumerator() { return m_list.GetEnumerator(); }
	}

	public class ParameterFieldDefinition : IParameterField
	{
		internal ParameterFieldDefinition(string name) { Name = name; }

		public string Name { get; private set; }
		public object Value { get; internal set; }
	}
}
