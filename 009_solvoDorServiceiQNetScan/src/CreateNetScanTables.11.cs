using System;
using System.Collections;
using iQNetScan.DAL;

namespace solvoDor.Service.iQNetScan
{
	internal partial class CreateNetScanTables : iQDatabase
	{
		/// <summary>
		/// The iQFileScan tables that the procedures above clear with the scans, machines and
		/// sites they belong to (Machine_de, Site_de, Scan_de, ExpireData_de, Server_Cleanup).
		/// Each is created only when missing.
		/// </summary>
		internal void Create_FileScanTables()
		{
			CreateFileScanTable("FS_Scans", new columnDetails("ID", "BIGINT") { NotNull = true, PrimaryKey = true, AutoIncrement = true },
				new columnDetails("SiteID", "BIGINT") { NotNull = true },
				new columnDetails("ScannerID", "VARCHAR", 32),
				new columnDetails("TemplateID", "BIGINT"),
				new columnDetails("RecurrenceTypeID", "BIGINT"),
				new columnDetails("ScheduledTime", "DATETIME"),
				new columnDetails("StartTime", "DATETIME"),
				new columnDetails("EndTime", "DATETIME"),
				new columnDetails("Outcome", "VARCHAR", 255));
			CreateFileScanTable("FS_ScanMembers", new columnDetails("ScanID", "BIGINT") { NotNull = true },
				new columnDetails("Target", "VARCHAR", 250) { NotNull = true },
				new columnDetails("TargetTypeID", "BIGINT") { NotNull = true });
			CreateFileScanTable("FS_Results", new columnDetails("ID", "BIGINT") { NotNull = true, PrimaryKey = true, AutoIncrement = true },
				new columnDetails("ScanID", "BIGINT") { NotNull = true },
				new columnDetails("MachineID", "INT") { NotNull = true },
				new columnDetails("PathID", "BIGINT") { NotNull = true },
				new columnDetails("FileNameID", "BIGINT"),
				new columnDetails("CreationDate", "DATETIME"),
				new columnDetails("ModifiedDate", "DATETIME"),
				new columnDetails("FileSize", "BIGINT"),
				new columnDetails("TextInsideID", "BIGINT"),
				new columnDetails("Error", "VARCHAR", 1) { NotNull = true });
			CreateFileScanTable("FS_FileAudit", new columnDetails("MachineID", "INT") { NotNull = true },
				new columnDetails("PathID", "BIGINT") { NotNull = true },
				new columnDetails("FileNameID", "BIGINT") { NotNull = true },
				new columnDetails("Operation", "VARCHAR", 255),
				new columnDetails("OperationDate", "DATETIME"),
				new columnDetails("OperationUser", "VARCHAR", 255));
		}

		private void CreateFileScanTable(string Table, params columnDetails[] Columns)
		{
			if (DoesTableExist(Table))
			{
				return;
			}

			System.Diagnostics.Trace.WriteLine("Creating (" + Table + ")");
			CreateTable(Table, new ArrayList(Columns), new ArrayList(), new ArrayList());
			System.Diagnostics.Trace.WriteLine("Table Created (" + Table + ")");
		}
	}
}
