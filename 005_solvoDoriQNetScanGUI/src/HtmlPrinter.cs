/*
 * Turns the tables of a DataSet into a paged HTML report, saves it to a temporary file and starts
 * that file so it opens in its associated program. Create drives the whole run. It sets the
 * current user's Internet Explorer Print_Background value to yes, writes the document head with
 * PageStart, and splits each table's rows into pages. Each page goes to ResultsFormatting, and
 * PageEnd closes the document. ResultsFormatting reads the columns Computer, WMIClass, Instance,
 * WMIProperty and Result, and SpaceName makes names readable. Any exception is written to Trace
 * and swallowed, so callers see no error.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using Infragistics.Win.UltraWinGrid;
using System.Diagnostics;
using solvoDor.iQNetScan.GUI;

namespace solvoDor.iQNetScan.GUI
{	
	public  class HtmlPrinter
	{
		/// <summary>
		/// Starting row limit for every page; Create restores it each time a page is emitted.
		/// </summary>
		private const int LINECOUNT_DEFAULT = 50;

        public enum PrintOptions
        {
            Save,
            Display,
            Print
        }
        private DataSet _content;
        private string _title;

		public HtmlPrinter(DataSet Content, string Title)
		{
			_content = Content;
			_title = Title;
		}
		
		internal void Create()
		{
		    try
		    {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Internet Explorer\\Main");
                key.SetValue("Print_Background", "yes");
                StringBuilder builder = new StringBuilder();

                PageStart(builder);

                // Declared outside the table loop, so page numbers keep counting across tables
                // instead of restarting at 1.
                long PageNumber = 0;

                //if there are any tables created
                if (_content.Tables.Count > 0)
                {
                    //foreach of the tables in the dataset
                    foreach (DataTable table in _content.Tables)
                    {
                        //create a copy of their format
                        DataTable PageData = new DataTable();
                        // The page copy keeps only column names, so every PageData column is a
                        // string column and values are stored as text.
                        foreach (DataColumn column in table.Columns)
                        {
                            PageData.Columns.Add(column.ColumnName);
                        }

                        int numberprocessed = 0;
                        // The limit shrinks while a page fills: a page holding two
                        // FailedToScanTarget rows has a limit of 50 - 3 - 3 = 44 and is emitted
                        // once it holds 44 rows.
                        long PAGE_LIMIT = LINECOUNT_DEFAULT;
                        int failedtoscanCount = 0;

                        //foreach row in the table
                        foreach (DataRow other in table.Rows)
                        {
                            DataRow page_row = PageData.NewRow();
                            foreach (DataColumn column in table.Columns)
                            {
                                // Convert.ToString turns DBNull into an empty string, so null
                                // cells print as blanks.
                                string value = Convert.ToString(other[column.ColumnName]);
                                page_row[column.ColumnName] = value;

                                if (column.ColumnName == "WMIClass" && value == "FailedToScanTarget")
                                {
                                    #region failed scan information
                                    // a failed scan takes up extra space
                                    // on the page, so fewer rows fit.
                                    PAGE_LIMIT -= 3;
                                    #endregion

                                    failedtoscanCount++;
                                }
                            }

                            if (failedtoscanCount > 20)
                            {
                                #region many failed scans
                                // deal with the size of the failed scan information
                                PAGE_LIMIT -= 5;
                                failedtoscanCount = 0;
                                #endregion
                            }

                            PageData.Rows.Add(page_row);
                            numberprocessed++;
                            //if we've hit the limit of how many rows we can
                            //fit onto a page
                            if (PageData.Rows.Count >= PAGE_LIMIT || numberprocessed==table.Rows.Count)
                            {
                                // Reached either when the page is full or on the table's last row,
                                // so a short final page is still emitted; a table with no rows
                                // emits no page.
                                PageNumber++;
                                //format the page's results
                                ResultsFormatting(builder, PageData, PageNumber);
                                //start a new datatable!
                                PageData = new DataTable();
                                // Both the failed-row count and the limit are per page, so they
                                // are reset together with the fresh PageData.
                                failedtoscanCount = 0;
                                PAGE_LIMIT = LINECOUNT_DEFAULT;
                                foreach (DataColumn column in table.Columns)
                                {
                                    PageData.Columns.Add(column.ColumnName);
                                }
                            }
                        }
                    }
                }

                PageEnd(builder);
		        // GetTempFileName creates an empty file and returns its full path, which Combine
		        // keeps unchanged; the .html suffix makes the report a separate file whose
		        // extension selects the program that opens it.
		        string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetTempFileName()); ;
		        path += ".html";
		        // false overwrites any existing file instead of appending.
		        System.IO.StreamWriter sw = new System.IO.StreamWriter(path,false);
				sw.Write(builder.ToString());
				sw.Close();

                // The report path itself is started as the process, so opening it relies on the
                // file association for .html.
                Process pro = new Process();
                pro.StartInfo.FileName = path;
                pro.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                pro.Start();
		    }
		    catch(Exception e)
		    {
		        // Failures in any step, including the registry write, file write or launch, are
		        // only traced.
		        Trace.WriteLine(e);
		    }
		}

		private void PageStart(StringBuilder builder)
		{
			builder.Append("<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>\n");
			builder.Append("<html xmlns='http://www.w3.org/1999/xhtml'>\n");
			builder.Append("<head>\n");
			builder.Append("<meta http-equiv='Content-Type' content='text/html; charset=iso-8859-1' />\n");
			builder.Append("<title>"+System.Net.WebUtility.HtmlEncode(_title)+ "</title>\n");
			builder.Append("<style type='text/css'>\n");
			builder.Append("<!--\n");
			builder.Append("body,td,th {\n");
			builder.Append("\tfont-family: Verdana;\n");
			builder.Append("\tfont-size: 11px;\n");
			builder.Append("}\n");
			// Every page of rows is its own table, so a page break after each table makes printed
			// pages follow the row pages.
			builder.Append("table{ page-break-after: always; }\n");
			builder.Append("body {\n");
			builder.Append("\tbackground-color: #FFFFFF;\n");
			builder.Append("\tbackground-repeat: no-repeat;\n");
			builder.Append("\tbackground-position:center;\n");
			builder.Append("\tmargin-left: 0px;\n");
			builder.Append("\tmargin-top: 0px;\n");
			builder.Append("\tmargin-right: 0px;\n");
			builder.Append("\tmargin-bottom: 0px;\n");
			builder.Append("}\n");
			builder.Append(".title {\n");
			builder.Append("\tfont-family: Verdana;\n");
			builder.Append("\tfont-size: 14px;\n");
			builder.Append("\tfont-weight: bold;\n");
			builder.Append("}\n");
			builder.Append(".instance {\n");
			builder.Append("\tfont-family: Verdana;\n");
			builder.Append("\tborder-bottom: 1px solid #000000;\n");
			builder.Append("}\n");
			builder.Append(".header {\n");
			builder.Append("\tfont-family: Verdana\n");
			builder.Append("\tfont-size: 16px;\n");
			builder.Append("\tfont-weight: bold;\n");
			builder.Append("}\n");
			builder.Append("-->\n");
			builder.Append("</style></head>\n");
			builder.Append("\n");
			builder.Append("<body><div valign='top'>\n");

		}

		private void PageEnd(StringBuilder builder)
		{
			builder.Append("</div></body>\n");
			builder.Append("</html>\n");
		}

        /// <summary>
        /// Removes underscores, then puts a space before an interior character equal to its
        /// uppercase form when either neighbour is not. "IPAddress_Count" becomes "IP Address
        /// Count": A gets a space because d follows it, and C gets one because s precedes it.
        /// Digits equal their uppercase form, so "Win32" becomes "Win 32".
        /// </summary>
        private static string SpaceName(string Name)
        {            
            //remove any underscores
            Name = Name.Replace("_", "");
            
            //convert to a character array
            char[] chars = Name.ToCharArray();

            //uppercase the name
            char[] upper = Name.ToUpper().ToCharArray();
            
            //create a result
            StringBuilder result = new StringBuilder();
            
            int KeyLength = chars.Length;
            for (int i = 0; i < KeyLength; i++)
            {
                // The first and last characters never get a space before them, and the checks on
                // both neighbours stay within the array.
                if (i>0  //not at the start
                    && i<KeyLength-1  //not at the end
                    && chars[i] == upper[i])  //and the letter I is equal to the uppercase version
                {
                    // if the previous character or the next character
                    // is not uppercase, this starts a separate word
                    // rather than continuing an acronym
                    if (chars[i - 1] != upper[i - 1] ||
                        chars[i + 1] != upper[i + 1])
                        result.Append(' ');
                }
                result.Append(chars[i]);
            }
            return result.ToString();
        }

		private void ResultsFormatting(StringBuilder builder, DataTable PageData, long PageNumber)
		{
			// Headings span three cells to match a property row: an empty indent cell, the name
			// and the result.
			int span = 3;
            builder.Append("<table class='bgImage' width='100%' border='0' cellpadding='0' cellspacing='0'>\n");
			builder.Append("<tr>\n");
			builder.Append("<td colspan='"+span+"'>Page num "+PageNumber+"</td>\n");
			builder.Append("</tr>\n");
			
			// Holds the last value seen for each column, so headings print only when a value
			// changes. A new table is made per page, so each page repeats its headings, and on the
			// first row the previous value is null.
			Hashtable RowValues = new Hashtable();
			
			string prev = null;
            foreach (DataRow row in PageData.Rows)
			{
				StringBuilder body = new StringBuilder();
				body.Append("         <tr>\n");
                foreach (DataColumn column in PageData.Columns)
				{
					// Column order is the source table's order, so each heading is compared and
					// written in that order.
					prev = (string)RowValues[column.ColumnName];
					string value = row[column.ColumnName].ToString();
					RowValues[column.ColumnName] = value;
					
					switch(column.ColumnName)
					{
						case "Computer":
							if (prev!=value)
							{
								// Blanking the remembered class makes the class heading print
								// again under a new computer, even when the class name is
								// unchanged.
								RowValues["WMIClass"] = "";
								// The heading cell closes the current row and opens a new one, so
								// the cells that follow start on a fresh row.
								body.Append("<td valign='top' colspan='"+span+"'><div align='left' class='header' valign='top'>"+System.Net.WebUtility.HtmlEncode(value)+"</div></td></tr><tr>\n");
							}
							break;
						case "WMIClass":
							if (prev!=value)
							{
								//make the value more user friendly
								value = SpaceName(value);
								body.Append("<td valign='top' colspan='"+span+"'><div align='left' class='title' valign='top'>"+System.Net.WebUtility.HtmlEncode(value)+"</div></td></tr><tr>\n");
							}
							break;
						case "Instance":
							if (prev!=value)
							{
								body.Append("<td valign='top' colspan='"+span+"'><div align='left' valign='top' class='instance'>"+System.Net.WebUtility.HtmlEncode(value)+"</div></td></tr><tr>\n");
							}
							break;
						// Property names are shown on every row, not just when they change.
						case "WMIProperty":
							//make the value more user friendly
							value = SpaceName(value);
							body.Append("<td width='25px'></td><td valign='top' style='padding-right: 5px'><div align='left' valign='top'>"+System.Net.WebUtility.HtmlEncode(value)+"</div></td>\n");
						break;
						case "Result":
							string TrimmedValue = null;
							// A Result longer than 100 characters shows only its first 100, while
							// the full text goes into the title attribute as a hover tooltip; a
							// 250-character value shows 100 characters on the page.
							if (value.Length > 100)
								TrimmedValue = value.Substring(0, 100);
							else 
								TrimmedValue = value;
							
							body.Append("<td valign='top'><div align='left' valign='top' title='"+System.Net.WebUtility.HtmlEncode(value)+"'>"+System.Net.WebUtility.HtmlEncode(TrimmedValue)+"</div></td>\n");
						break;
					}
				}
				// This closes the row opened at the start of the loop or by the last heading.
				body.Append("</tr>\n");
				builder.Append(body.ToString());
			}
			builder.Append("</table>\n");
		}
	}   
}
