using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// Scans saved the way the GUI saves them (Scan_cr, then their members), run by the service's
	/// scheduler on the stand-in network. The first pass of the scheduler comes two minutes after
	/// the start.
	/// </summary>
	[Collection("Service")]
	public class ScanTests : IClassFixture<ScanTests.ScannedNetwork>
	{
		/// <summary>
		/// One service that has run four due scans in turn: a recurring scan of the workgroup, a
		/// scan of a group of every other target type, a scan of more new addresses than the
		/// demo's ten machines allow, and, after a saved licence that activation refuses, one
		/// more. Old and recent scan data of another scanner were in the database before.
		/// </summary>
		public class ScannedNetwork : IDisposable
		{
			public TestDatabase Db = new TestDatabase();
			public ServiceHost Host;
			public long Workgroup, Group, PastLimit, Refused, OldScan, RecentScan;
			public List<byte[]> Events = new List<byte[]>();

			public ScannedNetwork()
			{
				Host = new ServiceHost(Db);
				Host.Start();
				string scanner = (string)Db.Value("SELECT ScannerID FROM IQ_Servers");

				Db.Execute("INSERT INTO " + Db.Name + ".NS_Machines (ID, SiteID, Target, TargetTypeID) VALUES (900, 1, 'OLDNET\\\\PC9', 5)");
				OldScan = SaveScan(Db, "OTHER", 1, -40 * 24 * 60);
				RecentScan = SaveScan(Db, "OTHER", 1, -5 * 24 * 60);
				foreach (long scan in new long[] { OldScan, RecentScan })
				{
					Db.Execute("UPDATE " + Db.Name + ".NS_Scans SET StartTime = ScheduledTime, EndTime = ScheduledTime, Outcome = 'Completed' WHERE ID = " + scan);
					Db.Execute("INSERT INTO " + Db.Name + ".NS_MachineScans (MachineID, ScanID, StatusEnumID, SubStatusEnumID) VALUES (900, " + scan + ", 0, 0)");
				}

				Db.Execute("INSERT INTO " + Db.Name + ".IQ_Credentials (SiteID, Target, TargetTypeID, Domain, Username, Passwd) VALUES (1, 'CORP', 2, 'CORP', 'Administrator', '" + Encryption.Encrypt("Passw0rd") + "'), (1, 'WORKGROUP', 4, '', 'scanuser', '" + Encryption.Encrypt("pw") + "')");
				Db.Execute("INSERT INTO " + Db.Name + ".NS_Groups (ID, SiteID, Name) VALUES (100, 1, 'Mixed'), (101, 1, 'Addresses')");
				Db.Execute("INSERT INTO " + Db.Name + ".NS_GroupMembers (GroupID, Target, TargetTypeID) VALUES (100, '127.0.0.2', 6), (100, '127.0.0.3-127.0.0.4', 7), (100, '127.0.0.6/255.255.255.254', 8), (100, 'CORP', 2), (100, 'WORKGROUP\\\\PC01', 5), (101, '127.0.0.20-127.0.0.40', 7)");

				Workgroup = SaveScan(Db, scanner, 2, -3, "WORKGROUP", 4);
				Group = SaveScan(Db, scanner, 1, -2, "100", 9);
				PastLimit = SaveScan(Db, scanner, 1, -1, "101", 9);

				using (UdpClient udp = ServiceTests.Listen(Host))
				{
					while (!Events.Exists(e => e[0] == 24 && BitConverter.ToInt64(e, 1) == PastLimit))
						Events.Add(ServiceTests.Receive(udp));

					ServiceTests.SaveLicence(Host, "KEY-1234");
					Refused = SaveScan(Db, scanner, 1, -1, "WORKGROUP", 4);
					while (!Events.Exists(e => e[0] == 24 && BitConverter.ToInt64(e, 1) == Refused))
						Events.Add(ServiceTests.Receive(udp));
				}
			}

			public void Dispose()
			{
				Host.Dispose();
				Db.Dispose();
			}
		}

		ScannedNetwork m_network;

		public ScanTests(ScannedNetwork network)
		{
			m_network = network;
		}

		/// <summary>
		/// Saves a scan as the GUI's SaveScan does and returns its ID; Members are target and type
		/// pairs.
		/// </summary>
		public static long SaveScan(TestDatabase db, string Scanner, int Recurrence, int MinutesFromNow, params object[] Members)
		{
			long id = Convert.ToInt64(db.Value("CALL Scan_cr(1, '" + Scanner + "', 0, DATE_ADD(NOW(), INTERVAL " + MinutesFromNow + " MINUTE), " + Recurrence + ")"));
			for (int i = 0; i < Members.Length; i += 2)
				db.Execute("INSERT INTO " + db.Name + ".NS_ScanMembers (ScanID, Target, TargetTypeID) VALUES (" + id + ", '" + ((string)Members[i]).Replace("\\", "\\\\") + "', " + Members[i + 1] + ")");
			return id;
		}

		string State(long Scan, string Machine)
		{
			DataTable t = m_network.Db.Query("SELECT ms.StatusEnumID, ms.SubStatusEnumID, ms.Error FROM NS_MachineScans ms JOIN NS_Machines m ON m.ID = ms.MachineID WHERE ms.ScanID = " + Scan + " AND m.Target = '" + Machine.Replace("\\", "\\\\") + "'");
			return t.Rows.Count == 0 ? null : t.Rows[0][0] + "/" + t.Rows[0][1] + " " + t.Rows[0][2];
		}

		long Count(string Sql)
		{
			return Convert.ToInt64(m_network.Db.Value(Sql));
		}

		[Fact]
		public void DueScansExpandTheirTargetsAndStoreWhatTheyFind()
		{
			TestDatabase db = m_network.Db;
			foreach (long scan in new long[] { m_network.Workgroup, m_network.Group })
			{
				Assert.Equal("Completed", db.Value("SELECT Outcome FROM NS_Scans WHERE ID = " + scan));
				Assert.Contains(m_network.Events, e => e[0] == 25 && BitConverter.ToInt64(e, 1) == scan);
				Assert.Contains(m_network.Events, e => e[0] == 24 && BitConverter.ToInt64(e, 1) == scan);
			}

			// the workgroup through the stand-in network: WMI, no WMI (then the remote registry), no ping
			string local = "WORKGROUP\\" + Environment.MachineName.ToUpper();
			Assert.StartsWith("0/", State(m_network.Workgroup, local));
			Assert.StartsWith("0/", State(m_network.Workgroup, "WORKGROUP\\PC01"));
			Assert.StartsWith("1/3 WMI Error", State(m_network.Workgroup, "WORKGROUP\\PC02"));
			Assert.Equal("1/2 No response to ping", State(m_network.Workgroup, "WORKGROUP\\PC03"));
			// a credential without domain is each machine's own local account
			foreach (string pc in new string[] { "PC01", "PC02" })
				Assert.Contains("Connecting to WORKGROUP\\" + pc + " using the username " + pc + "\\scanuser", m_network.Host.Log);

			// the group: an address, a range, a mask, a domain (with its credentials) and a PC
			Assert.StartsWith("0/", State(m_network.Group, "127.0.0.2\\127.0.0.2"));
			Assert.NotNull(State(m_network.Group, "127.0.0.3\\127.0.0.3"));
			Assert.NotNull(State(m_network.Group, "127.0.0.7\\127.0.0.7"));
			Assert.StartsWith("0/", State(m_network.Group, "CORP\\SRV01"));
			Assert.StartsWith("0/", State(m_network.Group, "WORKGROUP\\PC01"));

			Assert.Equal("Microsoft Windows XP Professional", db.Value("SELECT OS FROM NS_Machines WHERE Target = 'WORKGROUP\\\\PC01'"));
			Assert.True(Count("SELECT COUNT(*) FROM NS_Results r JOIN NS_Machines m ON m.ID = r.MachineID WHERE m.Target = 'WORKGROUP\\\\PC01' AND r.ScanID = " + m_network.Workgroup) > 10);
			Assert.True(Count("SELECT COUNT(*) FROM NS_MachineScanClasses WHERE ScanID = " + m_network.Workgroup) > 0);
			Assert.True(Count("SELECT COUNT(*) FROM NS_InstalledSoftware i JOIN NS_Software s ON s.ID = i.SoftwareID WHERE s.Name = 'Microsoft Office Enterprise 2007'") > 0);
			Assert.True(Count("SELECT COUNT(*) FROM NS_SoftwareUsage") > 0);
			Assert.True(Count("SELECT COUNT(*) FROM NS_Change") > 0);
			Assert.True(Count("SELECT COUNT(*) FROM NS_Groups WHERE Name = 'Auto:All Machines'") > 0);

			// the recurring scan has its next occurrence, a day on
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM NS_Scans s, NS_Scans w WHERE w.ID = " + m_network.Workgroup + " AND s.RecurrenceTypeID = 2 AND s.EndTime IS NULL AND s.ScheduledTime = DATE_ADD(w.ScheduledTime, INTERVAL 1 DAY)"));
		}

		[Fact]
		public void TheLicenceGateStopsAtTheDemoLimitAndRefusesScansAsLicenceExceededAfterAnInvalidLicence()
		{
			TestDatabase db = m_network.Db;
			Assert.Equal("Completed", db.Value("SELECT Outcome FROM NS_Scans WHERE ID = " + m_network.PastLimit));
			Assert.True(Count("SELECT COUNT(*) FROM NS_MachineScans WHERE ScanID = " + m_network.PastLimit + " AND Error = 'License limit reached'") > 0);
			Assert.True(Count("SELECT COUNT(DISTINCT MachineID) FROM NS_MachineScans WHERE StatusEnumID = 0 AND MachineID <> 900") <= 10);

			Assert.Equal("License Exceeded", db.Value("SELECT Outcome FROM NS_Scans WHERE ID = " + m_network.Refused));
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM NS_MachineScans WHERE ScanID = " + m_network.Refused));
		}

		[Fact]
		public void ScansExpireTheDataPastItsTimeToLive()
		{
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM NS_Scans WHERE ID = " + m_network.OldScan));
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM NS_MachineScans WHERE ScanID = " + m_network.OldScan));
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM NS_Scans WHERE ID = " + m_network.RecentScan));
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM NS_MachineScans WHERE ScanID = " + m_network.RecentScan));
		}
	}

	[Collection("Service")]
	public class ScanControlTests
	{
		[Fact]
		public void AutoDiscoveryRecordsNewMachinesAndScansThem()
		{
			using (TestDatabase db = new TestDatabase())
			using (ServiceHost host = new ServiceHost(db))
			{
				host.Start();
				host.WaitForLog("Discovery complete", 1);
				Assert.Equal(1L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_Machines WHERE Target = 'CORP\\\\SRV01'")));
				Assert.Equal(1L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_Machines WHERE Target = 'WORKGROUP\\\\PC02'")));

				db.Execute("INSERT INTO " + db.Name + ".NS_Templates (ID, Name) VALUES (5, 'Auto')");
				db.Execute("DELETE FROM " + db.Name + ".NS_Settings WHERE ParamKey IN ('AUTO_ENABLED', 'AUTO_SCAN', 'AUTO_MINS', 'AUTO_TEMPLATE')");
				db.Execute("INSERT INTO " + db.Name + ".NS_Settings (SiteID, ParamKey, ParamValue) VALUES (1, 'AUTO_ENABLED', 'Y'), (1, 'AUTO_SCAN', 'Y'), (1, 'AUTO_MINS', '1'), (1, 'AUTO_TEMPLATE', '5')");
				File.WriteAllText(Path.Combine(host.Folder, "network", "PC04.host"), "[host]\nname=PC04\ndomain=WORKGROUP\nip=127.0.0.8\n");

				object scan = null;
				ServiceHost.WaitFor(() => (scan = db.Value("SELECT s.ID FROM NS_Scans s JOIN NS_ScanMembers m ON m.ScanID = s.ID WHERE s.TemplateID = 5 AND m.Target = 'WORKGROUP\\\\PC04'")) != null, "the new machine's scan");
				Assert.Equal(1L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_Machines WHERE Target = 'WORKGROUP\\\\PC04'")));
				// a second site of this scanner is discovered as often
				db.Execute("INSERT INTO " + db.Name + ".IQ_Sites (ID, SiteAlias) VALUES (2, 'BRANCH')");
				db.Execute("INSERT INTO " + db.Name + ".IQ_ServerSites (ScannerID, SiteID) SELECT ScannerID, 2 FROM " + db.Name + ".IQ_Servers");
				db.Execute("INSERT INTO " + db.Name + ".NS_Settings (SiteID, ParamKey, ParamValue) VALUES (2, 'AUTO_ENABLED', 'Y'), (2, 'AUTO_MINS', '1')");
				ServiceHost.WaitFor(() => db.Value("SELECT ID FROM NS_Machines WHERE Target = 'WORKGROUP\\\\PC04' AND SiteID = 2") != null, "the new machine in the second site");
			}
		}
	}
}
