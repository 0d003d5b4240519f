using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The iQNetScan service started from its installation on a database of its own.
	/// </summary>
	[Collection("Service")]
	public class ServiceTests
	{
		/// <summary>
		/// The password hash the GUI sends: MD5 (upper-case hex) of the encrypted password.
		/// </summary>
		static string Hash(string Password)
		{
			StringBuilder hash = new StringBuilder();
			foreach (byte b in MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(Encryption.Encrypt(Password))))
				hash.Append(b.ToString("X2"));
			return hash.ToString();
		}

		static Dictionary<string, string> Checksums(TestDatabase db)
		{
			Dictionary<string, string> sums = new Dictionary<string, string>();
			foreach (DataRow table in db.Query("SHOW TABLES").Rows)
				foreach (DataRow row in db.Query("CHECKSUM TABLE `" + table[0] + "`").Rows)
					sums[(string)table[0]] = Convert.ToString(row["Checksum"]);
			sums["procedures"] = Convert.ToString(db.Value("SELECT GROUP_CONCAT(ROUTINE_NAME ORDER BY ROUTINE_NAME) FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = DATABASE()"));
			return sums;
		}

		static UdpClient Listen(ServiceHost host)
		{
			UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
			udp.Client.ReceiveTimeout = 30000;
			using (ServiceHost.Client client = host.Connect())
			{
				client.Writer.Write((byte)29);
				client.Writer.Write(((IPEndPoint)udp.Client.LocalEndPoint).Port);
				client.Writer.Flush();
				Assert.Equal(30, client.Reader.ReadByte());
			}
			return udp;
		}

		static byte[] Receive(UdpClient udp)
		{
			IPEndPoint from = null;
			return udp.Receive(ref from);
		}

		[Fact]
		public void StartCreatesTheSchemaOnceAndRunsTheDemo()
		{
			using (TestDatabase db = new TestDatabase())
			using (ServiceHost host = new ServiceHost(db))
			{
				host.Start();

				DataTable tables = db.Query("SHOW TABLES");
				Assert.True(tables.Rows.Count >= 50);
				foreach (string table in new string[] { "NS_Scans", "NS_Machines", "NS_Results", "NS_ConcurrentLicensing", "FS_Scans", "FS_ScanMembers", "FS_Results", "FS_FileAudit" })
					Assert.Equal(1, db.Query("SHOW TABLES LIKE '" + table + "'").Rows.Count);
				Assert.Equal("ChangeReportEx_se,ExpireData_de,Machine_de,Machine_up,ResultEx_cr,ScanProperties_cr,Scan_cr,Scan_de,Server_Cleanup,Site_de", Checksums(db)["procedures"]);
				Assert.Equal(673L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_WMIProperties")));
				Assert.Equal(10L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_Software")));
				Assert.Equal("WORKGROUP", db.Value("SELECT SiteAlias FROM IQ_Sites"));
				Assert.Equal("IQTESTHOST", db.Value("SELECT ServerAlias FROM IQ_Servers"));
				Assert.Equal("8", db.Value("SELECT ParamValue FROM NS_Settings WHERE ParamKey = 'MAXTHREADS'"));

				using (ServiceHost.Client client = host.Connect())
				{
					client.Writer.Write((byte)12);
					client.Writer.Flush();
					Assert.Equal(13, client.Reader.ReadByte());
					Assert.Equal(db.Value("SELECT ScannerID FROM IQ_Servers"), client.Reader.ReadString());
				}
				using (ServiceHost.Client client = host.Connect())
				{
					client.Writer.Write((byte)14);
					client.Writer.Flush();
					Assert.Equal(15, client.Reader.ReadByte());
					client.Reader.ReadString();
					client.Reader.ReadString();
					Assert.Equal((byte)Activation.LicenseType.Demo, client.Reader.ReadByte());
				}

				Dictionary<string, string> first = Checksums(db);
				Assert.True(host.Stop());
				int logLength = host.Log.Length;

				host.Start();
				Assert.Equal(first, Checksums(db));
				Assert.DoesNotContain("Exception", host.Log.Substring(logLength));
			}
		}
	}

	[CollectionDefinition("Service", DisableParallelization = true)]
	public class ServiceCollection
	{
	}
}
