/*
 * Turns the rows of a scan template into WMI query objects, making one SELECT for each run of
 * consecutive rows that share a class ID. Rows are read in the order the database returns them.
 * Each row adds its property to the current SELECT list and records its registry key, registry
 * value and property ID in three hashtables that travel with that query. When the class ID
 * changes, the pending query is closed and fresh builders start.
 */
using System;
using System.Collections;

namespace solvoDor.Service.iQNetScan
{
	/// <summary>
	/// Summary description for CreateWMIQueries.
	/// </summary>
	public class CreateWMIQueries
	{
		/// <summary>
		/// The private constructor keeps callers on the static method.
		/// </summary>
		private CreateWMIQueries()
		{
		}

		/// <summary>
		/// For rows whose ClassID equals this value, the "Win32_" prefix is removed from the class
		/// name in the FROM clause only; WMIClass still keeps the full name.
		/// </summary>
		private const int WMI_WIN32_ANTIVIRUS = 21;
		
		// all results return as 1 call per class and property group
		public static ArrayList FormatWMIQueries(long TemplateID)
		{
			ArrayList returnArL = new ArrayList();
			ArrayList templateArL = new ArrayList();
			
			// Enterprise installs load the requested template; otherwise template 0 is loaded,
			// whatever TemplateID was passed.
			if (iQNetScanServicePlugin.IsEnterprise)
			{
				templateArL = iQNetScanServicePlugin.iDB.GetTemplate(TemplateID);
			}
			else
			{
				templateArL = iQNetScanServicePlugin.iDB.GetTemplate(0);
			}

			// An empty template returns an empty list, so no query with a bare FROM is built.
			if (templateArL.Count>0)
			{
				string prevClass = "";
				// Zero means no class has been seen yet, so the first row never closes a query.
				long prevClassID = 0;//placeholder, no id for class
				System.Text.StringBuilder selectARL = new System.Text.StringBuilder();
				Hashtable htRegKeysByPropertyID = new Hashtable();
				Hashtable htRegValuesByPropertyID = new Hashtable();
				Hashtable htPropertyIDsByPropertyName = new Hashtable();

				foreach (solvoDor.Service.iQNetScan.Template tem in templateArL)
				{								
					string currClass = tem.Class;
					long currClassID = tem.ClassID;
					string currproperty = tem.Property;
					long currPropertyID = tem.PropertyID;
					string currRegKey = tem.RegKey;
					string currRegValue = tem.RegValue;

					// Grouping relies on the rows of one class being adjacent, so a class that
					// reappears after another gets a second query. Example: rows (5, Version), (5,
					// SerialNumber), (7, Caption) give "SELECT Version, SerialNumber FROM <class
					// 5>" and then "SELECT Caption FROM <class 7>".
					if ( prevClassID!=0 && currClassID!=prevClassID )
					{
						selectARL.Append(" FROM ");
						if ( prevClassID == WMI_WIN32_ANTIVIRUS)
						{
							selectARL.Append(prevClass.Replace("Win32_",""));
						}
						else
						{
							selectARL.Append(prevClass);
						}
						Query query = new Query();
						query.WMIQuery = selectARL.ToString();
						query.htRegValuesKeyedByPropertyID = htRegValuesByPropertyID;
						query.htRegKeysKeyedByPropertyID = htRegKeysByPropertyID;
						query.htPropertyIDsKeyedByName = htPropertyIDsByPropertyName;
						query.WMIClass = prevClass;
						query.WMIClassID = prevClassID;
						returnArL.Add( query );
						// A new builder and new tables are created rather than cleared, because
						// the finished Query keeps references to the old ones.
						selectARL = new System.Text.StringBuilder();
						htRegKeysByPropertyID = new Hashtable();
						htRegValuesByPropertyID = new Hashtable();
						htPropertyIDsByPropertyName = new Hashtable();
					}
					if (selectARL.Length==0)
					{
						selectARL.Append("SELECT ");
					}
					else
					{
						selectARL.Append(", ");
					}
					selectARL.Append(currproperty);
					// A repeated property ID or name overwrites the earlier entry, while the
					// SELECT list still names the property twice.
					htRegKeysByPropertyID[currPropertyID] = currRegKey;
					htRegValuesByPropertyID[currPropertyID ] = currRegValue;
					htPropertyIDsByPropertyName[currproperty] = currPropertyID;
					prevClass = currClass;
					prevClassID = currClassID;
				}
				// The loop closes a query only when the class changes, so the last group is closed
				// here.
				selectARL.Append(" FROM ");
				if ( prevClassID == WMI_WIN32_ANTIVIRUS)
				{
					selectARL.Append(prevClass.Replace("Win32_",""));
				}
				else
				{
					selectARL.Append(prevClass);
				}
				Query queryF = new Query();
				queryF.WMIQuery = selectARL.ToString();
				queryF.htRegValuesKeyedByPropertyID = htRegValuesByPropertyID;
				queryF.htRegKeysKeyedByPropertyID = htRegKeysByPropertyID;
				queryF.htPropertyIDsKeyedByName = htPropertyIDsByPropertyName;
				queryF.WMIClass = prevClass;
				queryF.WMIClassID = prevClassID;
				returnArL.Add( queryF );
			}

			return returnArL;
		}
	}
}
