using System;
using System.Collections;
using System.Diagnostics;

using iQNetScan.DAL;


namespace solvoDor.Service.iQNetScan
{
	/// <summary>
	/// This class is derived from iQDatabase and is used to create the tables specific to iQNetScan/iQp2p.
	/// </summary>
	internal partial class CreateNetScanTables : iQDatabase
	{
		#region Create results table

		internal void Create_Results()
		{
			try
			{
				if (this.DoesTableExist("NS_Results") == false)
				{
#if(DEBUG)
					Trace.WriteLine(string.Format("{0}{1}", "Creating ", "NS_Results)"));
#endif
					ArrayList columns = new ArrayList();
					ArrayList fKeys = new ArrayList();

					columnDetails IDcd = new columnDetails("ID", "INT"); IDcd.NotNull = true; IDcd.PrimaryKey = true; IDcd.Unsigned = true; IDcd.AutoIncrement = true;
					columns.Add(IDcd);

					columnDetails ScanIDcd = new columnDetails("ScanID", "INT"); ScanIDcd.NotNull = true; ScanIDcd.Unsigned = true;
					columns.Add(ScanIDcd);

					columnDetails MachineIDcd = new columnDetails("MachineID", "INT"); MachineIDcd.NotNull = true; MachineIDcd.Unsigned = true;
					columns.Add(MachineIDcd);

					columnDetails WMIPropertyIDcd = new columnDetails("WMIPropertyID", "INT"); WMIPropertyIDcd.NotNull = true; WMIPropertyIDcd.Unsigned = true;
					columns.Add(WMIPropertyIDcd);

					columnDetails ResultInstanceIDcd = new columnDetails("ResultInstanceID", "INT"); ResultInstanceIDcd.NotNull = true; ResultInstanceIDcd.Unsigned = true;
					columns.Add(ResultInstanceIDcd);

					columnDetails ResultValueIDcd = new columnDetails("ResultValueID", "INT"); ResultValueIDcd.NotNull = true; ResultValueIDcd.Unsigned = true;
					columns.Add(ResultValueIDcd);

					fKeys.Add(new foreignKeyDetails("fk_ResultsScan", "ScanID", "NS_Scans", "ID", fkOptions.Default, fkOptions.Default));
					fKeys.Add(new foreignKeyDetails("fk_ResultsMachine", "MachineID", "NS_Machines", "ID", fkOptions.Default, fkOptions.Default));
					fKeys.Add(new foreignKeyDetails("fk_ResultsProperty", "WMIPropertyID", "NS_WMIProperties", "ID", fkOptions.Default, fkOptions.Default));
					fKeys.Add(new foreignKeyDetails("fk_ResultsInstanceID", "ResultInstanceID", "NS_ResultInstances", "ID", fkOptions.Default, fkOptions.Default));
					fKeys.Add(new foreignKeyDetails("fk_ResultsValueID", "ResultValueID", "NS_ResultValues", "ID", fkOptions.Default, fkOptions.Default));

					this.CreateTable("NS_Results", columns, null, fKeys);

#if(DEBUG)
					Trace.WriteLine(string.Format("{0}{1}", "Table Created ", "(NS_Results)"));
#endif
				}
				
				// create the indices
				if(this.DoesIndexExist("NS_Results", "ix_NS_Results_MachineID_ScanID") == false ) 
				{
					this.CreateIndex("NS_Results", new iQDatabase.indexDetails("ix_NS_Results_MachineID_ScanID",false,"MachineID","ScanID"));
				}

				if(this.DoesIndexExist("NS_Results", "ix_NS_Results_ScanID") == false ) 
				{
					this.CreateIndex("NS_Results", new iQDatabase.indexDetails("ix_NS_Results_ScanID",false,"ScanID"));
				}
				
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		#endregion

		#region Create result values table

		internal void Create_ResultValues()
		{
			try
			{
				if (this.DoesTableExist("NS_ResultValues") == false)
				{
#if(DEBUG)
					Trace.WriteLine(string.Format("{0}{1}", "Creating ", "NS_ResultValues)"));
#endif

					ArrayList columns = new ArrayList();
					ArrayList indices = new ArrayList();
					ArrayList fKeys = new ArrayList();
					
					columnDetails IDcd = new columnDetails("ID", "INT"); IDcd.NotNull = true; IDcd.PrimaryKey = true; IDcd.Unsigned = true; IDcd.AutoIncrement = true;
					columns.Add(IDcd);

					columnDetails RVcd = new columnDetails("ResultValue", "VARCHAR", 512);
					columns.Add(RVcd);

					//Oracle has a limit of 4000 characters/nchars (or 2000 varchars) in a key, so set these to 512.
					if (this.isOracle || this.isSQLServer)
						indices.Add(new iQDatabase.indexDetails("idx_NS_ResultValue",true,"ResultValue"));
					else //MySQL
						indices.Add(new iQDatabase.indexDetails("idx_NS_ResultValue",true,"ResultValue(512)"));

					this.CreateTable("NS_ResultValues", columns, indices, fKeys);

#if(DEBUG)
					Trace.WriteLine(string.Format("{0}{1}", "Table Created ", "(NS_ResultValues)"));
#endif

				}
				
	
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex);
			}		
		}

		#endregion

		#region Create risk table

		/// <summary>
		/// Creates the NS_RiskTypes table for types of risk
		/// </summary>
		internal void Create_Risk()
		{
			try
			{
				if (this.DoesTableExist("NS_RiskTypes") == false)
				{
#if(DEBUG)
					Trace.WriteLine(string.Format("{0}{1}", "Creating (", "NS_RiskTypes)"));
#endif

					ArrayList columns = new ArrayList();
					ArrayList fKeys = new ArrayList();

					columnDetails RiskTypeIDcd = new columnDetails("RiskTypeID", "BIGINT"); RiskTypeIDcd.NotNull = true; RiskTypeIDcd.PrimaryKey = true; 
					columns.Add(RiskTypeIDcd);

					columnDetails RiskTypecd = new columnDetails("RiskType", "VARCHAR", 20); RiskTypecd.NotNull = true; 
					columns.Add(RiskTypecd);

					this.CreateTable("NS_RiskTypes", columns, null,fKeys);

					this.ExecuteNonQuery("INSERT INTO NS_RiskTypes (RiskTypeID, RiskType) VALUES (0, 'Low Risk');");
					this.ExecuteNonQuery("INSERT INTO NS_RiskTypes (RiskTypeID, RiskType) VALUES (1, 'Medium Risk');");
					this.ExecuteNonQuery("INSERT INTO NS_RiskTypes (RiskTypeID, RiskType) VALUES (2, 'High Risk');");
					this.ExecuteNonQuery("INSERT INTO NS_RiskTypes (RiskTypeID, RiskType) VALUES (3, 'Acceptable');");
					this.ExecuteNonQuery("INSERT INTO NS_RiskTypes (RiskTypeID, RiskType) VALUES (4, 'Unknown');");

#if(DEBUG)
					Trace.WriteLine(string.Format("{0}{1}", "Table Created ", "(NS_RiskTypes)"));
#endif
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		/// <summary>
		/// Creates the NS_RiskMembers table to define level of risk
		/// </summary>
		internal void Create_RiskMembers()
		{
			try
			{
				if (this.DoesTableExist("NS_RiskMembers") == false)
				{
#if(DEBUG)
					Trace.WriteLine(string.Format("{0}{1}", "Creating ", "NS_RiskMembers)"));
#endif

					ArrayList columns = new ArrayList();
					ArrayList fKeys = new ArrayList();
					
					columnDetails SoftwareIDcd = new columnDetails("SoftwareID", "BIGINT"); SoftwareIDcd.NotNull = true; SoftwareIDcd.PrimaryKey = true; SoftwareIDcd.Unsigned = true;
					columns.Add(SoftwareIDcd);

					columnDetails RiskIDcd = new columnDetails("RiskType", "BIGINT"); RiskIDcd.NotNull = true; RiskIDcd.Unsigned = true;
					columns.Add(RiskIDcd);

					fKeys.Add(new foreignKeyDetails("fk_SoftwareID", "SoftwareID", "NS_Software", "ID", fkOptions.Default, fkOptions.Default));

					this.CreateTable("NS_RiskMembers", columns, null,fKeys);


#if(DEBUG)
					Trace.WriteLine(string.Format("{0}{1}", "Table Created ", "(NS_RiskMembers)"));
#endif

				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex);
			}		
		}

		#endregion

		#region Create scan member table

		internal void Create_ScanMembers()
		{
			try
			{
				if (this.DoesTableExist("NS_ScanMembers") == false)
				{
#if(DEBUG)
					Trace.WriteLine(string.Format("{0}{1}", "Creating ", "NS_ScanMembers)"));
#endif
					
					ArrayList columns = new ArrayList();
					ArrayList fKeys = new ArrayList();

					columnDetails ScanIDcd = new columnDetails("ScanID", "INT"); ScanIDcd.NotNull = true; ScanIDcd.Unsigned = true;	
					columns.Add(ScanIDcd);

					columnDetails Targetcd = new columnDetails("Target", "VARCHAR", 100); Targetcd.NotNull = true;
					columns.Add(Targetcd);

					columnDetails TargetTypeIDcd = new columnDetails("TargetTypeID", "BIGINT"); TargetTypeIDcd.NotNull = true; TargetTypeIDcd.Unsigned = true;	
					columns.Add(TargetTypeIDcd);

					fKeys.Add(new foreignKeyDetails("fk_ScanMemberScan", "ScanID", "NS_Scans", "ID", fkOptions.Default, fkOptions.Default));	
					fKeys.Add(new foreignKeyDetails("fk_ScanMemberType", "TargetTypeID", "IQ_TargetTypes", "ID", fkOptions.Default, fkOptions.Default));	
					

					this.CreateTable("NS_ScanMembers", columns, null,fKeys);

#if(DEBUG)
					Trace.WriteLine(string.Format("{0}{1}", "Table Created ", "(NS_ScanMembers)"));
#endif
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex);
			}		
		}

		#endregion

		#region Create scans table

		internal void Create_Scans()
		{
			try
			{
				if (this.DoesTableExist("NS_Scans"))
				{
					this.MigrateToRMS("NS_Scans", new foreignKeyDetails("fk_ScanSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.Default, fkOptions.Default));

					// if the ScanTypeEnumID column does't exist, add it to the table
					if (!DoesColumnExist("NS_Scans", "ScanTypeEnumID"))
					{
						ExecuteNonQuery(FormatSQL("ALTER TABLE NS_Scans ADD ScanTypeEnumID SMALLINT NOT NULL DEFAULT 0"));

						//extra steps for T-SQL server
						if (isSQLServer)
						{
							ExecuteNonQuery(@"ALTER TABLE NS_Scans ALTER COLUMN TemplateID BIGINT");
						}
						else if (isMySQL)
						{

                   
							ExecuteNonQuery(@"ALTER TABLE NS_Scans MODIFY COLUMN TemplateID BIGINT(20) UNSIGNED;");

						}
					}

					return;
				}

#if(DEBUG)
				Trace.WriteLine(string.Format("{0}{1}", "Creating ", "NS_Scans)"));
#endif

				ArrayList columns = new ArrayList();
				ArrayList fKeys = new ArrayList();
				ArrayList indices = new ArrayList();

				columnDetails IDcd = new columnDetails("ID", "INT"); IDcd.NotNull = true; IDcd.PrimaryKey = true; IDcd.Unsigned = true; IDcd.AutoIncrement = true;
				columns.Add(IDcd);
				
				columnDetails ScannerIDcd = new columnDetails("ScannerID", "CHAR", 32); ScannerIDcd.NotNull = true;
				columns.Add(ScannerIDcd);

				columnDetails SiteIDcd = new columnDetails("SiteID", "BIGINT"); SiteIDcd.NotNull = true; SiteIDcd.Unsigned = true;
				columns.Add(SiteIDcd);

				columnDetails TemplateIDcd = new columnDetails("TemplateID", "BIGINT"); TemplateIDcd.Unsigned = true;
				columns.Add(TemplateIDcd);

				columnDetails RecurrenceTypeIDcd = new columnDetails("RecurrenceTypeID", "BIGINT"); RecurrenceTypeIDcd.NotNull = true; RecurrenceTypeIDcd.Unsigned = true;
				columns.Add(RecurrenceTypeIDcd);

				columnDetails ScheduledTimecd = new columnDetails("ScheduledTime", "DATETIME"); 
				columns.Add(ScheduledTimecd);

				columnDetails StartTimecd = new columnDetails("StartTime", "DATETIME");
				columns.Add(StartTimecd);

				columnDetails EndTimecd = new columnDetails("EndTime", "DATETIME");
				columns.Add(EndTimecd);

				columnDetails Outcomecd = new columnDetails("Outcome", "VARCHAR", 255);
				columns.Add(Outcomecd);

				columnDetails ScanTypeEnumID = new columnDetails("ScanTypeEnumID", "SMALLINT"); ScanTypeEnumID.Default = "0";
				columns.Add(ScanTypeEnumID);

				fKeys.Add(new foreignKeyDetails("fk_ScanTemplate", "TemplateID", "NS_Templates", "ID", fkOptions.Default, fkOptions.Default));
				fKeys.Add(new foreignKeyDetails("fk_ScanRecurrence", "RecurrenceTypeID", "NS_RecurrenceTypes", "ID", fkOptions.Default, fkOptions.Default));
				fKeys.Add(new foreignKeyDetails("fk_ScanSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.Default, fkOptions.Default));

				indices.Add(new indexDetails("idx_NS_NS_ScansScanner", false, "ScannerID"));
				indices.Add(new indexDetails("idx_NS_ScansScheduled",false, "ScheduledTime"));
				indices.Add(new indexDetails("idx_NS_ScansEndTime",false,"EndTime"));

				this.CreateTable("NS_Scans", columns, indices, fKeys);

#if(DEBUG)
				Trace.WriteLine(string.Format("{0}{1}", "Table Created ", "(NS_Scans)"));
#endif
									  
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		#endregion

		#region Create settings table

		internal void Create_Settings()
		{
			try
			{
				//**************************
				// Table: NS_Settings
				//**************************

				// if the NS_Settings table already exists, migrate to RMS and return
				if (this.DoesTableExist("NS_Settings"))
				{
					if (this.MigrateToRMS("NS_Settings", new foreignKeyDetails("fk_SettingsSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.Default, fkOptions.Default)))
					{ 
						CreateIndex("NS_Settings", new indexDetails("idx_SettingsSiteParam", true, "SiteID", "ParamKey"));
					}
					return;
				}

#if(DEBUG)
				Trace.WriteLine(string.Format("{0}{1}", "Creating ", "(NS_Settings)"));
#endif
				ArrayList columns = new ArrayList();
				ArrayList indices = new ArrayList();
				ArrayList fKeys = new ArrayList();

				columnDetails SiteIDcd = new columnDetails("SiteID", "BIGINT"); SiteIDcd.Unsigned = true;
				columns.Add(SiteIDcd);

				columnDetails Keycd = new columnDetails("ParamKey", "VARCHAR", 50); Keycd.NotNull = true; Keycd.PrimaryKey = false;
				columns.Add(Keycd);

				columnDetails Valuecd = new columnDetails("ParamValue", "VARCHAR", 512); Valuecd.NotNull = false; Valuecd.PrimaryKey = false;
				columns.Add(Valuecd);

				indices.Add(new indexDetails("idx_SettingsSiteParam",true, "SiteID", "ParamKey"));

				fKeys.Add(new foreignKeyDetails("fk_SettingsSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.Default, fkOptions.Default));


				this.CreateTable("NS_Settings", columns, null, fKeys);

				this.ExecuteNonQuery("INSERT INTO NS_Settings (SiteID, ParamKey, ParamValue) VALUES (NULL, 'CHECK_KEYS', 'N')");
				this.ExecuteNonQuery("INSERT INTO NS_Settings (SiteID, ParamKey, ParamValue) VALUES (NULL, 'UPGRADESUCCESSFUL', 'Y')");
				
				Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
				string fileVersion = String.Format("{0}.{1:00}.{2:00}", version.Major, version.Minor, version.Build);
				this.ExecuteNonQuery("INSERT INTO NS_Settings (SiteID, ParamKey, ParamValue) VALUES (NULL, 'VERSIONNUMBER', '"+ fileVersion +"')");


#if(DEBUG)
				Trace.WriteLine(string.Format("{0}{1}", "Table Created ", "(NS_Settings)"));
#endif

			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		#endregion

		#region Create software table

		/// <summary>
		/// Creates the NS_SoftwareLicensing table.
		/// </summary>
		internal void Create_SoftwareLicensing()
		{
			try
			{
				if (this.DoesTableExist("NS_SoftwareLicensing"))
				{
					return;
				}

#if(DEBUG)
				Trace.WriteLine(string.Format("{0}{1}", "Creating (", "NS_SoftwareLicensing)"));
#endif

				ArrayList columns = new ArrayList();
				ArrayList fKeys = new ArrayList();
				ArrayList indices = new ArrayList();

				columnDetails SoftwareIDcd = new columnDetails("SoftwareID", "BIGINT"); SoftwareIDcd.NotNull = true; SoftwareIDcd.Unsigned = true;
				columns.Add(SoftwareIDcd);

				columnDetails SiteIDcd = new columnDetails("SiteID", "BIGINT"); SiteIDcd.NotNull = true; SiteIDcd.Unsigned = true;
				columns.Add(SiteIDcd);

				columnDetails LicenseCountcd = new columnDetails("LicenseCount", "BIGINT"); LicenseCountcd.NotNull = true; LicenseCountcd.Unsigned = true;
				columns.Add(LicenseCountcd);

				columnDetails CostPerLicensecd = new columnDetails("CostPerLicense", "DOUBLE"); CostPerLicensecd.NotNull = true; 
				columns.Add(CostPerLicensecd);

				indices.Add(new indexDetails("idx_LicSiteSiD", true, "SiteID", "SoftwareID"));

				fKeys.Add(new foreignKeyDetails("fk_SoftwareLicenseID", "SoftwareID", "NS_Software", "ID", fkOptions.Default, fkOptions.Default));
				fKeys.Add(new foreignKeyDetails("fk_LicensingSiteID", "SiteID", "IQ_Sites", "ID", fkOptions.Default, fkOptions.Default));

				this.CreateTable("NS_SoftwareLicensing", columns, indices, fKeys);

				bool success = false;

				// if the old ns_software columns of license and cost exist, copies the data
				if (DoesColumnExist("NS_Software", "LicenseCount"))
				{
					if (isSQLServer)
					{
						success = ExecuteNonQuery("insert into NS_SoftwareLicensing " +
							" Select ID, " + m_SiteID +", LicenseCount, CostPerLicense FROM NS_Software");
					}
					else
					{
						success = ExecuteNonQuery("insert into NS_SoftwareLicensing" +
							"(Select ID, " + m_SiteID +", LicenseCount, CostPerLicense FROM NS_Software)" );
					}
				}

				if (success)
				{
					ExecuteNonQuery("ALTER TABLE NS_Software DROP COLUMN LicenseCount");
					ExecuteNonQuery("ALTER TABLE NS_Software DROP COLUMN CostPerLicense");
				}

#if(DEBUG)
				Trace.WriteLine(string.Format("{0}{1}", "Table Created ", "(NS_SoftwareLicensing)"));
#endif



			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		/// <summary>
		/// Creates the NS_Software table. NOTE that LicenseCount and CostPerLicense are moved to NS_SoftwareLicensing.
		/// </summary>
		internal void Create_Software()
		{
			try
			{
				if (this.DoesTableExist("NS_Software"))
				{
					return;
				}

#if(DEBUG)
				Trace.WriteLine(string.Format("{0}{1}", "Creating ", "NS_Software)"));
#endif
				ArrayList columns = new ArrayList();
				ArrayList fKeys = new ArrayList();

				columnDetails IDcd = new columnDetails("ID", "BIGINT"); IDcd.NotNull = true; IDcd.PrimaryKey = true; IDcd.Unsigned = true;
				columns.Add(IDcd);

				columnDetails Namecd = new columnDetails("Name", "VARCHAR", 255); Namecd.NotNull = true;
				columns.Add(Namecd);

				columnDetails SoftwareCategoryIDcd = new columnDetails("SoftwareCategoryID", "BIGINT"); SoftwareCategoryIDcd.NotNull = true; SoftwareCategoryIDcd.Unsigned = true;
				columns.Add(SoftwareCategoryIDcd);

				fKeys.Add(new foreignKeyDetails("fk_SoftwareCategory", "SoftwareCategoryID", "NS_SoftwareCategories", "ID", fkOptions.Default, fkOptions.Default));

				this.CreateTable("NS_Software", columns, null, null);

#if(DEBUG)
				Trace.WriteLine(string.Format("{0}{1}", "Table Created ", "(NS_Software)"));
#endif
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		/// <summary>
		/// Creates the NS_SoftwareCategories table.
		/// </summary>
		internal void Create_SoftwareCategories()
		{
			try
			{
				if (this.DoesTableExist("NS_SoftwareCategories"))
				{
					return;
				}

#if(DEBUG)
				Trace.WriteLine(string.Format("{0}{1}", "Creating ", "NS_SoftwareCategories)"));
#endif
				ArrayList columns = new ArrayList();
				ArrayList fKeys = new ArrayList();

				columnDetails IDcd = new columnDetails("ID", "BIGINT"); IDcd.NotNull = true; IDcd.PrimaryKey = true; IDcd.Unsigned = true;
				columns.Add(IDcd);


				columnDetails Namecd = new columnDetails("Name", "VARCHAR", 50); Namecd.NotNull = true;
				columns.Add(Namecd);

				this.CreateTable("NS_SoftwareCategories", columns, null, fKeys);

				if (this.DoesTableExist("NS_SoftwareCategories") == false)
				{
					return;
				}

				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (0,'Unassigned')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (1,'Payware')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (2,'Shareware')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (3,'Freeware')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (4,'Open License')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (5,'Driver')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (6,'File Sharing and Peer to Peer')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (7,'Adware')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (8,'Application Patch')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (9,'Games')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (10,'Utilities')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (11,'Browsers')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (12,'Office Applications')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (13,'Operating System')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (14,'Spyware')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (15,'Screen Savers')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (16,'Other Malware')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (17,'Graphics Utilities')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (18,'Codecs')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (19,'Music and Video Players')");
				this.ExecuteNonQuery("INSERT INTO NS_SoftwareCategories (ID, Name) VALUES (20,'Malware')");

#if(DEBUG)
				Trace.WriteLine(string.Format("{0}{1}", "Table Created ", "(NS_SoftwareCategories)"));
#endif

				int Max = global::iQNetScan.DAL.Utils.GetInt(GetValue("SELECT MAX(ID) FROM NS_SoftwareCategories"));
				ExecuteNonQuery (FormatSQL("UPDATE NS_Sequences SET CurrentValue = {0} WHERE Name = {1}", Max, "SoftwareCategoryID"));
				ExecuteNonQuery (FormatSQL("UPDATE NS_SequencesTemp SET CurrentValue = {0} WHERE Name = {1} AND GUID = {2}", Max,  "SoftwareCategoryID", "FIRST"));
			
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		#endregion

	}
}
