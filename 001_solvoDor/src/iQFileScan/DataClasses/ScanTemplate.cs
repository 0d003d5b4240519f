/*
 * Holds the criteria of one file-scan template as public fields: a name, a count of days for
 * deletion, creation and modified date ranges, a size range, text to look for, lists of headers,
 * filenames and locations, and alert values. The parameterless constructor keeps the field
 * defaults, and the other constructor copies every argument in as given.
 */
using System;
using System.Collections;

namespace solvoDor.iQFileScan.DataClasses
{
	public class ScanTemplate
	{
		public long ID = -1;
		public string Name = null;
		public int DeleteDays = 14;

		public bool BadFilename = false;

		public System.DateTime CreationLow = System.DateTime.MinValue;
		public System.DateTime CreationHigh = System.DateTime.MinValue;
		public System.DateTime ModifiedLow = System.DateTime.MinValue;
		public System.DateTime ModifiedHigh = System.DateTime.MinValue;
		public long SizeLow = -1;
		public long SizeHigh = -1;

		public string TextInside = null;
		public bool BadTextInside = false;

		public ArrayList Headers = new ArrayList();


		public ArrayList Filenames = new ArrayList();

		public ArrayList Locations = new ArrayList();
		
		public int AlertSettings = -1;
		public long AlertFiles = -1;
		
		
		public ScanTemplate ()
		{
		}
		public ScanTemplate (long id, string name, int deleteDays, bool badFileName, DateTime creationLow, DateTime creationHigh, 
		                     DateTime modifiedLow, DateTime modifiedHigh, long sizeLow, long sizeHigh, string textInside, bool badTextInside,
		                     ArrayList headers, ArrayList fileNames, ArrayList locations, int alertSettings, long alertFiles)
		{
			this.ID = id;
			this.Name = name;
			this.DeleteDays = deleteDays;
			this.BadFilename = badFileName;
			this.CreationLow = creationLow;
			this.CreationHigh = creationHigh;
			this.ModifiedLow = modifiedLow;
			this.ModifiedHigh = modifiedHigh;
			this.SizeLow = sizeLow;
			this.SizeHigh = sizeHigh;
			this.TextInside = textInside;
			this.BadTextInside = badTextInside;
			// The lists passed in replace the empty default lists by reference, so a null argument
			// leaves the field null, and later changes to the caller's list show up here too.
			this.Headers = headers;
			this.Filenames = fileNames;
			this.Locations = locations;
			this.AlertSettings = alertSettings;
			this.AlertFiles = alertFiles;

		}
		
	}
}
