using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using solvoDor.iQNetScan.GUI;
using Xunit;

namespace solvoDor.Tests
{
	/// <summary>
	/// The service of the GUI tests: a database of its own and the service running from a copy
	/// of the installation, its password set to "secret" as the README says.
	/// </summary>
	public class GuiService : IDisposable
	{
		public readonly TestDatabase Database = new TestDatabase();
		public readonly ServiceHost Host;

		public GuiService()
		{
			Host = new ServiceHost(Database);
			Host.SetValue("Password", Hash("secret"));
			Host.Start();
		}

		/// <summary>What the GUI sends for a password.</summary>
		public static string Hash(string Password)
		{
			byte[] hash = MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(Encryption.Encrypt(Password)));
			return BitConverter.ToString(hash).Replace("-", "");
		}

		public void Dispose()
		{
			// A service the GUI started runs from the same folder.
			ServiceHost.Run("pkill", "-f " + Host.Folder);
			Host.Dispose();
			Database.Dispose();
		}
	}

	[Collection("Service")]
	public class GuiTests : IClassFixture<GuiService>
	{
		readonly GuiService m_service;

		public GuiTests(GuiService Service)
		{
			m_service = Service;
		}

		void Run(string Script)
		{
			Gui.Run(m_service.Host.Folder, m_service.Host.Port, Script);
		}

		/// <summary>Enters the host and password in the login form and presses OK.</summary>
		static Form Login(Gui gui, string Password, string NewPassword)
		{
			Form splash = gui.WaitForm("frmSplash");
			gui.Do(delegate
			{
				((TextBox)Gui.Member_(splash, "txtHost")).Text = "localhost";
				((TextBox)Gui.Member_(splash, "txtPassword")).Text = Password;
				if (NewPassword != null)
				{
					((TextBox)Gui.Member_(splash, "txtNewPassword")).Visible = true;
					((TextBox)Gui.Member_(splash, "txtNewPassword")).Text = NewPassword;
				}
			});
			gui.Start(splash, "btnOK_Click", splash, EventArgs.Empty);
			return splash;
		}

		static frmMain MainWindow(Gui gui)
		{
			frmMain main = (frmMain)gui.WaitForm("frmMain");
			gui.WaitFor(() => Page(main) != null, "the first page");
			return main;
		}

		static Control Page(frmMain main)
		{
			Panel content = (Panel)Gui.Member_(main, "panContent");
			return content.Controls.Count == 0 ? null : content.Controls[0];
		}

		[Fact]
		public void LoginRefusesAWrongPasswordAndOpensTheWelcomePage()
		{
			Run("LoginScript");
		}

		static void LoginScript(Gui gui)
		{
			Login(gui, "wrong", null);
			Assert.Equal("Could not connect: Failed to authenticate with the iQNetScan 6 service, please check the password", gui.Answer(DialogResult.OK));
			Login(gui, "secret", null);
			frmMain main = MainWindow(gui);
			Assert.IsType<ucWelcome>(gui.Call(() => Page(main)));
			Assert.Equal(LicenseTypeDemo, gui.Call(() => MainApp.LicenseType));
		}

		static readonly Activation.LicenseType LicenseTypeDemo = Activation.LicenseType.Demo;
	}
}
