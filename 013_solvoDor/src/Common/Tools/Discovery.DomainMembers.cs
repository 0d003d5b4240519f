/*
 * Asks the Windows NetServerEnum API for the hosts of one domain or workgroup, at information
 * level 101 and filtered by the shared _serverType, and collects their names into a DomainInfo.
 * The API hands back one native array of SERVER_INFO_101 entries, which is read entry by entry and
 * then released with NetApiBufferFree.
 */
using System;
using System.Diagnostics;

namespace solvoDor.Common.Tools 
{
	public partial class Discovery
	{
		/// <summary>
		/// Lists the hosts of a domain or workgroup through NetServerEnum (level 101), filtered by
		/// ServerType. Any failure is logged and gives an empty member list.
		/// </summary>
		public static DomainInfo GetDomainMembers(string Domain)
		{
			DomainInfo di = new DomainInfo();
			di.Domain = Domain;
			di.Members = new System.Collections.ArrayList();

			try
			{
				di.IsDomain = IsDomain(Domain);

				uint entriesRead = 0;
				uint totalEntries = 0;
				IntPtr bufPtr = IntPtr.Zero;
				uint ret;

				unsafe
				{
					ret = NetServerEnum(null, 101, (uint*)&bufPtr, MAX_PREFERRED_LENGTH, ref entriesRead, ref totalEntries, (uint)_serverType, Domain, 0);
				}

				if (ret == NERR_Success && bufPtr != IntPtr.Zero)
				{
					int structSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(SERVER_INFO_101));

					for (int i = 0; i < entriesRead; i++)
					{
						// Entries lie back to back, so entry i starts i * structSize bytes past
						// bufPtr; with a 24-byte struct, for example, entry 2 starts at bufPtr +
						// 48.
						SERVER_INFO_101 si = (SERVER_INFO_101)System.Runtime.InteropServices.Marshal.PtrToStructure(new IntPtr(bufPtr.ToInt64() + i * structSize), typeof(SERVER_INFO_101));
						di.Members.Add(System.Runtime.InteropServices.Marshal.PtrToStringUni(si.lpszServerName));
					}

					NetApiBufferFree(bufPtr);
				}
				else
				{
					Trace.WriteLineIf(m_switchLogging.TraceWarning, "NetServerEnum for " + Domain + " returned " + ret);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLineIf(m_switchLogging.TraceError, ex);
			}

			return di;
		}
	}
}
