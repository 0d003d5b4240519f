/*
 * Runs the service once in a shared fixture that scans a workgroup and then the local machine,
 * with web reports, mail and event-log alerts switched on; each test then checks one kind of
 * output those scans, or a later request, leave behind. All tests in the class share the fixture's
 * database, SMTP sink and folder, so a test that adds rows or changes settings puts them back
 * afterwards. Requests travel over a client connection as a code byte followed by values. A test
 * learns that work is done from the reply, from a UDP event or from an awaited log line.
 * FileServers starts local FTP and SFTP servers as child processes for the publish test and
 * removes what they wrote when disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The iQNetScan service plug-in's output: HTML web reports, mail, event-log alerts, risk and
	/// category updates and the flat-file rules of request 59, through the service as it runs.
	/// </summary>
	[Collection("Service")]
	public class ReportTests : IClassFixture<ReportTests.ReportedScan>
	{
		/// <summary>
		/// One service with HTML reports (to a folder), mail and event-log alerts on, that has run a
		/// scan of the workgroup and then one of the local machine. Adobe Reader 9, found on the
		/// local machine, is high risk, prohibited by the site's default standard and costs a
		/// licence that the site does not have.
		/// </summary>
		public class ReportedScan : IDisposable
		{
			public TestDatabase Db = new TestDatabase();
			public SmtpSink Smtp = new SmtpSink();
			public ServiceHost Host;
			/// <summary>
			/// A GUID suffix keeps each run's folder apart from other runs. The folder holds the
			/// reports, the flat-file output and the error template, and Dispose deletes all of it.
			/// </summary>
			public readonly string Folder = Path.Combine(Path.GetTempPath(), "iqreports_" + Guid.NewGuid().ToString("N").Substring(0, 8));
			/// <summary>
			/// Holds a single backslash; SQL literals built from it double the backslash, because a
			/// backslash inside a quoted MySQL string is an escape.
			/// </summary>
			public static readonly string LocalMachine = "WORKGROUP\\" + Environment.MachineName.ToUpper();
			/// <summary>
			/// Site is read once the host has started; Workgroup and Local are the IDs of the two
			/// scans, in the order they ran.
			/// </summary>
			public long Site, Workgroup, Local;

			public ReportedScan()
			{
				// On a failure the constructor disposes what it has made so far and rethrows,
				// because an object whose constructor threw is never handed on to be disposed.
				try
				{
					Directory.CreateDirectory(Folder);
					Host = new ServiceHost(Db);
					// Both flat-file locations point into the fixture's folder and are set before
					// Start. The folder value ends in "/", and the last test looks for a per-site
					// subfolder under it.
					Host.SetValue("FFR Storage Folder", Path.Combine(Folder, "ffr") + "/");
					Host.SetValue("FFR Storage Location", Path.Combine(Folder, "ffrstore"));
					Host.Start();
					Site = Convert.ToInt64(Db.Value("SELECT ID FROM IQ_Sites"));
					// Reports go to the local Reports folder, and mail goes to the SMTP sink on
					// loopback at its port. Event-log alerts cover completion, standards per
					// machine, and licence, risk and failures as summaries.
					SetSettings(this, "HTML_REPORT_ENABLED", "Y", "HTML_REPORT_TARGET", "PC", "HTML_REPORT_DIR", Reports,
						"EMAIL_ALERTS", "Y", "EMAIL_SERVER", "127.0.0.1", "EMAIL_PORT", Smtp.Port.ToString(), "EMAIL_RECIPIENT", "admin@example.com",
						"EMAIL_COMPLETE", "Y", "EMAIL_LICENSE", "Y", "EMAIL_STANDARD", "Y",
						"EVENT_COMPLETE", "Y", "EVENT_STANDARD", "Y", "EVENT_STANDARD_TYPE", "MACHINE", "EVENT_LICENSE", "Y", "EVENT_LICENSE_TYPE", "SUMMARY",
						"EVENT_RISK", "Y", "EVENT_RISK_TYPE", "SUMMARY", "EVENT_FAIL", "Y", "EVENT_FAIL_TYPE", "SUMMARY");
					// Software 1 is placed in standard 0 with Required 'N', licensed at a count of
					// 0 and 25 per licence, and given risk type 2. Risk type 2 is also the value
					// the risk test reads back for a High entry.
					Db.Query("INSERT INTO NS_StandardsMembers (StandardID, SiteID, SoftwareID, Required) VALUES (0, " + Site + ", 1, 'N')");
					Db.Query("INSERT INTO NS_SoftwareLicensing (SoftwareID, SiteID, LicenseCount, CostPerLicense) VALUES (1, " + Site + ", 0, 25)");
					Db.Query("DELETE FROM NS_RiskMembers WHERE SoftwareID = 1; INSERT INTO NS_RiskMembers (SoftwareID, RiskType) VALUES (1, 2)");

					// The listener opens before either scan is saved, so no type-24 event for
					// these scans can arrive unheard. Each WaitFor holds until an event names that
					// scan's ID, so the second scan starts only after the first has finished.
					using (UdpClient udp = ServiceTests.Listen(Host))
					{
						Workgroup = SaveScan(0, "WORKGROUP", 4);
						WaitFor(udp, 24, Workgroup);
						// The stand-in hosts lack some of the default template's properties, which
						// makes their scans partial. A template of what the local machine gave
						// scans it fully; mail and event logs count only full scans.
						Db.Query("INSERT INTO NS_Templates (ID, Name) VALUES (5, 'Found')");
						// Copies into template 5 the distinct positive property IDs that the
						// workgroup scan returned for the local machine. For this reason the local
						// scan must come after the workgroup scan.
						Db.Query("INSERT INTO NS_TemplateMembers (TemplateID, WMIPropertyID) SELECT DISTINCT 5, r.WMIPropertyID FROM NS_Results r JOIN NS_Machines m ON m.ID = r.MachineID WHERE r.ScanID = " + Workgroup + " AND m.Target = '" + LocalMachine.Replace("\\", "\\\\") + "' AND r.WMIPropertyID > 0");
						Local = SaveScan(5, LocalMachine, 5);
						WaitFor(udp, 24, Local);
					}
				}
				catch
				{
					Dispose();
					throw;
				}
			}

			/// <summary>
			/// Creates a scan through Scan_cr, scheduled one minute in the past, and adds one
			/// target with the given type. The returned ID is the one the service puts in its UDP
			/// events.
			/// </summary>
			public long SaveScan(int Template, string Target, int TargetType)
			{
				long id = Convert.ToInt64(Db.Value("CALL Scan_cr(" + Site + ", '" + Scanner + "', " + Template + ", DATE_ADD(NOW(), INTERVAL -1 MINUTE), 1)"));
				Db.Query("INSERT INTO NS_ScanMembers (ScanID, Target, TargetTypeID) VALUES (" + id + ", '" + Target.Replace("\\", "\\\\") + "', " + TargetType + ")");
				return id;
			}

			public string Reports { get { return Path.Combine(Folder, "reports"); } }

			/// <summary>
			/// Reads the ScannerID column of IQ_Servers again on every access.
			/// </summary>
			public string Scanner { get { return (string)Db.Value("SELECT ScannerID FROM IQ_Servers"); } }

			/// <summary>
			/// Host may be null when construction failed early. Db and Smtp always exist because
			/// field initialisers create them.
			/// </summary>
			public void Dispose()
			{
				if (Host != null)
					Host.Dispose();
				Db.Dispose();
				Smtp.Dispose();
				if (Directory.Exists(Folder))
					Directory.Delete(Folder, true);
			}
		}

		ReportedScan m_scan;

		public ReportTests(ReportedScan scan)
		{
			m_scan = scan;
		}

		/// <summary>
		/// Sets site settings (key and value pairs) as the GUI's settings pages save them.
		/// </summary>
		static void SetSettings(ReportedScan scan, params string[] Settings)
		{
			// Settings come in key and value pairs: index i is a key and i+1 its value. Deleting
			// before inserting leaves exactly one row per key for the site, whether or not the key
			// existed before.
			for (int i = 0; i < Settings.Length; i += 2)
			{
				scan.Db.Query("DELETE FROM NS_Settings WHERE SiteID = " + scan.Site + " AND ParamKey = '" + Settings[i] + "'");
				scan.Db.Query("INSERT INTO NS_Settings (SiteID, ParamKey, ParamValue) VALUES (" + scan.Site + ", '" + Settings[i] + "', '" + Settings[i + 1] + "')");
			}
		}

		/// <summary>
		/// Waits (up to five minutes) for the UDP event of the given type, for the given ID when
		/// the event carries one.
		/// </summary>
		static void WaitFor(UdpClient udp, byte Type, long ID)
		{
			// Byte 0 of a packet is the event type, and bytes 1 to 8 are an ID read with
			// BitConverter. Passing -1 for ID accepts the first packet of that type whatever ID it
			// carries; any other value skips packets for other IDs.
			byte[] packet;
			do
				packet = ServiceTests.Receive(udp);
			while (packet[0] != Type || (ID >= 0 && BitConverter.ToInt64(packet, 1) != ID));
		}

		/// <summary>
		/// Sends a request with its values and returns the service's reply byte and flag.
		/// </summary>
		string Request(byte Code, params object[] Values)
		{
			// Each call opens its own connection. Values are written by their runtime type, and
			// anything that is neither a string nor a bool is unboxed as long, so callers pass
			// long values such as m_scan.Site. The result joins the reply byte and the flag, for
			// example "49:True".
			using (ServiceHost.Client client = m_scan.Host.Connect())
			{
				client.Writer.Write(Code);
				foreach (object value in Values)
				{
					if (value is string) client.Writer.Write((string)value);
					else if (value is bool) client.Writer.Write((bool)value);
					else client.Writer.Write((long)value);
				}
				client.Writer.Flush();
				return client.Reader.ReadByte() + ":" + client.Reader.ReadBoolean();
			}
		}

		/// <summary>
		/// Locks the sink's own message list and copies the matches with ToList, so the caller gets
		/// a snapshot. A match needs only the text "Subject: " plus the given subject somewhere in
		/// the raw message, so a subject also matches by its prefix.
		/// </summary>
		List<string> Mails(string Subject)
		{
			lock (m_scan.Smtp.Messages)
				return m_scan.Smtp.Messages.Where(m => m.Contains("Subject: " + Subject)).ToList();
		}

		/// <summary>
		/// The relative paths of the files under a folder, with "/" between the parts.
		/// </summary>
		static List<string> Files(string Folder)
		{
			if (!Directory.Exists(Folder))
				return new List<string>();
			// Cutting off the folder's length plus one removes the folder and its separator,
			// leaving paths such as "SITE/R1/Summary.html".
			return Directory.GetFiles(Folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(Folder.Length + 1)).ToList();
		}

		/// <summary>
		/// Checks a published copy of the web reports: the site's archive index and latest pointer,
		/// the report's pages, the pie charts and the images.
		/// </summary>
		static void AssertReports(List<string> files, Func<string, string> Read)
		{
			// Single requires exactly one current.html and one Summary.html under the site folder.
			// For example, "SITE/current.html" gives site "SITE/", and "SITE/R1/Summary.html"
			// gives report "SITE/R1/".
			string site = files.Single(f => f.EndsWith("current.html")).Replace("current.html", "");
			Assert.Contains(site + "index.html", files);
			string report = files.Single(f => f.StartsWith(site) && f.EndsWith("/Summary.html")).Replace("Summary.html", "");
			foreach (string page in new string[] { "index.html", "Menu.html", "SoftwareReport.html", "LicensingReport.html", "RiskReport.html", "MachineReport.html", "StandardsReport.html", "Prohibited.html", "Machine Data/WORKGROUP/PC01.html" })
				Assert.Contains(report + page, files);
			foreach (string chart in new string[] { "Licensing.jpg", "Licensing-sml.jpg", "Risk.jpg", "Standards.jpg" })
				Assert.Contains(report + "images/" + chart, files);
			Assert.Contains(site + "images/icon-home.gif", files);

			Assert.Contains("Adobe Reader 9", Read(report + "Prohibited.html"));
			Assert.Contains("PC01", Read(report + "MachineReport.html"));
			Assert.Contains("Adobe Reader 9", Read(report + "LicensingReport.html"));
			// Splitting "SITE/R1/" on "/" gives "SITE", "R1" and "". Reversing, skipping one and
			// taking the first gives "R1", so current.html must link to "R1/index.html".
			Assert.Contains(report.Split('/').Reverse().Skip(1).First() + "/index.html", Read(site + "current.html"));
			// Any "<iQ>" left in the page would be a template tag that was never filled in.
			Assert.DoesNotContain("<iQ>", Read(report + "SoftwareReport.html"));
			// each row closed once
			string software = Read(report + "SoftwareReport.html");
			// The "[ >]" after "<tr" counts only real row tags, not longer tag names. Equal counts
			// mean every opened row is closed exactly once.
			Assert.Equal(Regex.Matches(software, "<tr[ >]").Count, Regex.Matches(software, "</tr>").Count);
		}

		[Fact]
		public void AScanWritesTheWebReportsToTheReportFolder()
		{
			AssertReports(Files(m_scan.Reports), f => File.ReadAllText(Path.Combine(m_scan.Reports, f)));
			// Takes the first Risk.jpg found anywhere under the folder and requires it to be
			// larger than 1000 bytes.
			Assert.True(new FileInfo(Directory.GetFiles(m_scan.Reports, "Risk.jpg", SearchOption.AllDirectories)[0]).Length > 1000);
		}

		[Fact]
		public void TheExportRequestPublishesTheWebReportsByFtpAndSftp()
		{
			using (FileServers servers = new FileServers())
			using (UdpClient udp = ServiceTests.Listen(m_scan.Host))
			{
				string ftp = Path.Combine(FileServers.Home, "ftpreports"), sftp = Path.Combine(FileServers.Home, "sftpreports");
				// The password is stored encrypted, the way the settings page stores it. The FTP
				// folder is the relative name "ftpreports", which the check finds under the user's
				// home; the SFTP folder is an absolute path.
				SetSettings(m_scan, "HTML_REPORT_TARGET", "FTP", "HTML_REPORT_SERVER", "127.0.0.1", "HTML_REPORT_PORT", FileServers.FtpPort.ToString(),
					"HTML_REPORT_USER", FileServers.User, "HTML_REPORT_PASSWORD", Encryption.Encrypt(FileServers.Password), "HTML_REPORT_DIR", "ftpreports");
				// Request 48 for the site must reply 49 with a true flag. The files are checked
				// only after a type-50 event with any ID has arrived.
				Assert.Equal("49:True", Request(48, m_scan.Site));
				WaitFor(udp, 50, -1);
				AssertReports(Files(ftp), f => File.ReadAllText(Path.Combine(ftp, f)));

				SetSettings(m_scan, "HTML_REPORT_TARGET", "SFTP", "HTML_REPORT_PORT", FileServers.SftpPort.ToString(), "HTML_REPORT_DIR", sftp);
				Assert.Equal("49:True", Request(48, m_scan.Site));
				WaitFor(udp, 50, -1);
				AssertReports(Files(sftp), f => File.ReadAllText(Path.Combine(sftp, f)));
				// Puts the report target back to the local folder, so later scans in the shared
				// fixture write reports there again.
				SetSettings(m_scan, "HTML_REPORT_TARGET", "PC", "HTML_REPORT_DIR", m_scan.Reports);
			}
		}

		[Fact]
		public void AScanSendsTheMailsItsSettingsAskForWithItsFigures()
		{
			// Last takes the newest matching mail, because other tests in the class can run
			// further scans that send more mail.
			string standards = Mails("WORKGROUP - iQNetScan Standards Report:").Last();
			Assert.Contains("To: <admin@example.com>", standards);
			Assert.Contains(ReportedScan.LocalMachine, standards);
			Assert.Contains("Adobe Reader 9", standards);
			string licensing = Mails("WORKGROUP - iQNetScan Licensing Report:").Last();
			Assert.Contains(ReportedScan.LocalMachine, licensing);
			Assert.Contains("Adobe Reader 9", licensing);
			string changes = Mails("WORKGROUP - iQNetScan Change Management Report:").First();
			Assert.Contains("WORKGROUP\\PC01", changes);
			string summary = Mails("WORKGROUP - iQNetScan Summary Report:").Last();
			// The figures come from the local-machine scan: one machine scanned, one with
			// prohibited software, and one high-risk installation, matching the rows the fixture
			// added for software 1.
			Assert.Contains("<td>Scanned</td><td>1</td>", summary);
			Assert.Contains("<span class='Warning'>1</span> of 1 machine was found to have prohibited software installed", summary);
			Assert.Contains("This scan detected <span class='Warning'>1</span> installations of software categorized as <span class='Warning'>high risk</span>", summary);
			foreach (string mail in new string[] { standards, licensing, changes, summary })
				Assert.DoesNotContain("<iQ>", mail);
		}

		[Fact]
		public void AScanRefusedByTheLicenceGateSendsItsLicenceMail()
		{
			// more machines scanned by this server than the demo's ten
			long old = Convert.ToInt64(m_scan.Db.Value("CALL Scan_cr(" + m_scan.Site + ", '" + m_scan.Scanner + "', 0, DATE_ADD(NOW(), INTERVAL -1 DAY), 1)"));
			m_scan.Db.Query("UPDATE NS_Scans SET StartTime = ScheduledTime, EndTime = ScheduledTime, Outcome = 'Completed' WHERE ID = " + old);
			for (int i = 1; i <= 11; i++)
				m_scan.Db.Query("INSERT INTO NS_Machines (ID, SiteID, Target, TargetTypeID) VALUES (" + (800 + i) + ", " + m_scan.Site + ", 'OLDNET\\\\PC" + i + "', 5); INSERT INTO NS_MachineScans (MachineID, ScanID, StatusEnumID, SubStatusEnumID) VALUES (" + (800 + i) + ", " + old + ", 0, 0)");
			try
			{
				using (UdpClient udp = ServiceTests.Listen(m_scan.Host))
				{
					long scan = m_scan.SaveScan(0, "WORKGROUP", 4);
					WaitFor(udp, 24, scan);
				}
				// Assert.Single also proves that no earlier scan in the fixture sent a
				// licence-exceeded mail.
				string mail = Assert.Single(Mails("iQNetScan License Exceeded:License Exceeded"));
				Assert.Contains("To: <admin@example.com>", mail);
				Assert.Contains("<td>Status</td><td>License Exceeded</td>", mail);
			}
			finally
			{
				m_scan.Db.Query("DELETE FROM NS_MachineScans WHERE MachineID > 800 AND MachineID <= 811; DELETE FROM NS_Machines WHERE ID > 800 AND ID <= 811");
			}
		}

		[Fact]
		public void TheSupportRequestSendsItsMailWithTheLogWhenAsked()
		{
			// Request 27 carries a recipient, a message, an attach-the-log flag and the site, and
			// is answered with 28. The newline in the message must come out as "<br>" in the mail.
			Assert.Equal("28:True", Request(27, "someone@example.com", "Please help\nwith the scans", true, m_scan.Site));
			Assert.Equal("28:True", Request(27, "other@example.com", "No log", false, m_scan.Site));
			List<string> mails = Mails("iQNetScan Support Request");
			Assert.Equal(2, mails.Count);
			string withLog = mails.Single(m => m.Contains("someone@example.com"));
			Assert.Contains("support@helpdesk.example", withLog);
			Assert.Contains("Please help<br>with the scans", withLog);
			// The mail with the log also carries the site's settings, including the SMTP server
			// the fixture set.
			Assert.Contains("<setting key='EMAIL_SERVER' value='127.0.0.1'>", withLog);
			Assert.Contains("filename=\"iQNetScan Service.log\"", withLog);
			// The log file name may appear only in the mail whose flag was true.
			Assert.DoesNotContain("iQNetScan Service.log", mails.Single(m => m.Contains("other@example.com")));
		}

		/// <summary>
		/// The entries of Mono's local event-log store: ID and message of each.
		/// </summary>
		List<KeyValuePair<int, string>> EventLog()
		{
			// Each .log file under the Application folder is one entry, and every entry must name
			// the service's source. The ID is the text after "InstanceID: " (12 characters) up to
			// the end of that line. The message is everything after the line that holds
			// "ReplacementStrings:".
			List<KeyValuePair<int, string>> entries = new List<KeyValuePair<int, string>>();
			foreach (string file in Directory.GetFiles(Path.Combine(m_scan.Host.EventLogFolder, "Application"), "*.log"))
			{
				string text = File.ReadAllText(file);
				Assert.Contains("Source: iQNetScan Event Log", text);
				int id = int.Parse(text.Substring(text.IndexOf("InstanceID: ") + 12).Split('\n')[0].Trim());
				entries.Add(new KeyValuePair<int, string>(id, text.Substring(text.IndexOf("ReplacementStrings:")).Split(new char[] { '\n' }, 2)[1]));
			}
			return entries;
		}

		[Fact]
		public void AScanWritesTheEventLogAlertsItsSettingsAskFor()
		{
			List<KeyValuePair<int, string>> entries = EventLog();
			// the workgroup: failures in one summary, completed with failures
			Assert.Contains(entries, e => e.Key == 4082 && e.Value.Contains("Failed to scan: No response to ping"));
			Assert.Contains(entries, e => e.Key == 4081);
			// the local machine: standards per machine, licensing and risks as summaries, completed
			Assert.Contains(entries, e => e.Key == 4085 && e.Value.Contains("Target: " + ReportedScan.LocalMachine + " has breached software standards") && e.Value.Contains("Adobe Reader 9"));
			Assert.Contains(entries, e => e.Key == 4086 && e.Value.Contains("Target: " + ReportedScan.LocalMachine + " has unlicensed software"));
			Assert.Contains(entries, e => e.Key == 4088 && e.Value.Contains("Target: " + ReportedScan.LocalMachine));
			Assert.Contains(entries, e => e.Key == 4080);
			Assert.DoesNotContain(entries, e => e.Key == 4084 || e.Key == 4087);
		}

		/// <summary>
		/// Serves one file on loopback as the vendor's update server does: an attachment with its
		/// name and length.
		/// </summary>
		internal class UpdateServer : IDisposable
		{
			HttpListener m_listener = new HttpListener();
			public string Url;

			public UpdateServer(string Name, string Content)
			{
				// Binding a listener to port 0 gets a free port from the system. The listener is
				// stopped so that HttpListener can take that port.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				Url = "http://127.0.0.1:" + port + "/updates/" + Name;
				// The prefix covers the whole root, so any path, including Url's "/updates/" path,
				// gets the same file.
				m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				m_listener.Start();
				// Serves every request with the same content and headers until Dispose closes the
				// listener, at which point GetContext throws and the empty catch ends the thread.
				// As a background thread it never keeps the process alive.
				new Thread(() =>
				{
					try
					{
						while (true)
						{
							HttpListenerContext context = m_listener.GetContext();
							byte[] data = Encoding.UTF8.GetBytes(Content);
							context.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + Name + "\"");
							context.Response.ContentLength64 = data.Length;
							context.Response.OutputStream.Write(data, 0, data.Length);
							context.Response.Close();
						}
					}
					catch (Exception)
					{
					}
				}) { IsBackground = true }.Start();
			}

			public void Dispose()
			{
				m_listener.Close();
			}
		}

		long Risk(string Software)
		{
			object risk = m_scan.Db.Value("SELECT r.RiskType FROM NS_RiskMembers r JOIN NS_Software s ON s.ID = r.SoftwareID WHERE s.Name = '" + Software + "'");
			// Gives -1 when the software has no risk row.
			return risk == null ? -1 : Convert.ToInt64(risk);
		}

		string Category(string Software)
		{
			return Convert.ToString(m_scan.Db.Value("SELECT c.Name FROM NS_Software s JOIN NS_SoftwareCategories c ON c.ID = s.SoftwareCategoryID WHERE s.Name = '" + Software + "'"));
		}

		[Fact]
		public void RiskAndCategoryUpdatesApplyAndTellTheListeners()
		{
			using (UdpClient udp = ServiceTests.Listen(m_scan.Host))
			{
				// risks restored from a string; existing risks stay without RISK_OVERWRITE
				SetSettings(m_scan, "RISK_OVERWRITE", "N");
				// With RISK_OVERWRITE set to N, request 57 restores risks from the given text and
				// is answered with 58, and the update is complete once a type-36 event arrives.
				// Low is then read back as 1 and High as 2.
				Assert.Equal("58:True", Request(57, "<Risks Version='1.00.1'><Risk Level='Low'><Application>Skype 4.0</Application></Risk><Risk Level='High'><Application>Update Tool A</Application></Risk></Risks>"));
				WaitFor(udp, 36, -1);
				Assert.Equal(1L, Risk("Skype 4.0"));
				Assert.Equal(2L, Risk("Update Tool A"));

				// risks fetched from a URL, overwriting
				SetSettings(m_scan, "RISK_OVERWRITE", "Y");
				using (UpdateServer server = new UpdateServer("risks.xml", "<Risks Version='1.00.1'><Risk Level='Low'><Application>Skype 4.0</Application><Application>Update Tool B</Application></Risk><Risk Level='Acceptable'><Application>Update Tool A</Application></Risk></Risks>"))
				{
					// Request 35 fetches the risks from the URL. The check waits for the same
					// type-36 event, and the server is disposed only after that event.
					Assert.Equal("36:True", Request(35, server.Url));
					WaitFor(udp, 36, -1);
				}
				Assert.Equal(0L, Risk("Skype 4.0"));
				Assert.Equal(0L, Risk("Update Tool B"));
				Assert.Equal(3L, Risk("Update Tool A"));

				// categories restored from a string (a new category too), then fetched from a URL
				Assert.Equal("56:True", Request(55, "<Categories Version='1.00.1'><Category Name='Games'><Application>Update Tool A</Application></Category><Category Name='Update Tools'><Application>Update Tool C</Application></Category></Categories>"));
				WaitFor(udp, 52, -1);
				Assert.Equal("Games", Category("Update Tool A"));
				Assert.Equal("Update Tools", Category("Update Tool C"));
				using (UpdateServer server = new UpdateServer("categories.xml", "<Categories Version='1.00.1'><Category Name='Utilities'><Application>Update Tool A</Application><Application>Update Tool D</Application></Category></Categories>"))
				{
					Assert.Equal("52:True", Request(51, server.Url));
					WaitFor(udp, 52, -1);
				}
				Assert.Equal("Utilities", Category("Update Tool A"));
				Assert.Equal("Utilities", Category("Update Tool D"));
				// Neither downloaded file may remain in the host's folder after the updates.
				Assert.False(File.Exists(Path.Combine(m_scan.Host.Folder, "risks.xml")) || File.Exists(Path.Combine(m_scan.Host.Folder, "categories.xml")));
			}
		}

		[Fact]
		public void FlatFileRulesWriteEachHostsReportAndTheErrorReport()
		{
			string template = Path.Combine(m_scan.Folder, "templates", "error.tmpl.html");
			Directory.CreateDirectory(Path.GetDirectoryName(template));
			// The template holds a single ERROR tag. The request writes error.html beside it, and
			// the check requires that file to start with the template's opening tags.
			File.WriteAllText(template, "<html><body><iQ>ERROR</iQ></body></html>");
			// Request 59 sends the site and the template path. The connection closes without
			// reading anything back.
			using (ServiceHost.Client client = m_scan.Host.Connect())
			{
				client.Writer.Write((byte)59);
				client.Writer.Write(m_scan.Site);
				client.Writer.Write(template);
				client.Writer.Flush();
			}
			// no reply: the request is done when the log says so
			m_scan.Host.WaitForLog("RSoP information for " + m_scan.Site, 1);
			string store = Path.Combine(m_scan.Folder, "ffrstore");
			// The store must hold one page per host the workgroup scan found. PC01's page must
			// show its operating-system caption, and PC02's page must show a WMI error.
			foreach (string host in new string[] { "PC01", "PC02", Environment.MachineName.ToUpper() })
				Assert.True(File.Exists(Path.Combine(store, host + ".html")), host);
			Assert.Contains("<td>Win32_OperatingSystem</td><td>Caption</td><td>", File.ReadAllText(Path.Combine(store, "PC01.html")));
			Assert.Contains("Microsoft Windows XP Professional", File.ReadAllText(Path.Combine(store, "PC01.html")));
			Assert.Contains("WMI Error", File.ReadAllText(Path.Combine(store, "PC02.html")));
			Assert.True(File.Exists(Path.Combine(m_scan.Folder, "ffr", m_scan.Site.ToString(), "PC01.html")));
			Assert.StartsWith("<html><body>", File.ReadAllText(Path.Combine(Path.GetDirectoryName(template), "error.html")));
			Assert.Contains("RSoP information for " + m_scan.Site + ": 1", m_scan.Host.Log);
		}
	}

	/// <summary>
	/// An FTP server (Debian's vsftpd) and an SSH server with SFTP (Debian's openssh-server), both
	/// on 127.0.0.1 only, for the time of a test; the user iqftp (made when missing) logs in to
	/// both with a password. Needs root.
	/// </summary>
	public class FileServers : IDisposable
	{
		/// <summary>
		/// Fixed ports and credentials, which the publish test copies into the report settings.
		/// </summary>
		public const string User = "iqftp", Password = "Ftp-Pass1", Home = "/home/iqftp";
		public const int FtpPort = 2121, SftpPort = 2222;
		readonly string m_folder = Path.Combine(Path.GetTempPath(), "iqservers_" + Guid.NewGuid().ToString("N").Substring(0, 8));
		Process m_ftp, m_ssh;

		public FileServers()
		{
			Directory.CreateDirectory(m_folder);
			// The id command exits non-zero when the user does not exist; only then is the user
			// created with a home folder.
			if (Shell("id " + User) != 0)
				Shell("useradd -m " + User);
			// Resets the password on every run, creates the runtime folders the two servers need,
			// and clears report folders left over from an earlier run.
			Shell("echo '" + User + ":" + Password + "' | chpasswd; mkdir -p /var/run/vsftpd/empty /run/sshd; rm -rf " + Home + "/ftpreports " + Home + "/sftpreports");
			// Both servers listen only on loopback. Passive FTP uses a fixed port range, and
			// background=NO keeps the FTP server in the foreground as the child process that
			// Dispose kills.
			File.WriteAllText(Path.Combine(m_folder, "vsftpd.conf"), "listen=YES\nlisten_ipv6=NO\nlisten_address=127.0.0.1\nlisten_port=" + FtpPort + "\nanonymous_enable=NO\nlocal_enable=YES\nwrite_enable=YES\nlocal_umask=022\n" +
				"pasv_enable=YES\npasv_address=127.0.0.1\npasv_min_port=30000\npasv_max_port=30100\npam_service_name=vsftpd\nsecure_chroot_dir=/var/run/vsftpd/empty\nseccomp_sandbox=NO\nisolate=NO\nisolate_network=NO\nbackground=NO\n");
			// Makes a fresh host key without a passphrase in the temporary folder for each run.
			Shell("ssh-keygen -q -t ed25519 -N '' -f " + m_folder + "/host_key");
			File.WriteAllText(Path.Combine(m_folder, "sshd_config"), "ListenAddress 127.0.0.1\nPort " + SftpPort + "\nHostKey " + m_folder + "/host_key\nPidFile " + m_folder + "/sshd.pid\n" +
				"PasswordAuthentication yes\nUsePAM yes\nSubsystem sftp internal-sftp\n");
			m_ftp = Start("vsftpd", m_folder + "/vsftpd.conf");
			// -D keeps sshd in the foreground as the child process, and -e sends its log to
			// stderr.
			m_ssh = Start("/usr/sbin/sshd", "-D -e -f " + m_folder + "/sshd_config");
			// Waits until each port accepts a TCP connection, so that no test connects before the
			// servers are listening.
			foreach (int port in new int[] { FtpPort, SftpPort })
				ServiceHost.WaitFor(delegate
				{
					try
					{
						new TcpClient("127.0.0.1", port).Close();
						return true;
					}
					catch (SocketException)
					{
						return false;
					}
				}, "the server on port " + port);
		}

		static int Shell(string Command)
		{
			// The command is wrapped in double quotes for sh -c, so commands passed here contain
			// none of their own. Standard output is read to its end before waiting, and the exit
			// code is returned.
			ProcessStartInfo psi = new ProcessStartInfo("sh", "-c \"" + Command + "\"");
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			using (Process p = Process.Start(psi))
			{
				p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return p.ExitCode;
			}
		}

		/// <summary>
		/// Output is not redirected, so the servers write straight to the test's console.
		/// </summary>
		static Process Start(string File, string Arguments)
		{
			ProcessStartInfo psi = new ProcessStartInfo(File, Arguments);
			psi.UseShellExecute = false;
			return Process.Start(psi);
		}

		public void Dispose()
		{
			// Kills only processes that are still running, and waits for each to exit so its port
			// is released before the files are removed.
			foreach (Process p in new Process[] { m_ftp, m_ssh })
				if (p != null && !p.HasExited)
				{
					p.Kill();
					p.WaitForExit();
				}
			Shell("rm -rf " + m_folder + " " + Home + "/ftpreports " + Home + "/sftpreports");
		}
	}
}
