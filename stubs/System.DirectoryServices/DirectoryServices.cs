// Stand-in for System.DirectoryServices (the Windows directory services). The "WinNT:" namespace
// lists the domains and workgroups of the stand-in network (the host files, see
// stubs/System.Management/Management.cs); the stand-in network has no LDAP directory groups, so a
// search finds nothing. Only the members the project calls are here.
using System.Collections;
using System.Management;

namespace System.DirectoryServices
{
	public class DirectoryEntry
	{
		public DirectoryEntry()
		{
		}

		public DirectoryEntry(string path)
		{
			Path = path;
		}

		public string Path { get; set; }

		public string Name { get; private set; }

		public IEnumerable Children
		{
			get
			{
				ArrayList children = new ArrayList();
				if (string.Equals(Path, "WinNT:", StringComparison.OrdinalIgnoreCase))
				{
					ArrayList names = new ArrayList();
					foreach (Host host in Network.Load())
						if (host.Domain != null && !names.Contains(host.Domain.ToUpperInvariant()))
						{
							names.Add(host.Domain.ToUpperInvariant());
							DirectoryEntry domain = new DirectoryEntry("WinNT://" + host.Domain);
							domain.Name = host.Domain;
							children.Add(domain);
						}
				}
				return children;
			}
		}
	}

	public class SearchResult
	{
		public string Path { get; private set; }

		public DirectoryEntry GetDirectoryEntry()
		{
			return new DirectoryEntry(Path);
		}
	}

	public class DirectorySearcher
	{
		public DirectorySearcher(DirectoryEntry searchRoot)
		{
		}

		public string Filter { get; set; }

		public IEnumerable FindAll()
		{
			return new SearchResult[0];
		}
	}
}
