// Stand-in for System.Management (WMI client; Mono's throws). Answers WQL queries and StdRegProv
// registry calls from the host files of a plain stand-in network; only the members the project
// calls are here.
//
// HOST FILES
// The folder named by the environment variable IQ_NETWORK (default: the folder "network" beside
// this assembly) holds one file per host, "<NAME>.host". Plain text, one item a line:
//   # comment              whole-line comments only ('#' as first non-blank character)
//   [section]              starts a section; the same header may appear several times
//   key=value              split at the first '='; key and value are trimmed; keys ignore case
// Sections:
//   [host]    once, first. Keys:
//     name=PC01            NetBIOS name (default: the file name without ".host")
//     domain=WORKGROUP     domain or workgroup name (NetBIOS form)
//     domaintype=workgroup "domain" or "workgroup" (default workgroup)
//     ip=127.0.0.2         the host's address; loopback (127.x.x.x) only
//     ping=yes             answers ICMP echo (yes/no, default yes)
//     wmi=yes              answers WMI (yes/no, default yes); "no": Connect throws COMException
//     wmiuser=admin        optional: WMI connects only with this user (the part after '\') ...
//     wmipassword=secret   ... and this password; otherwise UnauthorizedAccessException
//   [share]   one section per share. Keys: name, type (number as NetShareEnum's STYPE and
//             Win32_Share.Type: 0 disk, 1 print queue, 3 IPC, 2147483648 admin disk,
//             2147483651 admin IPC), path, remark. Also answered as Win32_Share instances when
//             the file has no [Win32_Share] section of its own.
//   [Win32_Xxx]  one section per WMI instance of that class (any name without '\'), with
//             Property=value lines. A value is a string unless it starts with a type prefix:
//             string: bool: uint8: sint8: uint16: sint16: uint32: sint32: uint64: sint64:
//             real32: real64: and the array forms string[]: uint16[]: ... (items split at '|').
//             Example: TotalPhysicalMemory=uint64:2147483648, IPAddress=string[]:127.0.0.2
//             ("C:\WINDOWS" stays a string: "C" is no type). A Win32_ComputerSystem instance
//             is made from [host] when missing; its Name, Domain and PartOfDomain are filled
//             from [host] when not given.
//   [HKLM\SOFTWARE\...]  one registry key (hives HKLM, HKU, HKCU, HKCR, HKCC or their
//             HKEY_... names). Keys above it exist implicitly. Value lines: Name=type:data with
//             type sz (default when no prefix), expand_sz, multi_sz (items split at '|'),
//             dword / qword (decimal or 0x hex), binary (hex bytes, blanks ignored);
//             "@" names the default value. Example: DisplayName=sz:Adobe Reader 9.
// LOCAL MACHINE: the host whose name equals the environment variable COMPUTERNAME (when unset:
// the machine name, i.e. the host name); when there is none, the host in LOCALHOST.host, whose
// name, when not given, is that machine name in upper case. Queries without a host, to ".",
// "localhost", 127.0.0.1 or the local name go to it. Other targets are found by name, by address
// or by the first label of a DNS name; an unknown host does not answer (COMException).
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("System.DirectoryServices")]

namespace System.Management
{
	public class ManagementException : SystemException
	{
		internal ManagementException(string message) : base(message) { }
	}

	public class ConnectionOptions
	{
		public string Username { get; set; }
		public string Password { get; set; }
		public TimeSpan Timeout { get; set; }
	}

	public class EnumerationOptions
	{
		public TimeSpan Timeout { get; set; }
	}

	public class ObjectGetOptions { }

	public class InvokeMethodOptions { }

	public class ManagementPath
	{
		internal string Server;
		internal string ClassName = "";
		string ns = "";

		public ManagementPath(string path)
		{
			string p = path ?? "";
			if (p.StartsWith(@"\\") || p.StartsWith("//"))
			{
				p = p.Substring(2);
				int i = p.IndexOfAny(new char[] { '\\', '/' });
				Server = i < 0 ? p : p.Substring(0, i);
				p = i < 0 ? "" : p.Substring(i + 1);
			}
			int c = p.IndexOf(':');
			if (c >= 0)
			{
				ClassName = p.Substring(c + 1);
				p = p.Substring(0, c);
			}
			else if (Server == null && p.IndexOfAny(new char[] { '\\', '/' }) < 0)
			{
				ClassName = p;
				p = "";
			}
			ns = p;
		}

		public string NamespacePath
		{
			get { return Server == null ? ns : @"\\" + Server + @"\" + ns; }
			set
			{
				string v = value ?? "";
				if (!v.StartsWith(@"\\") && !v.StartsWith("//"))
				{
					ns = v;
					return;
				}
				ManagementPath p = new ManagementPath(v);
				Server = p.Server;
				ns = p.ns;
			}
		}
	}

	public class ManagementScope
	{
		internal Host host;

		internal ManagementScope() : this(@"root\cimv2", null) { }
		public ManagementScope(string path) : this(path, null) { }

		public ManagementScope(string path, ConnectionOptions options)
		{
			Path = new ManagementPath(path);
			Options = options ?? new ConnectionOptions();
		}

		public ManagementPath Path { get; private set; }
		public ConnectionOptions Options { get; private set; }
		public bool IsConnected { get { return host != null; } }

		public void Connect()
		{
			host = null;
			Host h = Network.Find(Path.Server);
			if (h == null || !h.Wmi)
				throw new COMException("The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)", unchecked((int)0x800706BA));
			string user = Options.Username;
			if (h.IsLocal && !string.IsNullOrEmpty(user))
				throw new ManagementException("User credentials cannot be used for local connections ");
			if (h.WmiUser != null && !h.IsLocal)
			{
				string u = user ?? "";
				u = u.Substring(u.LastIndexOf('\\') + 1);
				if (!string.Equals(u, h.WmiUser, StringComparison.OrdinalIgnoreCase) || (Options.Password ?? "") != (h.WmiPassword ?? ""))
					throw new UnauthorizedAccessException("Access is denied. (Exception from HRESULT: 0x80070005 (E_ACCESSDENIED))");
			}
			host = h;
		}

		internal Host Connected()
		{
			if (host == null)
				Connect();
			return host;
		}
	}

	public class ObjectQuery
	{
		internal string QueryString;

		public ObjectQuery(string query)
		{
			QueryString = query;
		}
	}

	public class PropertyData
	{
		internal PropertyData(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }
		public object Value { get; internal set; }
	}

	public class PropertyDataCollection : IEnumerable
	{
		readonly List<PropertyData> list;

		internal PropertyDataCollection(List<PropertyData> list)
		{
			this.list = list;
		}

		internal PropertyData Find(string name)
		{
			foreach (PropertyData p in list)
				if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
					return p;
			return null;
		}

		public PropertyData this[string propertyName]
		{
			get
			{
				PropertyData p = Find(propertyName);
				if (p == null)
					throw new ManagementException("Not found ");
				return p;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}

	public class ManagementBaseObject
	{
		// open: the object came from "SELECT *", so a property the host file does not give
		// reads as null; otherwise only the selected (or declared) properties exist.
		readonly bool open;

		internal ManagementBaseObject(List<PropertyData> props, bool open)
		{
			Properties = new PropertyDataCollection(props);
			this.open = open;
		}

		public PropertyDataCollection Properties { get; private set; }

		public object this[string propertyName]
		{
			get
			{
				PropertyData p = Properties.Find(propertyName);
				if (p == null && !open)
					throw new ManagementException("Not found ");
				return p == null ? null : p.Value;
			}
			set { Properties[propertyName].Value = value; }
		}
	}

	public class ManagementObject : ManagementBaseObject
	{
		internal ManagementObject(List<PropertyData> props, bool open) : base(props, open) { }
	}

	public class ManagementObjectCollection : IEnumerable
	{
		readonly List<ManagementObject> list;

		internal ManagementObjectCollection(List<ManagementObject> list)
		{
			this.list = list;
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}

	public class ManagementObjectSearcher
	{
		readonly ObjectQuery query;

		public ManagementObjectSearcher(string queryString) : this(new ManagementScope(), new ObjectQuery(queryString)) { }

		public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
		{
			Scope = scope ?? new ManagementScope();
			this.query = query;
			Options = new EnumerationOptions();
		}

		public ManagementScope Scope { get; private set; }
		public EnumerationOptions Options { get; private set; }

		public ManagementObjectCollection Get()
		{
			Wql q = Wql.Parse(query.QueryString);
			Host h = Scope.Connected();
			List<ManagementObject> found = new List<ManagementObject>();
			foreach (HostInstance i in h.Instances)
				if (string.Equals(i.ClassName, q.ClassName, StringComparison.OrdinalIgnoreCase) && q.Matches(i))
					found.Add(new ManagementObject(q.Project(i), q.Select == null));
			return new ManagementObjectCollection(found);
		}
	}

	// Only the registry provider StdRegProv has methods here.
	public class ManagementClass : ManagementObject
	{
		readonly ManagementScope scope;
		readonly string className;

		public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options) : base(new List<PropertyData>(), false)
		{
			this.scope = scope ?? new ManagementScope();
			className = path.ClassName;
		}

		string[][] Signature(string methodName)
		{
			if (!string.Equals(className, "StdRegProv", StringComparison.OrdinalIgnoreCase))
				throw new ManagementException("Invalid class ");
			string[][] sig = StdRegProv.Signature(methodName);
			if (sig == null)
				throw new ManagementException("Method not found ");
			return sig;
		}

		static List<PropertyData> Props(string[] names)
		{
			List<PropertyData> props = new List<PropertyData>();
			foreach (string n in names)
				props.Add(new PropertyData(n, null));
			return props;
		}

		public ManagementBaseObject GetMethodParameters(string methodName)
		{
			return new ManagementBaseObject(Props(Signature(methodName)[0]), false);
		}

		public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
		{
			string[][] sig = Signature(methodName);
			ManagementBaseObject outs = new ManagementBaseObject(Props(sig[1]), false);
			StdRegProv.Invoke(scope.Connected(), methodName, inParameters ?? GetMethodParameters(methodName), outs);
			return outs;
		}

		// In-parameters by position, then the out-parameters are written back after them (as far
		// as the array reaches); returns ReturnValue.
		public object InvokeMethod(string methodName, object[] args)
		{
			string[][] sig = Signature(methodName);
			ManagementBaseObject ins = GetMethodParameters(methodName);
			for (int i = 0; i < sig[0].Length && args != null && i < args.Length; i++)
				ins[sig[0][i]] = args[i];
			ManagementBaseObject outs = InvokeMethod(methodName, ins, null);
			for (int i = 1; i < sig[1].Length; i++)
			{
				int at = sig[0].Length + i - 1;
				if (args != null && at < args.Length)
					args[at] = outs[sig[1][i]];
			}
			return outs["ReturnValue"];
		}
	}
}
