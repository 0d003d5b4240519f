/*
 * Wraps a Crystal Reports document in a typed class and pairs it with a cache component.
 * rptScanSoftware names its embedded report resource and exposes seven sections and sixteen
 * parameter fields, each read by a fixed index into the report's collections.
 * CachedrptScanSoftware answers the cache interface with constant values and creates a new
 * rptScanSoftware whenever a report is requested. Because nothing is looked up by name, any change
 * to the order of sections or parameters in the .rpt must be mirrored in the indices here.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

namespace solvoDor.iQNetScan.GUI
{
	public class rptScanSoftware : ReportClass
	{
		public rptScanSoftware()
		{
		}
		
		/// <summary>
		/// The getter always returns the fixed resource name and the setter ignores its value, so
		/// the loaded report can't be switched through this property.
		/// </summary>
		public override string ResourceName
		{
			get{ return "rptScanSoftware.rpt";}
			set{}
		}

		/// <summary>
		/// Each property here is hidden from the property grid and from designer serialization, so
		/// it is meant for use from code only.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CrystalDecisions.CrystalReports.Engine.Section Section1
		{
			get
			{
				return this.ReportDefinition.Sections[0];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section2
		{
			get
			{
				return this.ReportDefinition.Sections[1];

			}
		}

		/// <summary>
		/// Section names don't follow the index order. Section8 is index 2 and Section9 is index 3,
		/// ahead of Section3 at index 4, so the index is what ties a property to its section.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section8
		{
			get
			{
				return this.ReportDefinition.Sections[2];

			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section9
		{
			get
			{
				return this.ReportDefinition.Sections[3];
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CrystalDecisions.CrystalReports.Engine.Section Section3
		{
			get
			{
				return this.ReportDefinition.Sections[4];

			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section4
		{
			get
			{
				return this.ReportDefinition.Sections[5];

			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section5
		{
			get
			{
				return this.ReportDefinition.Sections[6];
			}
		}

		/// <summary>
		/// The parameter accessors cover indices 0 to 15 in turn, starting with ScheduledTime,
		/// StartTime and EndTime at 0, 1 and 2. Setting a value on the wrong index puts it into
		/// another parameter without any error from this class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_ScheduledTime
		{
			get
			{
				return this.DataDefinition.ParameterFields[0];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_StartTime
		{
			get
			{
				return this.DataDefinition.ParameterFields[1];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_EndTime
		{
			get
			{
				return this.DataDefinition.ParameterFields[2];
			}
		}

		/// <summary>
		/// Outcome is index 3, and StandardsApply, MandatoryBreaches and ProhibitedBreaches follow
		/// at 4, 5 and 6.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_Outcome
		{
			get
			{
				return this.DataDefinition.ParameterFields[3];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_StandardsApply
		{
			get
			{
				return this.DataDefinition.ParameterFields[4];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_MandatoryBreaches
		{
			get
			{
				return this.DataDefinition.ParameterFields[5];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_ProhibitedBreaches
		{
			get
			{
				return this.DataDefinition.ParameterFields[6];
			}
		}

		/// <summary>
		/// SoftwareCount is index 7. Scanned, Partial, Verified and NotVerified follow at 8 to 11.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_SoftwareCount
		{
			get
			{
				return this.DataDefinition.ParameterFields[7];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_Scanned
		{
			get
			{
				return this.DataDefinition.ParameterFields[8];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_Partial
		{
			get
			{
				return this.DataDefinition.ParameterFields[9];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_Verified
		{
			get
			{
				return this.DataDefinition.ParameterFields[10];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_NotVerified
		{
			get
			{
				return this.DataDefinition.ParameterFields[11];
			}
		}

		
		/// <summary>
		/// High, Medium and Low take indices 12, 13 and 14.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_High
		{
			get
			{
				return this.DataDefinition.ParameterFields[12];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_Medium
		{
			get
			{
				return this.DataDefinition.ParameterFields[13];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_Low
		{
			get
			{
				return this.DataDefinition.ParameterFields[14];
			}
		}
		
		/// <summary>
		/// Acceptable is the last parameter, at index 15. A report with fewer parameter fields
		/// would not match this class.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CrystalDecisions.Shared.IParameterField Parameter_Acceptable
		{
			get
			{
				return this.DataDefinition.ParameterFields[15];
			}
		}
	}
	/// <summary>
	/// Implements the cache interface with constant answers. Every setter in this class discards
	/// its argument.
	/// </summary>
	[ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
	public class CachedrptScanSoftware : Component, CrystalDecisions.ReportSource.ICachedReport
	{
		public CachedrptScanSoftware()
		{
		}
		
		/// <summary>
		/// Always reports the document as cacheable.
		/// </summary>
		public virtual bool IsCacheable
		{
			get{ return true;}
			set{}
		}
		
		/// <summary>
		/// Always false, so logon details are not shared.
		/// </summary>
		public virtual bool ShareDBLogonInfo
		{
			get{ return false;}
			set{}
		}
		
		/// <summary>
		/// Uses the library's default timeout constant and ignores any value set.
		/// </summary>
		public virtual TimeSpan CacheTimeOut
		{
			get{ return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;}
			set{}
		}


        /// <summary>
        /// Builds a new rptScanSoftware on each call and passes this component's Site to it, so
        /// each caller gets its own document.
        /// </summary>
        public virtual ReportDocument CreateReport()
		{
			ReportDocument document = new rptScanSoftware();
			document.Site = this.Site;
			return document;
		}


        public virtual string GetCustomizedCacheKey(RequestContext request)
		{
			// No custom key is built. Null is returned for every request.
			string key = null;
			return key;
		}
	}
}
