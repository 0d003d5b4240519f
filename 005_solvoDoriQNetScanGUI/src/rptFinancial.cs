/*
 * Wraps a Crystal Reports document in a typed class and pairs it with a cache component.
 * rptFinancial names the embedded report resource and exposes the report's sections and its two
 * parameter fields by fixed position. CachedrptFinancial builds a fresh rptFinancial on each
 * CreateReport call. Every accessor reads by index, so the order here must match the order inside
 * the .rpt.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

namespace solvoDor.iQNetScan.GUI
{
	public class rptFinancial : ReportClass
	{
		public rptFinancial()
		{
		}

		/// <summary>
		/// The getter always returns the fixed resource name and the setter discards any value, so
		/// this property can't point the report at another file.
		/// </summary>
		public override string ResourceName
		{
			get{ return "rptFinancial.rpt";}
			set{}
		}
		
		/// <summary>
		/// Browsable(false) hides each of these properties from the property grid, and the Hidden
		/// setting keeps the designer from writing them into code.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section3
		{
			get
			{
				return this.ReportDefinition.Sections[2];
			}
		}
		
		/// <summary>
		/// Names and indices don't run together here. Section7 reads index 3, Section6 index 4 and
		/// Section8 index 5, so go by the index, not the name.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section7
		{
			get
			{
				return this.ReportDefinition.Sections[3];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section6
		{
			get
			{
				return this.ReportDefinition.Sections[4];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section8
		{
			get
			{
				return this.ReportDefinition.Sections[5];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section4
		{
			get
			{
				return this.ReportDefinition.Sections[6];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section Section5
		{
			get
			{
				return this.ReportDefinition.Sections[7];
			}
		}
		
		/// <summary>
		/// Parameters are read by position, index 0 as ShowSummary and index 1 as ShowComputers.
		/// Adding or reordering parameters in the report means updating these indices.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_ShowSummary
		{
			get
			{
				return this.DataDefinition.ParameterFields[0];
			}
		}


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_ShowComputers
        {
            get
            {
                return this.DataDefinition.ParameterFields[1];
            }
        }
	}
	/// <summary>
	/// Implements the cache interface with fixed answers. Every setter below drops its argument, so
	/// callers can't change caching behaviour at run time.
	/// </summary>
	[ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
	public class CachedrptFinancial : Component, CrystalDecisions.ReportSource.ICachedReport
	{
		public CachedrptFinancial()
		{
		}
		
		public virtual bool IsCacheable
		{
			get{ return true;}
			set{}
		}
		
		public virtual bool ShareDBLogonInfo
		{
			get{ return false;}
			set{}
		}
		
		public virtual TimeSpan CacheTimeOut
		{
			get{ return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;}
			set{}
		}



        /// <summary>
        /// Each call builds a new rptFinancial and hands it this component's Site, so the report
        /// shares the component's container.
        /// </summary>
        public virtual ReportDocument CreateReport()
		{
			ReportDocument document = new rptFinancial();
			document.Site = this.Site;
			return document;
		}


        public virtual string GetCustomizedCacheKey(RequestContext request)
		{
			// No custom key is built. Null comes back for every request.
			string key = null;
			return key;
		}


	}
}
