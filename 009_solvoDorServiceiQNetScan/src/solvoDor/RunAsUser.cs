using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace solvoDor
{
	/// <summary>
	/// Process loader which allows you to run an application as different user.
	/// Uses CreateProcessWithLogon to create a new process when called on Win2003 and XP.
	/// </summary>
	public class RunAsUser
	{
		#region Private fields
		private const uint LOGON_WITH_PROFILE = 0x00000001;
		private const uint LOGON_NETCREDENTIALS_ONLY = 0x00000002;
		/// <summary>
		/// These creation flags are not passed anywhere: the creation flags argument is 0.
		/// </summary>
		private const uint CREATE_SUSPENDED                       = 0x00000004;
		private const uint CREATE_NEW_CONSOLE                     = 0x00000010;
		private const uint CREATE_NO_WINDOW                       = 0x08000000;
		private const uint CREATE_NEW_PROCESS_GROUP               = 0x00000200;
		private const uint CREATE_UNICODE_ENVIRONMENT             = 0x00000400;
		private const uint CREATE_SEPARATE_WOW_VDM                = 0x00000800;
		private const uint CREATE_DEFAULT_ERROR_MODE              = 0x04000000;

		// Structs used as params in the P/Invoke 
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)] struct STARTUPINFO
		{
			/// <summary>
			/// Must be set to the marshalled size before the call. Field order and types must match
			/// the native layout.
			/// </summary>
			public int cb;
			public string reserved1;
			public string desktop;
			public string title;
			public uint dwX;
			public uint dwY;
			public uint dwXSize;
			public uint dwYSize;
			public uint dwXCountChars;
			public uint dwYCountChars;
			public uint dwFillAttribute;
			public uint dwFlags;
			public ushort wShowWindow;
			public short reserved2;
			public int reserved3;
			public IntPtr hStdInput;
			public IntPtr hStdOutput;
			public IntPtr hStdError;

		}
		// Only initialised by call to CreateProcess
		struct PROCESS_INFORMATION
		{
			public IntPtr hProcess;
			public IntPtr hThread;
			public uint dwProcessId;
			public uint dwThreadId;
		}

		// Declare native API calls
		[DllImport("advapi32.dll", CharSet=CharSet.Unicode, SetLastError=true)]
		static extern bool CreateProcessWithLogonW(
			string lpUsername, 
			string lpDomain, 
			string lpPassword, 
			uint dwLogonFlags, 
			string lpApplicationName, 
			string lpCommandLine, 
			uint dwCreationFlags, 
			IntPtr lpEnvironment, 
			string lpCurrentDirectory, 
			ref STARTUPINFO lpStartupInfo, 
			out PROCESS_INFORMATION lpProcessInformation
			);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		static extern bool CloseHandle(IntPtr handle);
		#endregion
	
		/// <summary>
		/// Private constructor to prevent this class being instantiated.
		/// Not that it could be!
		/// </summary>
		private RunAsUser()
		{}

		#region Public Methods
		/// <summary>
		/// This method exposes static method to launch a process on NT4, W2K 
		/// and W2K3 systems.
		/// </summary>
		/// <param name="User">User account used to create the process</param>
		/// <param name="Password">Password for user</param>
		/// <param name="Domain">Domain for user</param>
		/// <param name="Application">Path to application to run</param>
		/// <returns>Result class containing Process class of newly created process or an Exception</returns>
		public static Result Run(string User, string Password, string Domain, string Application)
		{
			return RunAsUser.Run(User, Password, Domain, Application, null);
		}

		/// <summary>
		/// This method exposes static method to launch a process on NT4, W2K and W2K3 systems.
		/// </summary>
		/// <param name="User">User account used to create the process</param>
		/// <param name="Password">Password for user</param>
		/// <param name="Domain">Domain for user</param>
		/// <param name="Application">Path to application to run</param>
		/// <param name="Parameters">Commandline parameters</param>
		/// <returns>Result class containing Process class of newly created process or an Exception</returns>
		///
		public static Result Run(string User, string Password, string Domain, string Application, string Parameters)
		{
			return RunAsUser.Run(User, Password, Domain, Application, Parameters, false);
		}

		/// <summary>
		/// This method exposes static method to launch a process on NT4, W2K and W2K3 systems.
		/// </summary>
		/// <param name="User">User account used to create the process</param>
		/// <param name="Password">Password for user</param>
		/// <param name="Domain">Domain for user</param>
		/// <param name="Application">Path to application to run</param>
		/// <param name="Parameters">Commandline parameters</param>
		/// <param name="WithProfile">Determines if the specified user's profile should be loaded (only works on W2K and above).</param>
		/// <returns>Result class containing Process class of newly created process or an Exception</returns>
		///
		public static Result Run(string User, string Password, string Domain, string Application, string Parameters, bool WithProfile)
		{
			// An empty user means no alternate logon is attempted, and the app is started as the
			// current account.
			if (User == null || User.Length == 0)
				User = "";
			if (Password == null || Password.Length == 0)
				Password = "";
			// A "." domain refers to the local account database.
			if (Domain == null || Domain.Length == 0)
				Domain = ".";
			if (Application == null || Application.Length == 0)
				throw new ArgumentNullException("Application", "Must provide an application to run");

			Result ret = null;

			try
			{
				// see if we can create the process
				if (User.Length > 0)
				{

					string cmdParam = null;

					// The application path is quoted so that paths containing spaces are parsed as
					// one token. Example: C:\Program Files\a.exe with "-x" gives "\"C:\Program
					// Files\a.exe\" -x".
					if (Parameters == null || Parameters.Trim().Length == 0)
						cmdParam = string.Format("\"{0}\"", Application);
					else
						cmdParam = string.Format("\"{0}\" {1}", Application, Parameters.Trim());

					FileInfo f = new FileInfo(Application);

					PROCESS_INFORMATION pi;
					STARTUPINFO si = new STARTUPINFO();
					si.cb = Marshal.SizeOf(si);
					// The working directory and window title come from the application path, not
					// the current directory.
					si.title = f.Name;

					//LOGON_WITH_PROFILE  = 0x00000001 loads the user's profile
					//LOGON_NETCREDENTIALS_ONLY = 0x00000002 runs the image as a non-local requestor pass creds to other machines
					bool appStarted = CreateProcessWithLogonW(User, 
						Domain, 
						Password, 
						WithProfile ? LOGON_WITH_PROFILE : LOGON_NETCREDENTIALS_ONLY, 
						null, 
						cmdParam, 
						0, 
						IntPtr.Zero, 
						f.DirectoryName, 
						ref si, 
						out pi);

					try
					{
						// Both handles are closed whether or not the launch succeeded. The Process
						// object is obtained afterwards by ID.
						CloseHandle(pi.hProcess);
						CloseHandle(pi.hThread);
					}
					catch {}

					if (appStarted)
					{
						// This can throw if the process has already exited; the outer catch turns
						// that into a failed Result.
						ret = new Result(Process.GetProcessById((int)pi.dwProcessId));
					}
					else
					{
						// Must be created right after the failed call so that it picks up that
						// call's last error.
						ret = new Result(new System.ComponentModel.Win32Exception());
					}
				}
				else
				{
					//no user or password, just start app.
					try
					{
						// Parameters are trimmed, and null is passed as an empty argument string.
						ret = new Result(Process.Start(string.Format("\"{0}\"", Application), Parameters == null ? "" : Parameters.Trim()));
					}
					catch (Exception ex)
					{
						ret = new Result(ex);
					}
				}
			}
			catch (Exception ex)
			{
				// report any errors
				ret = new Result(ex);
			}

			return ret;
		}
		#endregion


		#region Result class definition
		/// <summary>
		/// Result class containing Process class of newly created process or an Exception
		/// </summary>
		public class Result
		{
			/// <summary>
			/// Exception object if unsuccessful (or null)
			/// </summary>
			public Exception Exception
			{
				get
				{
					return m_ex;
				}
			}
			
			/// <summary>
			/// Process object if successful (or null)
			/// </summary>
			public System.Diagnostics.Process Process
			{
				get
				{
					return m_process;
				}
			}
			
			/// <summary>
			/// Returns true if ok, otherwise false
			/// </summary>
			public bool OK
			{
				get
				{
					return m_ex == null;
				}
			}

			/// <summary>
			/// Constructor used by the static method on failure
			/// </summary>
			/// <param name="ex"></param>
			public Result(System.Exception ex)
			{
				m_ex = ex;
				m_process = null;
			}
			
			/// <summary>
			/// Constructor used by the static method on success
			/// </summary>
			/// <param name="p"></param>
			public Result(Process p)
			{
				m_ex = null;
				m_process = p;
			}

			/// <summary>
			/// Internal member variables
			/// </summary>
			private Exception m_ex = null;
			private Process m_process = null;
		}

		#endregion

		/// <summary>
		/// Example method on how to use the static method 
		/// </summary>
		public static void Test()
		{
			RunAsUser.Result result  = RunAsUser.Run("Test", "password", "TESTDOMAIN", "c:\\windows\\Notepad.exe", "c:\\bookstore.xml");
			if (result.OK)
			{
				//do something useful
			}
		}
	}
}
