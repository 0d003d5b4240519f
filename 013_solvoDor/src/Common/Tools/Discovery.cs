/*
 * Windows network discovery helpers, all reached through static methods: they list domains and
 * their hosts, enumerate and inspect SMB shares through netapi32, map a local folder to its remote
 * share path, expand IP ranges and subnets, and ping hosts with raw ICMP sockets. Share lookups
 * chain together: GetRemotePath calls GetShares to get UNC names, then GetShareDetails on each one
 * to read its local path. DoPing and PingCallback share state: DoPing registers a ManualResetEvent
 * under a per-call ID in m_hashEvents, and PingCallback finds it by the ID echoed in the reply.
 * AutomaticTargetDiscovery keeps the last host list in currentNetworkTargets and reports only
 * hosts not seen before.
 */
using System;
using System.Diagnostics;

namespace solvoDor.Common.Tools 
{
	public partial class Discovery
	{
		/// <summary>
		/// Private constructor; the class is used only through its static members, so no instance
		/// is needed.
		/// </summary>
		private Discovery() {}

		/// <summary>
		/// Bit flags in the servertype form used by NetServerEnum. ALL sets all 32 bits, so it
		/// matches any type, and single values can be OR-combined.
		/// </summary>
		public enum ServerTypeEnum : uint
		{
			None					= 0x0,
			ALL						= 0xFFFFFFFF,
			WORKSTATION				= (1 << 0),
			SERVER					= (1 << 1),
			SQLSERVER				= (1 << 2),
			DOMAIN_CTRL				= (1 << 3),
			DOMAIN_MEMBER			= (1 << 8),
			PRINTQ_SERVER			= (1 << 9),
			NT                      = (1 << 12),
			SERVER_NT               = (1 << 15),
			WINDOWS                 = (1 << 22),
			CLUSTER_NT				= (1 << 24),      
			LOCAL_LIST_ONLY         = 0x40000000
		}

		/// <summary>
		/// Sets the trace level for every Trace.WriteLineIf in this class. The switch named
		/// LogTrace is read from the application configuration, so info, verbose and error output
		/// can be turned on without changing code.
		/// </summary>
		static TraceSwitch	m_switchLogging = new TraceSwitch("LogTrace", "Indicating the level of program logging");
		const int NERR_Success = 0;
		/// <summary>
		/// Passed as prefmaxlen so the API allocates one buffer large enough for all entries and a
		/// single call returns everything.
		/// </summary>
		const uint MAX_PREFERRED_LENGTH = 0xFFFFFFFF;    
		/// <summary>
		/// High bits of shi2_type. GetShareDetails strips them so that only the base ShareType
		/// remains.
		/// </summary>
		const uint STYPE_SPECIAL		= 0x80000000;  
		const uint STYPE_TEMPORARY		= 0x40000000;

		// This is the error code used by DsGetDcName when the
		// specified domain name is not a domain.
		const int ERROR_DOMAIN_DOES_NOT_EXIST = 1355;

		/// <summary>
		/// Last known target list, in uppercase DOMAIN\HOST form. AutomaticTargetDiscovery compares
		/// new results against it and then replaces it, so it must be non-null before the first
		/// call.
		/// </summary>
		public static System.Collections.ArrayList currentNetworkTargets;
		/// <summary>
		/// Scratch list that AutomaticTargetDiscovery resets at the start of each call.
		/// </summary>
		private static System.Collections.ArrayList newNetworkTargets;

		/// <summary>
		/// Base values of shi2_type once the special and temporary bits are removed.
		/// </summary>
		public enum ShareType : int 
		{
			DiskDrive				= 0,
			PrintQueue				= 1,
			CommunicationDevice		= 2,
			IPC						= 3
		}

		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		static extern uint CopyMemory
			(
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.AsAny)]object Destination,
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.AsAny)]object Source,
			int Length
			);
		
		[System.Runtime.InteropServices.DllImport("netapi32.dll")]
		static extern unsafe uint NetServerEnum
			(
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]  string ServerName,
			uint level,
			uint*bufptr,
			uint prefmaxlen,
			ref uint entriesread,
			ref uint totalentries,
			uint servertype,
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string domain,
			uint resume_handle
			);

		/// <summary>
		/// Stored statically, so one value applies to every caller; it defaults to ALL.
		/// </summary>
		public static Discovery.ServerTypeEnum ServerType
		{
			get {return _serverType;}
			set {_serverType = value;}
		}
		private static ServerTypeEnum _serverType = ServerTypeEnum.ALL;

		[System.Runtime.InteropServices.DllImport("netapi32.dll", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		static extern int NetShareEnum ( System.Text.StringBuilder ServerName, int level, ref IntPtr bufPtr, uint prefmaxlen, ref int entriesread, ref int totalentries, ref int resume_handle);

		/// <summary>
		/// Fills bufPtr with a buffer allocated by the API, which must be released with
		/// NetApiBufferFree once its fields have been copied.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Netapi32.dll", SetLastError=true)]  
		public extern static int NetShareGetInfo([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string serverName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string netName,int level, out IntPtr bufPtr);
		
		[System.Runtime.InteropServices.DllImport("Netapi32.dll", SetLastError=true)]  
		extern static int NetApiBufferFree( IntPtr Buffer ); 

		/// <summary>
		/// DomainGuid is declared as a class so that null can be passed for the optional GUID
		/// pointer, which a struct parameter could not express.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("netapi32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		static extern int DsGetDcName(
			string ComputerName,
			string DomainName,
			[System.Runtime.InteropServices.In] GuidAsClass DomainGuid,
			string SiteName,
			int Flags,
			out IntPtr pDCI);

		/// <summary>
		/// Field order and types must match the native layout, because PtrToStructure copies the
		/// fields in sequence and turns string pointers into managed strings.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		public struct DOMAIN_CONTROLLER_INFO
		{
			public string DomainControllerName;
			public string DomainControllerAddress;
			public int DomainControllerAddressType;
			public System.Guid DomainGuid;
			public string DomainName;
			public string DnsForestName;
			public int Flags;
			public string DcSiteName;
			public string ClientSiteName;
		}

		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		public struct SERVER_INFO_101
		{
			public int dwPlatformID;
			public IntPtr lpszServerName;
			public int dwVersionMajor;
			public int dwVersionMinor;
			public int dwType;
			public IntPtr lpszComment;
		}

		/// <summary>
		/// Level-0 share entry: a single string pointer. Each entry is one pointer wide, so
		/// GetShares steps through the buffer by SizeOf of this struct.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		public struct SHARE_INFO_0
		{ 
			public string shi0_netname;            
		}

		/// <summary>
		/// Level-2 share entry read by GetShareDetails. Fields are in native order, with the
		/// integers marshaled as 4-byte values.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		struct SHARE_INFO_2
		{
			public string shi2_netname;
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
			public uint   shi2_type;
			public string shi2_remark;
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
			public int   shi2_permissions;
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
			public int    shi2_max_uses;
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
			public int    shi2_current_uses;
			public string shi2_path;
			public string shi2_passwd; 
		}  

		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
		public class GuidAsClass 
		{
			public Guid DomainGuid;
		}

		/// <summary>
		/// Level-100 workstation info. langroup holds the domain or workgroup name and computername
		/// holds the host name.
		/// </summary>
		struct WKSTA_INFO_100 
		{
			public int id;
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			public string computername;
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			public string langroup;
			public int ver_major;
			public int ver_minor;
		}

		[System.Runtime.InteropServices.DllImport("netapi32.dll", ExactSpelling=true, CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		static extern int NetWkstaGetInfo(string servername, int level,	out IntPtr bufptr);

		/// <summary>
		/// Returns UNC paths such as "\\SERVER\share", one for each share NetShareEnum reports at
		/// level 0. A nonzero return code gives an empty list, and an exception gives whatever was
		/// gathered before it, rather than an error.
		/// </summary>
		public static System.Collections.ArrayList GetShares(System.Text.StringBuilder server)
		{
			System.Collections.ArrayList arrShares = new System.Collections.ArrayList();
			
			try
			{
				int entriesRead = 0;
				int totalRead = 0;
				int reshandle = 0;
			
				int structSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(SHARE_INFO_0));

				System.IntPtr bufPtr = System.IntPtr.Zero;

				// The resume handle starts at 0. With MAX_PREFERRED_LENGTH a single call returns
				// all entries, so the call is not looped.
				int ret = NetShareEnum(server, 0 , ref bufPtr, MAX_PREFERRED_LENGTH, ref entriesRead, ref totalRead, ref reshandle );
			
				if (ret == 0)
				{
					System.IntPtr currentPtr = bufPtr;
					// entriesRead is the number of entries actually placed in the buffer. The
					// entries are contiguous, so the pointer advances by structSize each time.
					for(int i = 0; i < entriesRead; i++)
					{
						SHARE_INFO_0 shareInfo = (SHARE_INFO_0)System.Runtime.InteropServices.Marshal.PtrToStructure(currentPtr, typeof(SHARE_INFO_0));
						// Example: server "FS1" and netname "docs" give "\\FS1\docs". The name is
						// copied into a managed string here, before the buffer is freed.
						arrShares.Add("\\\\" + server + "\\" + shareInfo.shi0_netname.Trim());
				        
						currentPtr = new System.IntPtr(currentPtr.ToInt32() + structSize);
					}

					// Frees the native buffer only after every entry has been copied. It is
					// skipped when the call failed, since no buffer was returned.
					NetApiBufferFree(bufPtr);
				}
			}
			catch
			{
				// do nothing
			}

			return arrShares;       
		}

		/// <summary>
		/// Splits a full UNC name at its last backslash, so "\\FS1\docs" becomes computer "\\FS1"
		/// and share "docs". A name with no backslash makes LastIndexOf return -1, and Substring
		/// then throws.
		/// </summary>
		public static ShareDetails GetShareDetails(string FullShareName)
		{
			int pos = FullShareName.LastIndexOf('\\');
			return GetShareDetails(FullShareName.Substring(0, pos), FullShareName.Substring(pos + 1));
		}

		/// <summary>
		/// Reads level-2 share info and converts it into a ShareDetails. Returns null when
		/// NetShareGetInfo reports any nonzero code.
		/// </summary>
		public static ShareDetails GetShareDetails(string ComputerName, string ShareName)
		{
			ShareDetails Share = new ShareDetails();
			
			IntPtr bufPtr = System.IntPtr.Zero;

			int ret = NetShareGetInfo(ComputerName, ShareName, 2, out bufPtr);

			if (ret != 0)
			{
				return null;
			}

			SHARE_INFO_2 shi2 = (SHARE_INFO_2)System.Runtime.InteropServices.Marshal.PtrToStructure(bufPtr, typeof(SHARE_INFO_2));

			// Example: shi2_type 0x80000000 sets Special and leaves 0, so Type becomes DiskDrive.
			// Both flag bits are removed before the final cast so that it yields a base ShareType.
			if ((shi2.shi2_type & Discovery.STYPE_SPECIAL) != 0)
			{
				Share.Special = true;
				shi2.shi2_type = shi2.shi2_type - Discovery.STYPE_SPECIAL;
			}
			else
			{
				Share.Special = false;
			}
			
			if ((shi2.shi2_type & Discovery.STYPE_TEMPORARY) != 0)
			{
				Share.Temporary = true;
				shi2.shi2_type = shi2.shi2_type - Discovery.STYPE_TEMPORARY;
			}
			else
			{
				Share.Temporary = false;
			}
			
			Share.Name = shi2.shi2_netname;
			Share.Type = (Discovery.ShareType)shi2.shi2_type;
			Share.Comment = shi2.shi2_remark;
			// Unpacks the permission bits one by one into the boolean fields.
			Share.Permissions.SetValues(shi2.shi2_permissions);
			Share.MaxUsers = shi2.shi2_max_uses;
			Share.CurrentUsers = shi2.shi2_current_uses;
			Share.Path = shi2.shi2_path;
			Share.Password = shi2.shi2_passwd;

			// Freed only after every string field has been copied into Share.
			NetApiBufferFree(bufPtr);

			return Share;
		}

		/// <summary>
		/// Maps a local path on a target machine to the UNC path of the disk share that contains
		/// it. It walks up the path one folder at a time until a share's local path matches, and
		/// returns null when none does.
		/// </summary>
		public static string GetRemotePath(string target, string localpath)
		{
			// Parse out the target
			string server;
			// The target may be a UNC name. Only the text after the last backslash is kept, so
			// "\\HOST" and "HOST" both give "HOST".
			if  (target.LastIndexOf("\\") > -1)
			{
				server = target.Remove(0, target.LastIndexOf("\\") + 1);
			}
			else
			{
				server = target;
			}

			// Find "Local Path" in share list
			System.Collections.ArrayList shares = GetShares(new System.Text.StringBuilder(server));
			
			System.Collections.Hashtable hash = new System.Collections.Hashtable();

			// Only disk shares are indexed, keyed by their uppercased local path. If two shares
			// map the same path, the later one wins.
			foreach (string share in shares)
			{
				ShareDetails sd = GetShareDetails(share);
				if (sd != null && sd.Type == ShareType.DiskDrive)
				{
					hash[sd.Path.ToUpper()] = share;
				}
			}

			// Trace with share "\\HOST\Data" at C:\DATA and localpath "C:\Data\Sub\a.txt". The
			// full path misses, and pos moves to the last backslash, so subpath becomes "a.txt".
			// "C:\DATA\SUB" then misses and subpath becomes "Sub\a.txt". Finally "C:\DATA" hits,
			// and the result is "\\HOST\Data\Sub\a.txt".
			int pos = localpath.Length;
			string subpath = "";

			while (pos > 0)
			{
				// On the first pass pos equals the length, so subpath stays empty and a path that
				// is itself a share returns just the share name.
				if (pos < localpath.Length)
				{
					subpath = localpath.Substring(pos + 1);
				}

				string path = localpath.Substring(0, pos).ToUpper();

				if (hash.Contains(path))
				{
					// don't forget to append the part of the local path past the remote path to the remote path
					return System.IO.Path.Combine(hash[path].ToString(), subpath);
				}
				else if (hash.Contains(path + "\\"))
				{
					// A share at a drive root is stored with a trailing backslash such as "C:\",
					// while the trimmed path is "C:", so this second lookup catches that case.
					return System.IO.Path.Combine(hash[path + "\\"].ToString(), subpath);
				}
				else
				{
					// When no backslash remains, LastIndexOf gives -1, the loop ends and null is
					// returned.
					pos = path.LastIndexOf("\\");
				}
			}

			return null;
		}

		/// <summary>
		/// Lists the names of the child entries under the ADSI WinNT: root. Any error returns
		/// whatever names were added before it.
		/// </summary>
		public static System.Collections.ArrayList GetDomains()
		{
			System.Collections.ArrayList arrDomains = new System.Collections.ArrayList();

			try
			{
				System.DirectoryServices.DirectoryEntry Entry = new System.DirectoryServices.DirectoryEntry();
				Entry.Path = "WinNT:";

				foreach (System.DirectoryServices.DirectoryEntry domain in Entry.Children)
				{
					arrDomains.Add(domain.Name);
				}
			}
			catch {}

			return arrDomains;
		}

		/// <summary>
		/// A domain name with its member host names. Copying this struct copies only the Members
		/// reference, not the list itself.
		/// </summary>
		public struct DomainInfo
		{
			public bool IsDomain;
			public string Domain;
			public System.Collections.ArrayList Members;
			
			private System.Windows.Forms.TreeNode m_dNode;

			/// <summary>
			/// Builds a node named after the domain, with one child node per member.
			/// </summary>
			public System.Windows.Forms.TreeNode ConvertToTreeNode()
			{
				m_dNode =  new System.Windows.Forms.TreeNode(Domain);
				
				foreach (string m in Members)
				{
					m_dNode.Nodes.Add(new System.Windows.Forms.TreeNode(m));
				}

				return m_dNode;
			}

			/// <summary>
			/// Produces uppercase "DOMAIN\HOST" strings; for example, domain "Corp" and member
			/// "pc1" give "CORP\PC1". This is the form stored in currentNetworkTargets.
			/// </summary>
			public System.Collections.ArrayList ConvertToArrayOfStrings()
			{
				System.Collections.ArrayList members = new System.Collections.ArrayList();
				
				foreach (string m in Members)
				{
					members.Add((Domain + "\\" + m).ToUpper());
				}

				return members;
			}

		}


		/// <summary>
		/// Builds one DomainInfo per domain. When blocalDomain is true it uses only the current
		/// user's domain, taken from the userdomain environment variable; otherwise it uses every
		/// domain from GetDomains. Any exception discards the partial result and returns an empty
		/// list.
		/// </summary>
		public static System.Collections.ArrayList GetTargetHosts(bool blocalDomain)
		{

			System.Collections.ArrayList arrMembers = new System.Collections.ArrayList();
			System.Collections.ArrayList arrDomains = new System.Collections.ArrayList();
			
			string localDomain;

			try
			{
				if (blocalDomain)
				{
					// get local domain. 
					localDomain = System.Environment.GetEnvironmentVariable("userdomain");
					arrDomains.Add(localDomain.Trim());
					// DoEvents processes pending Windows Forms messages, so a UI thread keeps
					// handling input between these blocking lookups.
					System.Windows.Forms.Application.DoEvents();
				}
				else
				{
					System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceInfo, "Getting Domains");
					arrDomains = GetDomains();
					System.Windows.Forms.Application.DoEvents();
				}

				foreach (string domain in arrDomains)
				{
					// get all the hosts
					DomainInfo di = GetDomainMembers(domain);

					arrMembers.Add(di);
				}
			}
			catch
			{
				return new System.Collections.ArrayList();
			}

			return arrMembers;
		}

		/// <summary>
		/// A group whose member names are stored in uppercase as "DOMAIN\COMPUTER".
		/// </summary>
		public class GroupInfo
		{
			public string Group;
			public System.Collections.ArrayList Members = new System.Collections.ArrayList();

			public GroupInfo(string Group)
			{
				this.Group = Group;
			}

			public void AddMember(string Domain, string Computer)
			{
				Members.Add(Domain.ToUpper() + "\\" + Computer.ToUpper());
			}
		}
		
		/// <summary>
		/// Returns only targets not already in currentNetworkTargets, then replaces that list with
		/// the full new set. Example: current {CORP\A, CORP\B} and found {CORP\B, CORP\C} returns
		/// {CORP\C}, and current becomes {CORP\B, CORP\C}. A null or empty Domain scans every
		/// domain.
		/// </summary>
		public static System.Collections.ArrayList AutomaticTargetDiscovery(string Domain)
		{
			newNetworkTargets = new System.Collections.ArrayList();
			
			System.Collections.ArrayList retVal = new System.Collections.ArrayList();

			try
			{
				if (Domain != null && Domain.Length > 0)
				{
					try
					{
						DomainInfo m_domainInfo = GetDomainMembers(Domain);
						newNetworkTargets = m_domainInfo.ConvertToArrayOfStrings();
						retVal = new System.Collections.ArrayList();

						Trace.WriteLineIf(m_switchLogging.TraceInfo, Domain);

						foreach (string boxName in newNetworkTargets)
						{
							Trace.WriteLineIf(m_switchLogging.TraceInfo, boxName);
							// Throws if currentNetworkTargets is still null. The inner catch logs
							// the exception, the call returns an empty list, and
							// currentNetworkTargets stays unchanged.
							if (!currentNetworkTargets.Contains(boxName))
							{
								retVal.Add(boxName);
							}
						}

						// Assigned only after the whole loop, so a failure part-way keeps the
						// previous list.
						currentNetworkTargets = newNetworkTargets;
					}
					catch (Exception exp)
					{
					    Trace.WriteLineIf(m_switchLogging.TraceError, exp);
					}
				}
				else
				{
				    // Get all the Domains
                    newNetworkTargets = Discovery.GetTargetHosts(false);

					// A fresh list of strings is built, because newNetworkTargets holds DomainInfo
					// values here, not strings.
					System.Collections.ArrayList m_currentTargets = new System.Collections.ArrayList();

				    retVal = new System.Collections.ArrayList();
					foreach (DomainInfo dom in newNetworkTargets)
					{
						foreach (string comp in dom.ConvertToArrayOfStrings())
						{
							if (!currentNetworkTargets.Contains(comp)) 
							{
								retVal.Add(comp);
							}

							m_currentTargets.Add(comp);
						}
					}

					currentNetworkTargets = m_currentTargets;
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceError, "AUTO: " + ex);
			}

			return retVal;
		}

		/// <summary>
		/// Walks IPv4 addresses from _start to _end, optionally pinging and reverse-resolving each
		/// one. It returns the kept targets as IPAddress objects or host names, and addresses that
		/// fail a ping go into failed as strings. Only the last two octets advance; the first two
		/// are carried over from the current address.
		/// </summary>
		public static System.Collections.ArrayList BuildIPRange(System.Net.IPAddress _start, System.Net.IPAddress _end, bool ping, bool resolve, bool domain, out System.Collections.ArrayList failed)
		{
			failed = new System.Collections.ArrayList();
			System.Collections.ArrayList newTargets = new System.Collections.ArrayList();
			System.Collections.ArrayList allTargets = new System.Collections.ArrayList();

			if (domain)
			{
				// Loads the domain membership lists once, up front, so that resolved names can be
				// prefixed with their domain.
				allTargets = GetTargetHosts(false);
			}

			try
			{
				System.Net.IPAddress now = _start;
				bool fDone = false;

				while (fDone == false)
				{
					try
					{
						if (ping)
						{
							if (DoPing(now).OK)
							{
								if (resolve)
								{
									try
									{
										string resolvedName =  System.Net.Dns.Resolve(now.ToString()).HostName;
										if (domain) 
										{ 
											foreach (DomainInfo di in allTargets)
											{ 
												// A name matches only if the resolved host name
												// equals a member string exactly. A match rewrites
												// it to "DOMAIN\name".
												if (di.Members.Contains(resolvedName)) 
												{
													resolvedName = di.Domain + "\\" + resolvedName;
												} 
											}
										}
										newTargets.Add(resolvedName);
									}
									catch
									{
										// When resolution throws, the raw address is kept in place
										// of a name.
										newTargets.Add(now);
									}
								}
								else
								{
									newTargets.Add(now);
								}
							}
							else
							{
								failed.Add(now.ToString());
							}
						}
						else
						{
							if (resolve)
							{
								try
								{
									string resolvedName = "";

									resolvedName = System.Net.Dns.Resolve(now.ToString()).HostName;
									Trace.WriteLineIf(m_switchLogging.TraceInfo, "RESOLVED: " + now + " to " + resolvedName);
									if (domain)
									{ 
										foreach (DomainInfo di in allTargets)
										{ 
											if (di.Members.Contains(resolvedName)) 
											{
												newTargets.Add(di.Domain + "\\" + resolvedName);
											} 
											else 
											{
												newTargets.Add(now);
											}
										}
									}
								}
								catch
								{
									newTargets.Add(now);
								}
							}
							else
							{
								newTargets.Add(now);
							}

						}

						// Increment the IP Address
						string [] bytes = now.ToString().Split('.');
						
						int second = System.Convert.ToInt32(bytes[2]);
						int third = System.Convert.ToInt32(bytes[3]);

						int secondMax = System.Convert.ToInt32(_end.ToString().Split('.')[2]);
						int thirdMax = System.Convert.ToInt32(_end.ToString().Split('.')[3]);
						
						bool fIncremented = false;

						//check for rollover and new class subnet
						if (third < 254 && (second < secondMax || third < thirdMax))
						{
							++third;
							fIncremented = true;
						}
						else if (second < secondMax)
						{
							third = 0;
							++second;
							fIncremented = true;
						}

						if (fIncremented == false)
						{
							// Only fDone is set here; now is still rewritten below, and the loop
							// exits at its next check.
							fDone = true;
						}

						bytes[2] = second.ToString();
						bytes[3] = third.ToString();

						string sTest = bytes[0] + "." + bytes[1] + "." + bytes[2] + "." + bytes[3];

						now = System.Net.IPAddress.Parse(sTest);
					}
					catch {}
				}
			}
			catch {}

			return newTargets;
		}

		/// <summary>
		/// Wrapper around the string overload. If that overload fails, its null outputs make
		/// IPAddress.Parse throw here.
		/// </summary>
		public static bool IPSubnetToRange(System.Net.IPAddress IP, string SubnetMask,
			[System.Runtime.InteropServices.Out()] out System.Net.IPAddress MinIP, [System.Runtime.InteropServices.Out()] out System.Net.IPAddress MaxIP)
		{
			string _minIP;
			string _maxIP;
			bool _result = Discovery.IPSubnetToRange(IP.ToString(), SubnetMask, out _minIP, out _maxIP);
			MinIP = System.Net.IPAddress.Parse(_minIP);
			MaxIP = System.Net.IPAddress.Parse(_maxIP);

			return _result;
		}

		public static bool IPSubnetToRange(string IP, string SubnetMask, [System.Runtime.InteropServices.Out()] out string MinIP, [System.Runtime.InteropServices.Out()] out string MaxIP)
		{
			bool retval = false;

			try
			{
				byte[] ipAdrBytes = new byte[4];
				byte[] subnetMaskBytes = new byte[4];
				byte[] wildCardBytes = new byte[4];
				byte[] networkBytes = new byte[4];
				byte[] broadcastBytes = new byte[4];

				string[] strBytes = IP.Split(new char[] {'.'});
				for (int i = 0; i < 4; i ++) 
				{ 
					ipAdrBytes[i] = System.Byte.Parse(strBytes[i]); 
				}

				strBytes = SubnetMask.Split(new char[] {'.'});
				for (int i = 0; i < 4; i ++) 
				{ 
					subnetMaskBytes[i] = System.Byte.Parse(strBytes[i]); 
					// The wildcard bits are the host bits. ANDing the mask gives the network
					// address, and ORing the wildcard onto that gives the broadcast address.
					wildCardBytes[i] = (byte) ~subnetMaskBytes[i]; 
					networkBytes[i] = (byte) (ipAdrBytes[i] & subnetMaskBytes[i]); 
					broadcastBytes[i] = (byte) (networkBytes[i] | wildCardBytes[i]);
				} 

				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Address:   " + ipAdrBytes[0] + "." + ipAdrBytes[1] + "." + ipAdrBytes[2] + "." + ipAdrBytes[3]);
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Netmask:   " + subnetMaskBytes[0] + "." + subnetMaskBytes[1] + "." + subnetMaskBytes[2] + "." + subnetMaskBytes[3]);
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Wildcard:  " + wildCardBytes[0] + "." + wildCardBytes[1] + "." + wildCardBytes[2] + "." + wildCardBytes[3]);
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Network:   " + networkBytes[0] + "." + networkBytes[1] + "." + networkBytes[2] + "." + networkBytes[3]);
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Broadcast: " + broadcastBytes[0] + "." + broadcastBytes[1] + "." + broadcastBytes[2] + "." + broadcastBytes[3]);

				// Only the last octet is moved in by one, which leaves out the network and
				// broadcast addresses.
				int _min = networkBytes[3] + 1;
				int _max = broadcastBytes[3] - 1;

				if (_min > _max) _max = _min;

				MinIP = networkBytes[0] + "." + networkBytes[1] + "." + networkBytes[2] + "." + _min;
				MaxIP = broadcastBytes[0] + "." + broadcastBytes[1] + "." + broadcastBytes[2] + "." + _max;

				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Min:  " + MinIP);
				Trace.WriteLineIf(m_switchLogging.TraceVerbose, "Max:  " + MaxIP);
				retval = true;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceError, ex);
				MinIP = null; MaxIP = null;
			}

			return retval;
		}

		public static bool IsIPinRange(System.Net.IPAddress ip, System.Net.IPAddress minIP, System.Net.IPAddress maxIP)
		{
			byte[] ipb = ip.GetAddressBytes();
			byte[] minb = minIP.GetAddressBytes();
			byte[] maxb = maxIP.GetAddressBytes();

			bool higher = false;
			bool lower = false;

			for (int i = 0; i < 4; i ++) 
			{
				if (ipb[i] > minb[i])
				{
					higher = true;
				}
				if (ipb[i] < maxb[i])
				{
					lower = true;
				}
				if ((ipb[i] < minb[i] && !higher) || (ipb[i] > maxb[i] && !lower))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Outcome of one ping: a status, plus the response time when OK or the exception when
		/// Exception.
		/// </summary>
		public class Result
		{
			public enum ResultValue
			{
				OK			= 0,
				TimedOut	= 1,
				HostNotFound = 2,
				Exception	=  3
			}
		
			int m_iTimeMS;
			ResultValue m_result;
			System.Exception m_ex;
			System.Net.IPAddress m_ip;

			public int Time
			{
				get
				{
					return m_iTimeMS;
				}
			}
			public System.Exception Exception
			{
				get
				{
					return m_ex;
				}
			}

			public System.Net.IPAddress IP
			{
				get
				{
					return m_ip;
				}

				set
				{
					m_ip = value;
				}
			}

			public ResultValue Value
			{
				get
				{
					return m_result;
				}
			}
								
			public bool OK
			{
				get
				{
					return m_result == ResultValue.OK;
				}
			}
								
			public bool TimedOut
			{
				get
				{
					return m_result == ResultValue.TimedOut;
				}
			}
					
			public bool HostNotFound
			{
				get
				{
					return m_result == ResultValue.HostNotFound;
				}
			}
						
			public bool Error
			{
				get
				{
					return m_result == ResultValue.Exception;
				}
			}
		
			/// <summary>
			/// Only for TimedOut and HostNotFound. OK needs the time constructor and Exception
			/// needs the exception constructor, so both throw here.
			/// </summary>
			public Result(ResultValue Value)
			{
				m_iTimeMS = 0;
				m_ex = null;

				m_ip = null;
				
				switch(Value)
				{
					case ResultValue.OK:
						throw new System.ArgumentException("Cannot construct a Result object with an OK value without passing the response time.");
					case ResultValue.Exception:
						throw new System.ArgumentException("Cannot construct a Result object with an Exception value without passing the exception.");
					default:
						m_result = Value;
						break;
				}
			}
		
			public Result(int ResponseTimeMS) 
			{
				m_iTimeMS = ResponseTimeMS;
				m_ex = null;

				m_result = ResultValue.OK;

				m_ip = null;
			}
											
			public Result(System.Exception ex)
			{
				m_iTimeMS = 0;
				m_ex = ex;

				m_result = ResultValue.Exception;

				m_ip = null;
			}
		
			public override string ToString()
			{
				switch(m_result)
				{
					case ResultValue.OK:
						return string.Format("OK, Response time = {0}ms", m_iTimeMS);
					case ResultValue.Exception:
						// m_ex is always set in this state, because only the exception constructor
						// produces it.
						return string.Format("Exception : {0}", m_ex.Message);
					case ResultValue.HostNotFound :
						return "Host not found";
					case ResultValue.TimedOut :
						return "Timed-out";
					default:
						return base.ToString ();
				}
			}
		}

		/// <summary>
		/// Next ICMP identifier. Each DoPing takes one and increments it, so concurrent pings use
		/// distinct keys in m_hashEvents.
		/// </summary>
		static short m_sID = 1;

		/// <summary>
		/// Uses a 500 ms timeout.
		/// </summary>
		public static Discovery.Result DoPing(System.Net.IPAddress Host)
		{
			return DoPing(Host, 500);
		}

		/// <summary>
		/// Sends one ICMP echo request on a raw socket and waits up to TimeOutMS for PingCallback
		/// to signal the event registered under this call's ID. Raw sockets generally need
		/// administrator rights on Windows. Socket failures come back as an Exception result; only
		/// a null Host throws.
		/// </summary>
		public static Discovery.Result DoPing(System.Net.IPAddress Host, int TimeOutMS)
		{
			if (Host == null) 
				throw new System.ArgumentNullException("Host", "Must specifiy a host to ping");

			short sID = m_sID++;

			System.Net.Sockets.Socket socket = null;

			try
			{
				// Type 8, code 0 is an ICMP echo request.
				byte[] echoRequestTypeBytes = {0x8, 0x0};
				//Unique identifier
				byte[] echoRequestIDBytes = BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(sID));
				//First sequence number
				short sequence = 1;
				byte[] echoRequestSequenceBytes = BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(sequence));
				// An 8-byte ICMP header followed by 32 filler bytes.
				byte[] payload = new byte[32 + 8];

				int offset = 0;
				payload[offset++] = echoRequestTypeBytes[0];	//type
				payload[offset++] = echoRequestTypeBytes[1];	//code
				payload[offset++] = 0x0;						//checksum (0 to start - changed later to real value)
				payload[offset++] = 0x0;						//checksum (0 to start - changed later to real value)
				System.Array.Copy(echoRequestIDBytes, 0, payload, offset, echoRequestIDBytes.Length);	//ID
				offset += echoRequestIDBytes.Length;
				System.Array.Copy(echoRequestSequenceBytes, 0, payload, offset, echoRequestSequenceBytes.Length);	//sequence
				offset += echoRequestSequenceBytes.Length;
				
				while (offset < payload.Length)
				{
					payload[offset] = (byte)'e';				//payload is just 'e'
					offset++;
				}

				//calculate checksum of whole payload
				ushort checksum = Checksum(payload);

				//put checksum into payload
				byte[] checksumnBytes = 
					System.BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder((int)checksum));
				// HostToNetworkOrder on the int puts the checksum in the low two of four
				// big-endian bytes. Those bytes, at index 2 and 3, are copied into the checksum
				// field at offset 2.
				System.Array.Copy(checksumnBytes, 2, payload, 2, 2);

				//create socket
				socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Raw, System.Net.Sockets.ProtocolType.Icmp);

				System.Net.IPEndPoint ipep = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);

				// Start time = now
				System.DateTime dtStart = System.DateTime.Now;
				// Endpoint to send request to
				System.Net.IPEndPoint endPoint = new System.Net.IPEndPoint(Host, 0);

				// Make initial request to get things started
				socket.SendTo(payload, endPoint);

				//create event for timing
				System.Threading.ManualResetEvent hEvent = new System.Threading.ManualResetEvent(false);
				// Registered before the receive starts, so the callback can find it as soon as a
				// reply arrives.
				m_hashEvents.Add(sID, hEvent);

				//begin ASYNC receive.  Pass state object containing socket and event triggered when reply received
				ResponseBuffer RB = new ResponseBuffer(socket);

				System.Net.IPEndPoint ip = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
				System.Net.EndPoint tempEndPoint = (System.Net.EndPoint)ip;
				// Accepts any ICMP packet on this socket. PingCallback decides which waiting call
				// it belongs to by the ID in the reply.
				socket.BeginReceiveFrom(RB.buffer, 0, RB.buffer.Length, System.Net.Sockets.SocketFlags.None, ref tempEndPoint, new System.AsyncCallback(PingCallback), RB);

				//wait for callback to signal it got a response, or timeout waiting
				if (hEvent.WaitOne(TimeOutMS, false))
				{
					//must have gotten a reply, calculate timespan between now and when we sent the request
					System.TimeSpan timeSpan = System.DateTime.Now - dtStart;

					//return a good result
					return new Discovery.Result((1000 * timeSpan.Seconds) + timeSpan.Milliseconds);
				}
				else 
				{
					//return a bad result, we timed out waiting for a reply
					return new Discovery.Result(Discovery.Result.ResultValue.TimedOut);
				}

		
			}
			catch (Exception e)
			{
				//return a bad result, some other problem happened
				return new Discovery.Result(e);
			}
			finally
			{
				// Runs on every path: the event is unregistered and the socket is closed, which
				// also ends the pending receive. Any error here is swallowed.
				try
				{
					//clear up hashtable
					m_hashEvents.Remove(sID);

					//close socket, if we have one
					if (socket != null) 
						socket.Close();
				}
				catch
				{
				}
			}
		}

		//Callback used by BeginReceiveFrom, signifies we got a ping reply
		static void PingCallback(IAsyncResult ar)
		{
			
			// The raw socket also delivers the IP header. With a 20-byte header, the ICMP
			// identifier sits at bytes 24 and 25, read here big-endian to undo HostToNetworkOrder
			// from the send. Exceptions, such as those after DoPing has closed the socket, are
			// swallowed.
			try
			{
				ResponseBuffer rb = (ResponseBuffer)ar.AsyncState;
		
				System.Net.EndPoint tempEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
				rb.ClientSocket.EndReceiveFrom(ar, ref tempEndPoint);
				
				short com_id =  (short)((rb.buffer[24] * 0x100) + rb.buffer[25]);

				// The key is a short, matching the boxed short used by Add, so Hashtable equality
				// finds it. A missing key returns null, and the reply is ignored.
				System.Threading.ManualResetEvent hEvent = (System.Threading.ManualResetEvent)m_hashEvents[com_id];

				if (hEvent != null)
				{
					hEvent.Set();
				}
			}
			catch
			{
			}

		}

		/// <summary>
		/// State passed to BeginReceiveFrom: the socket to end the receive on and the buffer the
		/// reply lands in.
		/// </summary>
		class ResponseBuffer
		{
			/// <summary>
			/// 256 bytes holds the IP header plus the 40-byte echo reply.
			/// </summary>
			public const int BufferSize = 256;
			public System.Net.Sockets.Socket ClientSocket = null;
			public byte[] buffer = new byte[BufferSize];
			public ResponseBuffer(System.Net.Sockets.Socket socket) { ClientSocket = socket; }
		}

		/// <summary>
		/// Shared between DoPing and the callback thread; maps each ping ID to its wait event.
		/// </summary>
		static System.Collections.Hashtable m_hashEvents = new System.Collections.Hashtable();

		/// <summary>
		/// Ones'-complement checksum: it sums the data as big-endian 16-bit words into a 32-bit
		/// total, folds the carries back in, and inverts the result. Example: words 0x0800 and
		/// 0x0001 sum to 0x0801, which inverts to 0xF7FE.
		/// </summary>
		private static ushort Checksum(byte[] payload)
		{
			uint checksum = 0;			//this will have upper 16 bit add added to lower

			ushort tempNumber = 0;		//temporary holder of part of payload
			ushort firstByte = 0;
			ushort secondByte = 0;

			//step through payload adding each double byte onto checksum
			for (int i = 0; i < payload.Length / 2; i++)
			{
				firstByte = (ushort)(payload[i * 2] << 8);			// make this the most significant octet
				secondByte = payload[(i * 2) + 1];					// this is the least significant octet

				tempNumber = (ushort)(firstByte | secondByte);

				checksum += tempNumber;
			}

			//include any remaining bytes
			if (payload.Length % 2 != 0)
				checksum = checksum + payload[payload.Length - 1];

			//do the wraparound thing
			checksum = (checksum >> 16) + (checksum & 0xffff);
			// The second step adds any carry produced by the first fold, and the ushort cast drops
			// the upper bits. Example: 0x1FFFF folds to 0x10000, then becomes 0x10001, which
			// inverts to 0xFFFE.
			checksum += (checksum >> 16);

			//flip bits and make it the return type
			tempNumber = (ushort)~checksum;
			return tempNumber;
		}

		/// <summary>
		/// True when DsGetDcName can locate a domain controller for the name.
		/// </summary>
		public static bool IsDomain(string Domain)
		{
			bool blnRV = false;

			if (GetDomainController(Domain) != null) blnRV = true;

			return blnRV;
		}

		/// <summary>
		/// Returns the controller name from DsGetDcName, or null on any nonzero code or exception.
		/// ERROR_DOMAIN_DOES_NOT_EXIST is logged at verbose level; other nonzero codes are not
		/// logged.
		/// </summary>
		public static string GetDomainController(string Domain)
		{
			string RV = null;
			
			try
			{
				DOMAIN_CONTROLLER_INFO dci; 
					
				IntPtr pDCI = System.IntPtr.Zero; 
				
				// Flags 0, with null computer, GUID and site, lets the API use its defaults from
				// the local machine.
				int ret = DsGetDcName(null, Domain, null, null, 0, out pDCI); 
				
				if (ret == 0)
				{
					dci = (DOMAIN_CONTROLLER_INFO)System.Runtime.InteropServices.Marshal.PtrToStructure(pDCI, typeof(DOMAIN_CONTROLLER_INFO));
					
					RV = dci.DomainControllerName;
					
					// The fields have already been copied into dci, so the native buffer can be
					// freed.
					Discovery.NetApiBufferFree(pDCI);
					pDCI = System.IntPtr.Zero;

					Trace.WriteLineIf(m_switchLogging.TraceInfo, "Domain controller for " + Domain + " is " + RV);
				}
				else if (ret == ERROR_DOMAIN_DOES_NOT_EXIST)
				{
					Trace.WriteLineIf(m_switchLogging.TraceVerbose, Domain + " is not a domain");
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}

			return RV;
		}

		/// <summary>
		/// Reads level-100 workstation info from Server and returns its domain or workgroup name
		/// and its computer name. A null Server asks the local machine. Any exception yields false
		/// with null outputs.
		/// </summary>
		public static bool GetDomainAndComputer(string Server, out string Domain, out string Computer)
		{
			bool _retVal = false;

			try
			{
				IntPtr ret;
				int dwResult = Discovery.NetWkstaGetInfo(Server, 100, out ret);
				WKSTA_INFO_100 retInfo = (WKSTA_INFO_100)System.Runtime.InteropServices.Marshal.PtrToStructure(ret, typeof(WKSTA_INFO_100));
				Domain = retInfo.langroup;
				Computer = retInfo.computername;
				_retVal = true;
				Discovery.NetApiBufferFree(ret);
				ret = IntPtr.Zero;
			}
			catch
			{
				Domain = null;
				Computer = null;
			}

			return _retVal;
		}

		/// <summary>
		/// Share access flags decoded from shi2_permissions by SetValues.
		/// </summary>
		public class SharePermissions
		{
			public bool Read;
			public bool Write;
			public bool Create;
			public bool Execute;
			public bool Delete;
			public bool ModifyAttributes;
			public bool ModifyPermissions;
			public bool All;

			const int ACCESS_READ   = 0x1; 
			const int ACCESS_WRITE  = 0x2; 
			const int ACCESS_CREATE = 0x4; 
			const int ACCESS_EXECUTE = 0x8; 
			const int ACCESS_DELETE = 0x10; 
			const int ACCESS_ATRIB  = 0x20; 
			const int ACCESS_PERM   = 0x40; 
			const int ACCESS_ALL = 0x7F;

			/// <summary>
			/// Every flag is overwritten with true or false, so reusing the object leaves no stale
			/// values.
			/// </summary>
			public void SetValues(int values)
			{
				if ((values & ACCESS_READ) != 0) {Read = true;} else {Read = false;}
				if ((values & ACCESS_WRITE) != 0) {Write = true;} else {Write = false;}
				if ((values & ACCESS_CREATE) != 0) {Create = true;} else {Create = false;}
				if ((values & ACCESS_EXECUTE) != 0) {Execute = true;} else {Execute = false;}
				if ((values & ACCESS_DELETE) != 0) {Delete = true;} else {Delete = false;}
				if ((values & ACCESS_ATRIB) != 0) {ModifyAttributes = true;} else {ModifyAttributes = false;}
				if ((values & ACCESS_PERM) != 0) {ModifyPermissions = true;} else {ModifyPermissions = false;}
				if ((values & ACCESS_ALL) != 0) {All = true;} else {All = false;}
			}

		}

		/// <summary>
		/// Plain container filled by GetShareDetails.
		/// </summary>
		public class ShareDetails
		{
			public string Name;
			public Discovery.ShareType Type;
			public bool Special;
			public bool Temporary;
			public string Comment;
			public SharePermissions Permissions = new SharePermissions();
			public int MaxUsers;
			public int CurrentUsers;
			public string Path;
			public string Password;
		}

		/// <summary>
		/// Searches LDAP for every group in Domain, then, for each group, for the computers whose
		/// memberOf holds that group's distinguished name. Errors are traced, and the groups
		/// gathered so far are returned.
		/// </summary>
		internal static System.Collections.ArrayList GetAllGroupsAndMembers(string Domain)
		{
			System.Collections.ArrayList _arrGroups = new System.Collections.ArrayList();

			try
			{
				System.DirectoryServices.DirectoryEntry _entry = new System.DirectoryServices.DirectoryEntry("LDAP://" + Domain);
				System.DirectoryServices.DirectorySearcher _searcher = new System.DirectoryServices.DirectorySearcher(_entry);
				_searcher.Filter = "(objectCategory=group)";

				foreach (System.DirectoryServices.SearchResult result in _searcher.FindAll())
				{
					// DirectoryEntry.Name is the relative name, such as "CN=Admins". Removing
					// three characters drops the "CN=" prefix.
					string g = result.GetDirectoryEntry().Name.Remove(0,3);
					
					GroupInfo gInfo = new GroupInfo(g);
					
					System.DirectoryServices.DirectorySearcher sInnerSearch = new System.DirectoryServices.DirectorySearcher(_entry);
	                
					string path = result.Path.Replace(_entry.Path + "/","");
					sInnerSearch.Filter = "(&(objectCategory=computer)(memberOf=" + EscapeLdapFilterValue(path) + "))";

					foreach (System.DirectoryServices.SearchResult r in sInnerSearch.FindAll())
					{
						gInfo.AddMember(Domain.ToUpper(), r.GetDirectoryEntry().Name.Remove(0,3).ToUpper());
					}

					_arrGroups.Add(gInfo);
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex);
			}

			return _arrGroups;
		}

		/// <summary>
		/// Escapes the characters that have meaning in an LDAP search filter as a backslash plus
		/// two hex digits, so they are matched literally. For example, "a(b)" becomes "a\28b\29".
		/// </summary>
		private static string EscapeLdapFilterValue(string value)
		{
			System.Text.StringBuilder escaped = new System.Text.StringBuilder();

			foreach (char c in value)
			{
				switch (c)
				{
					case '\\': escaped.Append("\\5c"); break;
					case '*': escaped.Append("\\2a"); break;
					case '(': escaped.Append("\\28"); break;
					case ')': escaped.Append("\\29"); break;
					case '\0': escaped.Append("\\00"); break;
					default: escaped.Append(c); break;
				}
			}

			return escaped.ToString();
		}
	}
}
