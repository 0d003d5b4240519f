/*
 * Exercises the file-scan plug-in end to end against a running service and its own database. Tests
 * write templates and scans straight into the FS_ tables, then wait on the scan's EndTime and
 * Outcome columns and read FS_Results back as sorted text lines. A UDP listener registered over
 * the plug-in's request connection hears a start and an end packet for each scan. Other tests send
 * single-byte requests on fresh connections, each answered by the request byte plus one, and cover
 * licence limits, alert mail, file deletion and cancellation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The iQFileScan service plug-in (iQFileScanServer.dll) in the service started from its
	/// installation on a database of its own. Templates and scans are written into the FS_ tables
	/// as the GUI plug-in saves them; the plug-in's scheduler looks for due scans every 30 seconds.
	/// </summary>
	[Collection("Service")]
	public class FileScanTests
	{
		/// <summary>
		/// Service and plug-in name passed to host.Connect, so each request reaches the file-scan
		/// plug-in and not the main service.
		/// </summary>
		const string Plugin = "iQFileScanServer:iQFileScanServer";
		/// <summary>
		/// The local machine as scan results name it, for example "WORKGROUP\HOST1" for a machine
		/// called host1.
		/// </summary>
		static readonly string LocalMachine = "WORKGROUP\\" + Environment.MachineName.ToUpper();

		/// <summary>
		/// Starts the service and waits for the plug-in's own start, 45 seconds later.
		/// </summary>
		static void Start(ServiceHost host)
		{
			// Each test relies on this started-log line before it touches the plug-in's tables or
			// requests.
			host.Start();
			host.WaitForLog("[iQFileScan] iQFileScan Service Started", 1);
		}

		static long Insert(TestDatabase db, string Sql)
		{
			// Both statements go in one call, so LAST_INSERT_ID reads the ID generated by this
			// INSERT on the same connection.
			return Convert.ToInt64(db.Value(Sql + "; SELECT LAST_INSERT_ID()"));
		}

		/// <summary>
		/// A template as the GUI's wizard saves it: Settings sets further columns ("Col = value, ...").
		/// </summary>
		static long SaveTemplate(TestDatabase db, string Name, string Location, bool Recursive, string Filenames, string Headers, string Settings)
		{
			// The site is read from IQ_Sites, so the database is expected to hold the one site
			// made by the installation.
			long id = Insert(db, "INSERT INTO FS_Templates (SiteID, Name, DeleteDays, BadFilename, BadTextInside, AlertSettings, AlertFiles) VALUES (" + db.Value("SELECT ID FROM IQ_Sites") + ", '" + Name + "', 14, 'N', 'N', -1, -1)");
			// Settings is pasted after SET unchanged, for example "TextInside = 'SECRET'" or
			// "AlertSettings = 1, AlertFiles = 1".
			if (Settings != null)
				db.Query("UPDATE FS_Templates SET " + Settings + " WHERE ID = " + id);
			// A null Location leaves the template without locations; the Errors scan relies on
			// this to get "No Locations to scan".
			if (Location != null)
				db.Query("INSERT INTO FS_TemplateLocations (TemplateID, Location, IsRecursive) VALUES (" + id + ", '" + Location + "', '" + (Recursive ? "Y" : "N") + "')");
			// No RemoveEmptyEntries here, so every template gets at least one filename row, while
			// an empty Headers string below adds no header rows.
			foreach (string filename in Filenames.Split(','))
				db.Query("INSERT INTO FS_TemplateFilenames (TemplateID, Filename) VALUES (" + id + ", '" + filename + "')");
			foreach (string header in Headers.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				db.Query("INSERT INTO FS_TemplateHeaders (TemplateID, Header) VALUES (" + id + ", '" + header + "')");
			return id;
		}

		/// <summary>
		/// When the scans are due: a minute ago.
		/// </summary>
		static readonly string Due = DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss");

		/// <summary>
		/// A scan due now on this server as the GUI saves it; Members are "target:type" (type 6: IP).
		/// </summary>
		static long SaveScan(TestDatabase db, long Template, int Recurrence, params string[] Members)
		{
			// The scan is assigned to the ScannerID of the service's own IQ_Servers row, so this
			// service's scheduler picks it up.
			long id = Insert(db, "INSERT INTO FS_Scans (SiteID, ScannerID, TemplateID, RecurrenceTypeID, ScheduledTime, DeleteResults, DeleteDays) VALUES (" + db.Value("SELECT ID FROM IQ_Sites") + ", '" + db.Value("SELECT ScannerID FROM IQ_Servers") + "', " + Template + ", " + Recurrence + ", '" + Due + "', 'N', 14)");
			foreach (string member in Members)
				db.Query("INSERT INTO FS_ScanMembers (ScanID, Target, TargetTypeID) VALUES (" + id + ", '" + member.Split(':')[0] + "', " + member.Split(':')[1] + ")");
			return id;
		}

		static string WaitForOutcome(TestDatabase db, long Scan)
		{
			object outcome = null;
			// Only a row with EndTime set counts, so a scan still running is not read as finished.
			// The lambda stores what it read, and the last poll's Outcome is returned without
			// another query.
			ServiceHost.WaitFor(() => (outcome = db.Value("SELECT Outcome FROM FS_Scans WHERE EndTime IS NOT NULL AND ID = " + Scan)) != null, "scan " + Scan + " to end");
			return Convert.ToString(outcome);
		}

		/// <summary>
		/// The results of a scan, one "machine|path|file|text|error" line each, in order.
		/// </summary>
		static List<string> Results(TestDatabase db, long Scan)
		{
			List<string> results = new List<string>();
			// LEFT JOINs keep rows with no file name or text, such as error rows, which then print
			// as empty fields between the bars.
			foreach (DataRow row in db.Query("SELECT m.Target, p.Path, f.FileName, t.TextInside, r.Error FROM FS_Results r INNER JOIN NS_Machines m ON m.ID = r.MachineID INNER JOIN FS_ResultPaths p ON p.ID = r.PathID LEFT JOIN FS_ResultFileNames f ON f.ID = r.FileNameID LEFT JOIN FS_ResultTextInside t ON t.ID = r.TextInsideID WHERE r.ScanID = " + Scan).Rows)
				results.Add(row[0] + "|" + row[1] + "|" + row[2] + "|" + row[3] + "|" + row[4]);
			// Ordinal sorting makes the order fixed. A path ending in a separator before "sub"
			// sorts ahead of the folder's own "|", because '/' and '\' both sort below '|'.
			results.Sort(StringComparer.Ordinal);
			return results;
		}

		static UdpClient Listen(ServiceHost host)
		{
			// Port 0 lets the system choose a free loopback port, which is then sent to the
			// plug-in.
			UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
			// A bounded timeout makes a missing packet throw SocketException instead of blocking
			// the test.
			udp.Client.ReceiveTimeout = (int)ServiceHost.Patience.TotalMilliseconds;
			using (ServiceHost.Client client = host.Connect(Plugin))
			{
				// Request 29 followed by the port registers this UDP listener, and a 30 reply
				// confirms it.
				client.Writer.Write((byte)29);
				client.Writer.Write(((IPEndPoint)udp.Client.LocalEndPoint).Port);
				client.Writer.Flush();
				Assert.Equal(30, client.Reader.ReadByte());
			}
			return udp;
		}

		static string Receive(UdpClient udp)
		{
			IPEndPoint from = null;
			byte[] packet = udp.Receive(ref from);
			// A packet is one type byte and then a 64-bit scan ID from offset 1, printed as for
			// example "25:42".
			return packet[0] + ":" + BitConverter.ToInt64(packet, 1);
		}

		static string MakeFolder()
		{
			// The first eight hex digits of a new GUID give each test its own folder under the
			// temp path.
			string folder = Path.Combine(Path.GetTempPath(), "fsdata_" + Guid.NewGuid().ToString("N").Substring(0, 8));
			// CreateDirectory also makes the parent, so both the folder and its "sub" child exist
			// afterwards.
			Directory.CreateDirectory(Path.Combine(folder, "sub"));
			return folder;
		}

		[Fact]
		public void PluginStartsWithTheService()
		{
			using (TestDatabase db = new TestDatabase())
			using (ServiceHost host = new ServiceHost(db))
			{
				Start(host);

				// The plug-in's start is expected to have created all of its tables and these
				// later columns in the installation's database.
				foreach (string table in new string[] { "FS_Templates", "FS_TemplateHeaders", "FS_TemplateFilenames", "FS_TemplateLocations", "FS_Scans", "FS_ScanMembers", "FS_Results", "FS_ResultPaths", "FS_ResultFileNames", "FS_ResultTextInside", "FS_FileAudit" })
					Assert.Equal(1, db.Query("SHOW TABLES LIKE '" + table + "'").Rows.Count);
				Assert.Equal(1, db.Query("SHOW COLUMNS FROM FS_Scans LIKE 'DeleteDays'").Rows.Count);
				Assert.Equal(1, db.Query("SHOW COLUMNS FROM FS_Results LIKE 'DeletedDate'").Rows.Count);

				using (ServiceHost.Client client = host.Connect(Plugin))
				{
					// Request 14 asks for the licence state; the reply is read field by field in
					// the order the plug-in writes it.
					client.Writer.Write((byte)14);
					client.Writer.Flush();
					Assert.Equal(15, client.Reader.ReadByte());
					client.Reader.ReadString();
					client.Reader.ReadString();
					Assert.Equal((byte)Activation.LicenseType.Demo, client.Reader.ReadByte());
					client.Reader.ReadString();
					// fourteen days from the first run, which may lie before midnight
					Assert.True(new DateTime(client.Reader.ReadInt32(), client.Reader.ReadInt32(), client.Reader.ReadInt32()) > DateTime.Now.AddDays(12));
					client.Reader.ReadInt32();
					client.Reader.ReadInt32();
					client.Reader.ReadInt32();
					// The last licence figure is 10, the demo's machine limit that the licence
					// gate later exceeds.
					Assert.Equal(10, client.Reader.ReadInt32());
				}

				// the scheduler runs a due scan (of no machines)
				long scan = SaveScan(db, SaveTemplate(db, "Empty", null, false, "*.*", "", null), 1);
				Assert.Equal("Completed", WaitForOutcome(db, scan));
				Assert.DoesNotContain("Exception", host.Log);
			}
		}

		[Fact]
		public void DueScansFindTheTemplatesFilesOnTheLocalMachine()
		{
			string f = MakeFolder();
			try
			{
				File.WriteAllText(Path.Combine(f, "a.txt"), "one\nthe SECRET plan\n");
				File.WriteAllText(Path.Combine(f, "b.txt"), "nothing here\n");
				File.WriteAllText(Path.Combine(f, "sub", "c.txt"), "SECRET too\n");
				File.WriteAllText(Path.Combine(f, "warez list.txt"), "x\n");
				File.WriteAllBytes(Path.Combine(f, "picture.png"), new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0 });
				// Named like the picture but with text content, so a headers template must not
				// find it.
				File.WriteAllText(Path.Combine(f, "fake.png"), "not a picture at all");
				File.WriteAllText(Path.Combine(f, "notes.doc"), "hello\nplease find the keygen attached\n");
				File.WriteAllText(Path.Combine(f, "old.log"), "old");
				// Dated before the Dates template's ModifiedLow of 2010-01-01, so that scan must
				// skip it.
				File.SetLastWriteTime(Path.Combine(f, "old.log"), new DateTime(2001, 1, 1));
				File.WriteAllText(Path.Combine(f, "new.log"), "new");
				// 5000 bytes, over the Dates template's SizeHigh of 1000, so only new.log is left
				// for that scan.
				File.WriteAllText(Path.Combine(f, "big.log"), new string('b', 5000));

				using (TestDatabase db = new TestDatabase())
				using (ServiceHost host = new ServiceHost(db))
				{
					Start(host);
					using (UdpClient udp = Listen(host))
					{
						// Recursive *.txt with TextInside SECRET matches a.txt and sub/c.txt and
						// records the matching line; b.txt and "warez list.txt" lack the text.
						long text = SaveScan(db, SaveTemplate(db, "Text", f, true, "*.txt", "", "TextInside = 'SECRET'"), 2, "127.0.0.1:6");
						long headers = SaveScan(db, SaveTemplate(db, "Headers", f, false, "*.*", "PNG", null), 1, "127.0.0.1:6");
						long names = SaveScan(db, SaveTemplate(db, "Names", f, true, "*.txt", "", "BadFilename = 'Y'"), 1, "127.0.0.1:6");
						// Of the three logs, old.log fails the date bound and big.log fails the
						// size bound, so only new.log is expected.
						long dates = SaveScan(db, SaveTemplate(db, "Dates", f, false, "*.log", "", "ModifiedLow = '2010-01-01', SizeHigh = 1000"), 1, "127.0.0.1:6");
						// BadTextInside flags the line of notes.doc that holds a word from the
						// plug-in's bad-word list.
						long words = SaveScan(db, SaveTemplate(db, "Words", f, false, "*.doc", "", "BadTextInside = 'Y'"), 1, "127.0.0.1:6");
						long remote = SaveTemplate(db, "Remote", f, true, "*.txt", "", null);
						// Each four-backslash C# run becomes two in the SQL text and one in the
						// stored value, for example C:\Documents and Settings.
						db.Query("INSERT INTO FS_TemplateLocations (TemplateID, Location, IsRecursive) VALUES (" + remote + ", 'C:\\\\Documents and Settings\\\\All Users\\\\Documents', 'Y'), (" + remote + ", 'D:\\\\Data', 'Y')");
						// The same template is scanned on this machine by name and on PC01, both
						// with member type 5.
						remote = SaveScan(db, remote, 1, LocalMachine.Replace("\\", "\\\\") + ":5", "WORKGROUP\\\\PC01:5");
						// No location, one reachable and one unreachable address: the result is a
						// single error row, and the failure is logged separately.
						long errors = SaveScan(db, SaveTemplate(db, "Errors", null, false, "*.*", "", null), 1, "127.0.0.1:6", "127.0.0.250:6");

						// Packets are expected strictly in saving order, each scan's 25 before its
						// 24, so the scans must run one after another.
						foreach (long scan in new long[] { text, headers, names, dates, words, remote, errors })
						{
							Assert.Equal("Completed", WaitForOutcome(db, scan));
							Assert.Equal("25:" + scan, Receive(udp));
							Assert.Equal("24:" + scan, Receive(udp));
						}
						string local = LocalMachine + "|";
						Assert.Equal(new string[] { local + Path.Combine(f, "sub") + "|c.txt|SECRET too|N", local + f + "|a.txt|the SECRET plan|N" }, Results(db, text));
						Assert.Equal(new string[] { local + f + "|picture.png||N" }, Results(db, headers));
						Assert.Equal(new string[] { local + f + "|warez list.txt||N" }, Results(db, names));
						// The bad file name is also marked in FS_ResultFileNames, not only in
						// FS_Results.
						Assert.Equal("Y", db.Value("SELECT BadWord FROM FS_ResultFileNames WHERE FileName = 'warez list.txt'"));
						Assert.Equal(new string[] { local + f + "|new.log||N" }, Results(db, dates));
						Assert.Equal(new string[] { local + f + "|notes.doc|please find the keygen attached|N" }, Results(db, words));
						// the local machine by name is scanned by its own paths; another machine through its shares
						List<string> expected = new List<string> { local + Path.Combine(f, "sub") + "|c.txt||N", local + f + "|a.txt||N", local + f + "|b.txt||N", local + f + "|warez list.txt||N",
							"WORKGROUP\\PC01|No Files Found|||N", "WORKGROUP\\PC01|Unable to find share for " + f + "|||Y", "WORKGROUP\\PC01|Unable to find share for D:\\Data|||Y" };
						expected.Sort(StringComparer.Ordinal);
						Assert.Equal(expected, Results(db, remote));
						Assert.Equal(new string[] { local + "No Locations to scan|||Y" }, Results(db, errors));
						Assert.Equal(1L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM IQ_ScanFailures WHERE PluginID = 2 AND Target = '127.0.0.250' AND ScanID = " + errors)));
						// the daily scan is queued again a day later with its members
						Assert.Equal(1L, Convert.ToInt64(db.Value("SELECT COUNT(*) FROM FS_Scans s INNER JOIN FS_ScanMembers m ON m.ScanID = s.ID WHERE s.StartTime IS NULL AND s.ScheduledTime = '" + DateTime.Parse(Due).AddDays(1).ToString("yyyy-MM-dd HH:mm:ss") + "' AND m.Target = '127.0.0.1'")));
						// Removing the re-queued scan keeps it from running and adding results
						// during the licence checks below.
						db.Query("DELETE FROM FS_Scans WHERE StartTime IS NULL");

						// the licence gate: more machines than the demo's 10, the demo's 1000 results, a refused licence
						db.Query("INSERT INTO FS_Results (ScanID, MachineID, PathID, Error) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 11) SELECT " + text + ", 5000 + i, 1, 'N' FROM n");
						Assert.Equal("License Exceeded", WaitForOutcome(db, SaveScan(db, SaveTemplate(db, "Gate", f, false, "*.txt", "", null), 1, "127.0.0.1:6")));
						// A thousand more results for the single machine 5000 raise the result
						// count to the demo's limit.
						db.Query("INSERT INTO FS_Results (ScanID, MachineID, PathID, Error) WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 1000) SELECT " + text + ", 5000, 1, 'N' FROM n");
						// Dropping machines over 5000 brings the machine count back under 10, so
						// the next scan meets the results limit and not the machine limit.
						db.Query("DELETE FROM FS_Results WHERE MachineID > 5000");
						Assert.Equal("Demo Version Limit Reached", WaitForOutcome(db, SaveScan(db, SaveTemplate(db, "Gate", f, false, "*.txt", "", null), 1, "127.0.0.1:6")));
						using (ServiceHost.Client client = host.Connect(Plugin))
						{
							// Request 16 submits licence details; true only acknowledges the
							// request, and the refused licence shows in the next scan's outcome.
							client.Writer.Write((byte)16);
							foreach (string value in new string[] { "someone@example.com", "Company", "KEY-1234", "", "", "", "" })
								client.Writer.Write(value);
							client.Writer.Flush();
							Assert.Equal(17, client.Reader.ReadByte());
							Assert.True(client.Reader.ReadBoolean());
						}
						Assert.Equal("Invalid License", WaitForOutcome(db, SaveScan(db, SaveTemplate(db, "Gate", f, false, "*.txt", "", null), 1, "127.0.0.1:6")));
					}
				}
			}
			finally
			{
				Directory.Delete(f, true);
			}
		}

		[Fact]
		public void AlertMailReachesTheSmtpServer()
		{
			string f = MakeFolder();
			try
			{
				File.WriteAllText(Path.Combine(f, "one.txt"), "1");
				File.WriteAllText(Path.Combine(f, "sub", "two.txt"), "22");
				using (SmtpSink smtp = new SmtpSink())
				using (TestDatabase db = new TestDatabase())
				using (ServiceHost host = new ServiceHost(db))
				{
					Start(host);
					object site = db.Value("SELECT ID FROM IQ_Sites");
					// Removes any mail settings the installation wrote, so each key below has
					// exactly one row for the site.
					db.Query("DELETE FROM NS_Settings WHERE ParamKey LIKE 'EMAIL_%' AND SiteID = " + site);
					foreach (string setting in new string[] { "EMAIL_ALERTS:Y", "EMAIL_SERVER:127.0.0.1", "EMAIL_PORT:" + smtp.Port, "EMAIL_RECIPIENT:admin@example.com" })
						db.Query("INSERT INTO NS_Settings (SiteID, ParamKey, ParamValue) VALUES (" + site + ", '" + setting.Split(':')[0] + "', '" + setting.Split(':')[1] + "')");
					// alert when more than one file is found
					long scan = SaveScan(db, SaveTemplate(db, "Alerting", f, true, "*.txt", "", "AlertSettings = 1, AlertFiles = 1"), 1, "127.0.0.1:6");
					Assert.Equal("Completed", WaitForOutcome(db, scan));
					// The mail is sent after the scan ends, so it is awaited separately from the
					// outcome.
					ServiceHost.WaitFor(() => smtp.Messages.Count > 0, "the alert mail");

					string mail = Assert.Single(smtp.Messages);
					Assert.Contains("To: <admin@example.com>", mail);
					Assert.Contains("iQFileScan Scan Report", mail);
					Assert.Contains("<td>Outcome</td><td>Completed</td>", mail);
					Assert.Contains("<td>Template</td><td>Alerting</td>", mail);
					Assert.Contains("<td>Files found</td><td>2</td>", mail);
					Assert.Contains("<tr><td>" + LocalMachine + "</td><td>2</td>", mail);
					Assert.Contains(f + " - Recursive", mail);
					// The report must not contain the literal text "<iQ>".
					Assert.DoesNotContain("<iQ>", mail);
				}
			}
			finally
			{
				Directory.Delete(f, true);
			}
		}

		[Fact]
		public void AnswersItsRequests()
		{
			string f = MakeFolder();
			try
			{
				string pipe = Path.Combine(f, "pipe.txt");
				// mkfifo makes a named pipe; reading it blocks until a writer opens it, which
				// holds the later scan in place.
				ServiceHost.Run("mkfifo", pipe);
				string found = Path.Combine(f, "found file.txt");
				File.WriteAllText(found, "x");
				using (TestDatabase db = new TestDatabase())
				using (ServiceHost host = new ServiceHost(db))
				{
					Start(host);

					using (ServiceHost.Client client = host.Connect(Plugin))
					{
						client.Writer.Write((byte)0);
						client.Writer.Flush();
						Assert.Equal(1, client.Reader.ReadByte());
						// Request 0 is answered by 1 and four integers, checked here as 6, 2, 0,
						// 0.
						Assert.Equal(new int[] { 6, 2, 0, 0 }, new int[] { client.Reader.ReadInt32(), client.Reader.ReadInt32(), client.Reader.ReadInt32(), client.Reader.ReadInt32() });
					}
					using (ServiceHost.Client client = host.Connect(Plugin))
					{
						client.Writer.Write((byte)2);
						client.Writer.Flush();
						Assert.Equal(3, client.Reader.ReadByte());
						// Request 2 returns the connection settings; the password is sent
						// encrypted, so it is compared against Encryption.Encrypt of the same
						// text.
						Assert.Equal(new string[] { "MYSQL", "localhost", db.Name, "iqnetscan", Encryption.Encrypt("iqnetscan") },
							new string[] { client.Reader.ReadString(), client.Reader.ReadString(), client.Reader.ReadString(), client.Reader.ReadString(), client.Reader.ReadString() });
					}
					using (ServiceHost.Client client = host.Connect(Plugin))
					{
						client.Writer.Write((byte)12);
						client.Writer.Flush();
						Assert.Equal(13, client.Reader.ReadByte());
						Assert.Equal(db.Value("SELECT ScannerID FROM IQ_Servers"), client.Reader.ReadString());
					}
					using (ServiceHost.Client client = host.Connect(Plugin))
					{
						client.Writer.Write((byte)33);
						client.Writer.Write("iQFileScan");
						client.Writer.Write(true);
						client.Writer.Flush();
						Assert.Equal(34, client.Reader.ReadByte());
						Assert.False(client.Reader.ReadBoolean());
					}
					using (ServiceHost.Client client = host.Connect(Plugin))
					{
						client.Writer.Write((byte)38);
						client.Writer.Flush();
						Assert.Equal(39, client.Reader.ReadByte());
						List<string> words = new List<string>();
						// The list ends at the first empty string, and it must equal badwords.txt
						// in the service folder line for line.
						for (string word = client.Reader.ReadString(); word != ""; word = client.Reader.ReadString())
							words.Add(word);
						Assert.Equal(File.ReadAllLines(Path.Combine(host.Folder, "badwords.txt")), words.ToArray());
						Assert.Contains("WAREZ", words);
					}

					// deleting a found file removes it and audits it
					using (ServiceHost.Client client = host.Connect(Plugin))
					{
						// Request 53 takes domain, machine, full path and user as strings, then
						// the site ID as a 64-bit number.
						client.Writer.Write((byte)53);
						foreach (string value in new string[] { "WORKGROUP", Environment.MachineName.ToUpper(), found, "tester" })
							client.Writer.Write(value);
						client.Writer.Write(Convert.ToInt64(db.Value("SELECT ID FROM IQ_Sites")));
						client.Writer.Flush();
						Assert.Equal(54, client.Reader.ReadByte());
						Assert.True(client.Reader.ReadBoolean());
					}
					Assert.False(File.Exists(found));
					// The deletion is audited through the path and file-name tables, found by the
					// folder and the file name.
					Assert.Equal("Delete|tester", db.Value("SELECT CONCAT(a.Operation, '|', a.OperationUser) FROM FS_FileAudit a INNER JOIN FS_ResultPaths p ON p.ID = a.PathID INNER JOIN FS_ResultFileNames n ON n.ID = a.FileNameID WHERE p.Path = '" + f + "' AND n.FileName = 'found file.txt'"));

					// a scan held by reading a pipe is cancelled; a listener removed hears no more
					using (UdpClient udp = Listen(host))
					{
						// A text search makes the scan read pipe.txt, which blocks; the 25 packet
						// shows the scan started.
						long scan = SaveScan(db, SaveTemplate(db, "Pipe", f, false, "pipe.txt", "", "TextInside = 'x'"), 1, "127.0.0.1:6");
						Assert.Equal("25:" + scan, Receive(udp));
						// Cancellation is only sent once the service process is blocked reading
						// the pipe.
						ServiceHost.WaitForPipeReader(host.ProcessId);
						// Cancelling ID scan + 1, which is not running, must answer false before
						// the real scan answers true.
						foreach (long id in new long[] { scan + 1, scan })
							using (ServiceHost.Client client = host.Connect(Plugin))
							{
								client.Writer.Write((byte)10);
								client.Writer.Write(id);
								client.Writer.Flush();
								Assert.Equal(11, client.Reader.ReadByte());
								Assert.Equal(id == scan, client.Reader.ReadBoolean());
							}
						using (ServiceHost.Client client = host.Connect(Plugin))
						{
							client.Writer.Write((byte)31);
							client.Writer.Write(((IPEndPoint)udp.Client.LocalEndPoint).Port);
							// a connection's requests are handled in turn: the next one answered, the listener is gone
							client.Writer.Write((byte)0);
							client.Writer.Flush();
							Assert.Equal(1, client.Reader.ReadByte());
						}
						// Opening the pipe for writing and closing it unblocks the read, so the
						// scan can stop and record the cancellation.
						File.OpenWrite(pipe).Close();
						Assert.Equal("Cancelled by User", WaitForOutcome(db, scan));
						// Three seconds is enough to show no end packet arrives for the removed
						// listener; a timeout throws SocketException.
						udp.Client.ReceiveTimeout = 3000;
						Assert.Throws<SocketException>(() => Receive(udp));
					}

					using (ServiceHost.Client client = host.Connect(Plugin))
					{
						client.Writer.Write((byte)16);
						foreach (string value in new string[] { "someone@example.com", "Company", "KEY-1234", "", "", "", "" })
							client.Writer.Write(value);
						client.Writer.Flush();
						Assert.Equal(17, client.Reader.ReadByte());
						Assert.True(client.Reader.ReadBoolean());
					}
					// The refused licence may take time to apply, so the licence state is polled
					// on new connections until its type reads Invalid.
					ServiceHost.WaitFor(delegate
					{
						using (ServiceHost.Client client = host.Connect(Plugin))
						{
							client.Writer.Write((byte)14);
							client.Writer.Flush();
							Assert.Equal(15, client.Reader.ReadByte());
							Assert.Equal("someone@example.com", client.Reader.ReadString());
							Assert.Equal("Company", client.Reader.ReadString());
							return client.Reader.ReadByte() == (byte)Activation.LicenseType.Invalid;
						}
					}, "the licence refused");
					using (ServiceHost.Client client = host.Connect(Plugin))
					{
						// Request 4 stores new database settings; the third value, at index 2, is
						// what the host keeps as dbParam2.
						client.Writer.Write((byte)4);
						foreach (string value in new string[] { "MYSQL", "127.0.0.1", "otherdb", "other", Encryption.Encrypt("pw") })
							client.Writer.Write(value);
						client.Writer.Flush();
						Assert.Equal(5, client.Reader.ReadByte());
						Assert.True(client.Reader.ReadBoolean());
					}
					Assert.Equal("otherdb", host.GetValue("dbParam2"));
				}
			}
			finally
			{
				Directory.Delete(f, true);
			}
		}
	}
}
