/*
 * Tests the service's start, its stop and its TCP request protocol, each on a new TestDatabase and
 * ServiceHost. A request is a code byte followed by values written with BinaryWriter. Each reply
 * starts with its own code byte, which the tests check before reading the rest. Listen, Receive
 * and SaveLicence are shared with the scan tests. Hash builds the password form the service
 * compares, and Checksums takes a snapshot so a second start can be shown to change nothing.
 * RegistryValue reads the registry through a new application domain.
 */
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
			// The password is encrypted first, then its ASCII bytes are hashed. Each byte becomes
			// two upper-case hex digits, giving 32 characters.
			foreach (byte b in MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(Encryption.Encrypt(Password))))
				hash.Append(b.ToString("X2"));
			return hash.ToString();
		}

		static Dictionary<string, string> Checksums(TestDatabase db)
		{
			Dictionary<string, string> sums = new Dictionary<string, string>();
			// Holds one checksum per table, keyed by table name, plus a "procedures" entry with
			// the sorted, comma-joined routine names. Two snapshots are equal only when every
			// table and the set of routines match.
			foreach (DataRow table in db.Query("SHOW TABLES").Rows)
				foreach (DataRow row in db.Query("CHECKSUM TABLE `" + table[0] + "`").Rows)
					sums[(string)table[0]] = Convert.ToString(row["Checksum"]);
			sums["procedures"] = Convert.ToString(db.Value("SELECT GROUP_CONCAT(ROUTINE_NAME ORDER BY ROUTINE_NAME) FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = DATABASE()"));
			return sums;
		}

		internal static UdpClient Listen(ServiceHost host)
		{
			// Port 0 lets the system choose a free port. The Patience timeout makes Receive throw
			// SocketException instead of blocking forever.
			UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
			udp.Client.ReceiveTimeout = (int)ServiceHost.Patience.TotalMilliseconds;
			using (ServiceHost.Client client = host.Connect())
			{
				// Request 29 carries the UDP port as an Int32. Reply 30 confirms it before the
				// connection is closed.
				client.Writer.Write((byte)29);
				client.Writer.Write(((IPEndPoint)udp.Client.LocalEndPoint).Port);
				client.Writer.Flush();
				Assert.Equal(30, client.Reader.ReadByte());
			}
			return udp;
		}

		internal static byte[] Receive(UdpClient udp)
		{
			IPEndPoint from = null;
			// from receives the sender's endpoint, which is not used.
			return udp.Receive(ref from);
		}

		/// <summary>
		/// Saves a licence as the GUI's activation screen does (request 16).
		/// </summary>
		internal static bool SaveLicence(ServiceHost host, string Key)
		{
			using (ServiceHost.Client client = host.Connect())
			{
				client.Writer.Write((byte)16);
				// Seven strings, each length-prefixed by BinaryWriter, with the key third. Reply
				// 17 carries the boolean that is returned; the GUI test expects true even for a
				// key that activation refuses.
				foreach (string value in new string[] { "someone@example.com", "Company", Key, "", "", "", "" })
					client.Writer.Write(value);
				client.Writer.Flush();
				Assert.Equal(17, client.Reader.ReadByte());
				return client.Reader.ReadBoolean();
			}
		}

		[Fact]
		public void StartCreatesTheSchemaOnceAndRunsTheDemo()
		{
			using (TestDatabase db = new TestDatabase())
			using (ServiceHost host = new ServiceHost(db))
			{
				// the start's discovery of the network's machines is another job
				host.SetValue("InitialDiscovery", "false");
				host.Start();

				DataTable tables = db.Query("SHOW TABLES");
				Assert.True(tables.Rows.Count >= 50);
				foreach (string table in new string[] { "NS_Scans", "NS_Machines", "NS_Results", "NS_ConcurrentLicensing", "FS_Scans", "FS_ScanMembers", "FS_Results", "FS_FileAudit" })
					Assert.Equal(1, db.Query("SHOW TABLES LIKE '" + table + "'").Rows.Count);
				// The names are the sorted routine list from Checksums, so any added or missing
				// routine fails the test.
				Assert.Equal("ChangeReportEx_se,ExpireData_de,Machine_de,Machine_up,ResultEx_cr,ScanProperties_cr,Scan_cr,Scan_de,Server_Cleanup,Site_de", Checksums(db)["procedures"]);
				Assert.Equal(673L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_WMIProperties")));
				Assert.Equal(10L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM NS_Software")));
				Assert.Equal("WORKGROUP", db.Value("SELECT SiteAlias FROM IQ_Sites"));
				Assert.Equal(Environment.MachineName.ToUpper(), db.Value("SELECT ServerAlias FROM IQ_Servers"));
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
					// The two strings before the licence type are read and ignored.
					client.Reader.ReadString();
					client.Reader.ReadString();
					Assert.Equal((byte)Activation.LicenseType.Demo, client.Reader.ReadByte());
				}

				// the iQFileScan plug-in beside it makes its tables 45 seconds after the start
				host.WaitForLog("[iQFileScan] iQFileScan Service Started", 1);
				Dictionary<string, string> first = Checksums(db);
				Assert.True(host.Stop());
				// The log length is kept so that only the second start's lines are searched for
				// exceptions.
				int logLength = host.Log.Length;

				host.Start();
				host.WaitForLog("[iQFileScan] iQFileScan Service Started", 2);
				// The second start must leave every table checksum and the routine list unchanged.
				Assert.Equal(first, Checksums(db));
				Assert.DoesNotContain("Exception", host.Log.Substring(logLength));
			}
		}

		[Fact]
		public void AnswersTheGuiRequests()
		{
			using (TestDatabase db = new TestDatabase())
			using (ServiceHost host = new ServiceHost(db))
			{
				// The stored password is in Hash form, the same form the requests send.
				host.SetValue("Password", Hash("secret"));
				host.Start();

				// password check, then change: a wrong old password changes nothing
				foreach (string password in new string[] { "secret", "wrong" })
					using (ServiceHost.Client client = host.Connect())
					{
						client.Writer.Write((byte)0);
						client.Writer.Write(Hash(password));
						client.Writer.Flush();
						Assert.Equal(7, client.Reader.ReadByte());
						Assert.Equal(password == "secret", client.Reader.ReadBoolean());
					}
				// The wrong old password is sent first; it must leave the stored password as it
				// was, so the second request with "secret" still succeeds.
				foreach (string old in new string[] { "wrong", "secret" })
					using (ServiceHost.Client client = host.Connect())
					{
						client.Writer.Write((byte)6);
						client.Writer.Write(Hash(old));
						client.Writer.Write(Hash("new"));
						client.Writer.Flush();
						Assert.Equal(9, client.Reader.ReadByte());
						Assert.Equal(old == "secret", client.Reader.ReadBoolean());
					}
				Assert.Equal(Hash("new"), host.GetValue("Password"));

				using (ServiceHost.Client client = host.Connect())
				{
					client.Writer.Write((byte)1);
					client.Writer.Flush();
					Assert.Equal(2, client.Reader.ReadByte());
					Assert.Equal(new int[] { 6, 2, 0, 0 }, new int[] { client.Reader.ReadInt32(), client.Reader.ReadInt32(), client.Reader.ReadInt32(), client.Reader.ReadInt32() });
				}

				using (ServiceHost.Client client = host.Connect())
				{
					client.Writer.Write((byte)2);
					client.Writer.Flush();
					Assert.Equal(3, client.Reader.ReadByte());
					// The stored password comes back in its Encryption.Encrypt form, not as plain
					// text.
					Assert.Equal(new string[] { "MYSQL", "localhost", db.Name, "iqnetscan", Encryption.Encrypt("iqnetscan") },
						new string[] { client.Reader.ReadString(), client.Reader.ReadString(), client.Reader.ReadString(), client.Reader.ReadString(), client.Reader.ReadString() });
				}
				using (ServiceHost.Client client = host.Connect())
				{
					client.Writer.Write((byte)4);
					foreach (string value in new string[] { "MYSQL", "127.0.0.1", "otherdb", "other", Encryption.Encrypt("pw") })
						client.Writer.Write(value);
					client.Writer.Flush();
					Assert.Equal(5, client.Reader.ReadByte());
					Assert.True(client.Reader.ReadBoolean());
				}
				// Request 4's fields land in the config: the database name in dbParam2 and the
				// encrypted password in dbParam4.
				Assert.Equal("otherdb", host.GetValue("dbParam2"));
				Assert.Equal("pw", Encryption.Decrypt(host.GetValue("dbParam4")));

				// a registered listener gets the licence event of a saved licence, which activation
				// refuses: the demo ends and no machine may be scanned
				using (UdpClient udp = Listen(host))
				{
					// Saving reports true although activation then refuses the key, as packet 22
					// shows.
					Assert.True(SaveLicence(host, "KEY-1234"));
					byte[] packet = Receive(udp);
					Assert.Equal(22, packet[0]);
					Assert.Equal((byte)Activation.LicenseType.Invalid, packet[1]);

					using (ServiceHost.Client client = host.Connect())
					{
						client.Writer.Write((byte)14);
						client.Writer.Flush();
						Assert.Equal(15, client.Reader.ReadByte());
						Assert.Equal("someone@example.com", client.Reader.ReadString());
						Assert.Equal("Company", client.Reader.ReadString());
						Assert.Equal((byte)Activation.LicenseType.Invalid, client.Reader.ReadByte());
						Assert.Equal("KEY-1234", client.Reader.ReadString());
						// Six Int32 values are read and ignored; the seventh must be 0, matching
						// LicensedFor in IQ_Servers.
						for (int i = 0; i < 6; i++)
							client.Reader.ReadInt32();
						Assert.Equal(0, client.Reader.ReadInt32());
					}
					Assert.Equal(0L, Convert.ToInt64(db.Value("SELECT LicensedFor FROM IQ_Servers")));

					using (ServiceHost.Client client = host.Connect())
					{
						// Request 31 sends the listener's port, and no reply is read. The packets
						// expected later are absent after it.
						client.Writer.Write((byte)31);
						client.Writer.Write(((IPEndPoint)udp.Client.LocalEndPoint).Port);
						client.Writer.Flush();
					}
					using (ServiceHost.Client client = host.Connect())
					{
						client.Writer.Write((byte)33);
						client.Writer.Write("galteNex.dll");
						client.Writer.Write(false);
						client.Writer.Flush();
						Assert.Equal(34, client.Reader.ReadByte());
						Assert.False(client.Reader.ReadBoolean());
					}
					// The timeout is lowered to three seconds so the check that nothing arrives is
					// quick. Receive throws SocketException when the time runs out.
					udp.Client.ReceiveTimeout = 3000;
					SaveLicence(host, "KEY-5678");
					Assert.Throws<SocketException>(() => Receive(udp));
				}
			}
		}

		/// <summary>
		/// Reads HKLM as stored now: Mono keeps the keys a process has read in memory, so the
		/// read runs in a new application domain. A null name asks whether the key exists.
		/// </summary>
		static object RegistryValue(string Key, string Name)
		{
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = System.IO.Path.GetDirectoryName(typeof(ServiceTests).Assembly.Location);
			// ApplicationBase is the test assembly's folder, so the new domain can load this class
			// to run the callback.
			AppDomain domain = AppDomain.CreateDomain("registry", null, setup);
			try
			{
				domain.SetData("key", Key);
				domain.SetData("name", Name);
				// DoCallBack runs ReadRegistryValue inside the other domain. The key, the name and
				// the result pass through SetData and GetData.
				domain.DoCallBack(ReadRegistryValue);
				return domain.GetData("value");
			}
			finally
			{
				// The domain is unloaded even when the read throws.
				AppDomain.Unload(domain);
			}
		}

		static void ReadRegistryValue()
		{
			AppDomain domain = AppDomain.CurrentDomain;
			RegistryKey key = Registry.LocalMachine.OpenSubKey((string)domain.GetData("key"));
			string name = (string)domain.GetData("name");
			// Gives null when the key is missing. With a null name it gives the key's Name, so any
			// non-null result means the key exists; otherwise it gives the value or null.
			domain.SetData("value", key == null ? null : name == null ? key.Name : key.GetValue(name));
		}

		[Fact]
		public void StartMovesOldRegistrySettingsIntoTheConfig()
		{
			// a setting the config already holds keeps the config's value
			RegistryKey app = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\solvoDor\iQNetScan");
			// The old key holds port "1", but the config already has its own port, so host.Port is
			// expected to win.
			app.SetValue("Listening Port", "1");
			app.Close();
			RegistryKey company = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\solvoDor");
			company.SetValue("MaxPing", "750");
			company.SetValue("ProxyServer", "proxy.example");
			company.Close();
			RegistryKey licence = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\solvoDor\License");
			licence.SetValue("Email", "old@example.com");
			licence.Close();
			// An empty key that the start is expected to remove.
			Registry.LocalMachine.CreateSubKey(@"SOFTWARE\solvoDor\iQNetScanService").Close();

			using (TestDatabase db = new TestDatabase())
			using (ServiceHost host = new ServiceHost(db))
			{
				host.Start();

				Assert.Equal("750", host.GetValue("MaxPing"));
				Assert.Equal("proxy.example", host.GetValue("ProxyServer"));
				Assert.Equal("old@example.com", host.GetValue("Email"));
				Assert.Equal(host.Port.ToString(), host.GetValue("Listening Port"));
				// Mono writes a changed registry key to disk a few seconds later
				ServiceHost.WaitFor(() => RegistryValue(@"SOFTWARE\solvoDor\iQNetScan", "Listening Port") == null, "the old key moved");
				Assert.Null(RegistryValue(@"SOFTWARE\solvoDor", "MaxPing"));
				Assert.Null(RegistryValue(@"SOFTWARE\solvoDor\License", "Email"));
				Assert.Null(RegistryValue(@"SOFTWARE\solvoDor\iQNetScanService", null));
			}
		}

		[Fact]
		public void StopStopsThePluginsAndTellsTheListeners()
		{
			using (TestDatabase db = new TestDatabase())
			using (ServiceHost host = new ServiceHost(db))
			{
				host.Start();
				using (UdpClient udp = Listen(host))
				{
					// Stop must report success while the listener is still registered.
					Assert.True(host.Stop());
					// the licence events the iQFileScan plug-in's start may send come first
					byte[] packet;
					// Skips every code 23 packet; the first other packet must be 37.
					do
						packet = Receive(udp);
					while (packet[0] == 23);
					Assert.Equal(37, packet[0]);
				}
				Assert.Contains("Plugin Stopped", host.Log);
				Assert.Contains("[SVC] Stopped", host.Log);
			}
		}

		[Fact]
		public void StartsWhenItsLogFolderCannotBeMade()
		{
			using (TestDatabase db = new TestDatabase())
			using (ServiceHost host = new ServiceHost(db))
			{
				// a folder under a file: the log goes to the default folder
				host.SetValue("Log Path", System.IO.Path.Combine(host.ConfigFile, "Logs"));
				host.Start();
				Assert.True(host.Stop());
			}
		}
	}

	/// <summary>
	/// All service test classes join this collection, so their tests never run at the same time,
	/// including those that write the same registry keys.
	/// </summary>
	[CollectionDefinition("Service", DisableParallelization = true)]
	public class ServiceCollection
	{
	}
}
