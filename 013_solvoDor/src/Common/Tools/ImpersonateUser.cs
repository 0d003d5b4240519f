using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace solvoDor.Common.Tools
{
	/// <summary>
	/// Provides a functionality to enable impersonate user.
	/// </summary>
	public class ImpersonateUser
	{
		private WindowsImpersonationContext context;
		private IntPtr logonPtr;
		private enum LogonType : int
		{
			LOGON32_LOGON_INTERACTIVE = 2,
			LOGON32_LOGON_NETWORK = 3,
			LOGON32_LOGON_BATCH = 4,
			LOGON32_LOGON_SERVICE = 5,
			LOGON32_LOGON_UNLOCK = 7,
			LOGON32_LOGON_NETWORK_CLEARTEXT = 8,
			LOGON32_LOGON_NEW_CREDENTIALS = 9,
		}

		private enum LogonProvider : int
		{
			LOGON32_PROVIDER_DEFAULT = 0,
			LOGON32_PROVIDER_WINNT35,
			LOGON32_PROVIDER_WINNT40,
			LOGON32_PROVIDER_WINNT50,
		}

		[DllImport("advapi32.dll", SetLastError=true)]
		private static extern bool LogonUser(string lpszUsername, string lpszDomain,
			string lpszPassword, LogonType dwLogonType, LogonProvider dwLogonProvider,
			out IntPtr phToken);

		[DllImport("kernel32.dll")]
		private static extern bool CloseHandle(IntPtr hObject);


		bool isOpen=false;
		int errorCode=0;
		/// <summary>
		/// Initializes a new instance of the <see cref="ImpersonateUser"/> class.
		/// </summary>
		/// <param name="Username">Username</param>
		/// <param name="Domain">Domain</param>
		/// <param name="Password">Password</param>
		/// <param name="LocalLogin">Indicates whether the logon account is local client or not.</param>
		public ImpersonateUser(string Username, string Domain, string Password, bool LocalLogin)
		{
			bool isLogon;

			// Interactive logon gives a full local token; the new-credentials logon keeps the
			// local identity and uses the given account only for outbound network access.
			if(LocalLogin)
				isLogon=LogonUser(Username, Domain, Password,
					LogonType.LOGON32_LOGON_INTERACTIVE, LogonProvider.LOGON32_PROVIDER_DEFAULT, out logonPtr);
			else
				isLogon=LogonUser(Username, Domain, Password,
					LogonType.LOGON32_LOGON_NEW_CREDENTIALS, LogonProvider.LOGON32_PROVIDER_WINNT50, out logonPtr);


			// Logon failure is not thrown; it is recorded here and Start refuses to impersonate
			// while ErrorCode is non-zero.
			if(!isLogon)
				errorCode=Marshal.GetLastWin32Error();
		}

        /// <summary>
        /// Finalizes the object instance
        /// </summary>
		~ImpersonateUser()
		{
			// Impersonation is undone before the token handle is closed, because the context was
			// created from that handle.
			Stop();
			CloseHandle(logonPtr);
		}


		/// <summary>
		/// Starts the impersonation
		/// </summary>
		/// <returns></returns>
		public bool Start()
		{
			// A second Start while already active keeps the existing context rather than stacking
			// another impersonation.
			if(!isOpen && errorCode==0)
			{
				context=System.Security.Principal.WindowsIdentity.Impersonate(logonPtr);
				isOpen=true;
			}
			return isOpen;
		}


		/// <summary>
		/// Stops the impersonation
		/// </summary>
		public void Stop()
		{
			if(isOpen)
			{
				// Undo restores the identity the thread had before Start; it must run on the
				// thread that called Start.
				context.Undo();
				isOpen=false;
			}
		}

		/// <summary>
		/// Gets the error code. When login is failed, non-zero will be returned.
		/// </summary>
		public int ErrorCode
		{
			get { return errorCode; }
		}


		/// <summary>
		/// Gets a boolean value which indicates whether the instance is actived or not.
		/// </summary>
		public bool isActive
		{
			get {return isOpen;} 
		}
	}
}
