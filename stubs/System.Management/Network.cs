// Stand-in for the Windows machines that WMI reaches (part of the System.Management stand-in):
// reads the host files (format: comment at the top of Management.cs), evaluates WQL and answers
// the StdRegProv registry methods.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace System.Management
{
	internal class HostInstance
	{
		public string ClassName;
		public List<PropertyData> Props = new List<PropertyData>();

		public PropertyData Find(string name)
		{
			foreach (PropertyData p in Props)
				if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
					return p;
			return null;
		}

		public void Default(string name, object value)
		{
			if (Find(name) == null)
				Props.Add(new PropertyData(name, value));
		}
	}

	internal class RegValue
	{
		public string Name;
		public uint Type;	// REG_SZ 1, REG_EXPAND_SZ 2, REG_BINARY 3, REG_DWORD 4, REG_MULTI_SZ 7, REG_QWORD 11
		public object Data;
	}

	internal class Host
	{
		public string FileName, Name, Domain, Ip, WmiUser, WmiPassword;
		public bool IsDomain, Ping = true, Wmi = true, IsLocal;
		public List<HostInstance> Instances = new List<HostInstance>();
		public List<Dictionary<string, string>> Shares = new List<Dictionary<string, string>>();
		// "HKLM\SOFTWARE\X" (hive in short form) -> values, in file order
		public Dictionary<string, List<RegValue>> Keys = new Dictionary<string, List<RegValue>>(StringComparer.OrdinalIgnoreCase);
	}

	internal static class Network
	{
		static readonly string[][] Hives = {
			new string[] { "HKCR", "HKEY_CLASSES_ROOT", "2147483648" },
			new string[] { "HKCU", "HKEY_CURRENT_USER", "2147483649" },
			new string[] { "HKLM", "HKEY_LOCAL_MACHINE", "2147483650" },
			new string[] { "HKU", "HKEY_USERS", "2147483651" },
			new string[] { "HKCC", "HKEY_CURRENT_CONFIG", "2147483653" } };

		public static string Folder
		{
			get
			{
				string f = Environment.GetEnvironmentVariable("IQ_NETWORK");
				if (!string.IsNullOrEmpty(f))
					return f;
				// CodeBase, not Location: a shadow-copied assembly still finds the folder beside
				// the original.
				Assembly a = typeof(Network).Assembly;
				string dir = Path.GetDirectoryName(new Uri(a.CodeBase).LocalPath);
				f = Path.Combine(dir, "network");
				return Directory.Exists(f) ? f : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "network");
			}
		}

		public static string LocalName
		{
			get
			{
				string n = Environment.GetEnvironmentVariable("COMPUTERNAME");
				return (string.IsNullOrEmpty(n) ? Environment.MachineName : n).ToUpperInvariant();
			}
		}

		static bool Eq(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static List<Host> Load()
		{
			List<Host> hosts = new List<Host>();
			string folder = Folder;
			if (!Directory.Exists(folder))
				return hosts;
			string[] files = Directory.GetFiles(folder, "*.host");
			Array.Sort(files, StringComparer.OrdinalIgnoreCase);
			foreach (string f in files)
				hosts.Add(Parse(f));
			Host local = hosts.Find(h => Eq(h.Name ?? h.FileName, LocalName)) ?? hosts.Find(h => Eq(h.FileName, "LOCALHOST"));
			if (local != null)
				local.IsLocal = true;
			foreach (Host h in hosts)
				Complete(h);
			return hosts;
		}

		// The host a WMI path names, or null when no such host is in the network.
		public static Host Find(string target)
		{
			string t = (target ?? "").Trim();
			bool local = t.Length == 0 || t == "." || Eq(t, "localhost") || Eq(t, LocalName);
			List<Host> hosts = Load();
			foreach (Host h in hosts)
				if (local ? h.IsLocal : Eq(h.Name, t) || h.Ip == t)
					return h;
			int dot = t.IndexOf('.');
			System.Net.IPAddress ip;
			if (!local && dot > 0 && !System.Net.IPAddress.TryParse(t, out ip))
				foreach (Host h in hosts)
					if (Eq(h.Name, t.Substring(0, dot)))
						return h;
			return null;
		}

		static Host Parse(string file)
		{
			Host h = new Host();
			h.FileName = Path.GetFileNameWithoutExtension(file);
			string section = "host";
			HostInstance inst = null;
			Dictionary<string, string> share = null;
			List<RegValue> key = null;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line[0] == '#')
					continue;
				if (line[0] == '[' && line[line.Length - 1] == ']')
				{
					section = line.Substring(1, line.Length - 2).Trim();
					inst = null;
					share = null;
					key = null;
					string path = KeyPath(section);
					if (path != null)
					{
						if (!h.Keys.TryGetValue(path, out key))
							h.Keys[path] = key = new List<RegValue>();
					}
					else if (Eq(section, "share"))
						h.Shares.Add(share = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
					else if (!Eq(section, "host"))
						h.Instances.Add(inst = new HostInstance { ClassName = section });
					continue;
				}
				int eq = line.IndexOf('=');
				if (eq <= 0)
					continue;
				string name = line.Substring(0, eq).Trim();
				string value = line.Substring(eq + 1).Trim();
				if (key != null)
					key.Add(RegistryValue(name, value));
				else if (share != null)
					share[name] = value;
				else if (inst != null)
					inst.Props.Add(new PropertyData(name, WmiValue(value)));
				else
					HostKey(h, name.ToLowerInvariant(), value);
			}
			return h;
		}

		static void HostKey(Host h, string name, string value)
		{
			bool yes = Eq(value, "yes") || Eq(value, "true") || value == "1";
			switch (name)
			{
				case "name": h.Name = value; break;
				case "domain": h.Domain = value; break;
				case "domaintype": h.IsDomain = Eq(value, "domain"); break;
				case "ip": h.Ip = value; break;
				case "ping": h.Ping = yes; break;
				case "wmi": h.Wmi = yes; break;
				case "wmiuser": h.WmiUser = value; break;
				case "wmipassword": h.WmiPassword = value; break;
			}
		}

		// Fills what [host] and [share] imply: the name, Win32_ComputerSystem, Win32_Share.
		static void Complete(Host h)
		{
			if (string.IsNullOrEmpty(h.Name))
				h.Name = h.IsLocal && Eq(h.FileName, "LOCALHOST") ? LocalName : h.FileName;
			if (h.Domain == null)
				h.Domain = "WORKGROUP";
			HostInstance cs = h.Instances.Find(i => Eq(i.ClassName, "Win32_ComputerSystem"));
			if (cs == null)
				h.Instances.Add(cs = new HostInstance { ClassName = "Win32_ComputerSystem" });
			cs.Default("Name", h.Name);
			cs.Default("Domain", h.Domain);
			cs.Default("PartOfDomain", h.IsDomain);
			if (h.Instances.Exists(i => Eq(i.ClassName, "Win32_Share")))
				return;
			foreach (Dictionary<string, string> s in h.Shares)
			{
				HostInstance i = new HostInstance { ClassName = "Win32_Share" };
				string v;
				i.Props.Add(new PropertyData("Name", s.TryGetValue("name", out v) ? v : ""));
				i.Props.Add(new PropertyData("Path", s.TryGetValue("path", out v) ? v : ""));
				i.Props.Add(new PropertyData("Type", s.TryGetValue("type", out v) ? uint.Parse(v, CultureInfo.InvariantCulture) : 0u));
				i.Props.Add(new PropertyData("Description", s.TryGetValue("remark", out v) ? v : ""));
				h.Instances.Add(i);
			}
		}

		// "HKEY_LOCAL_MACHINE\Software\\X\" -> "HKLM\Software\X"; null when not a registry path.
		public static string KeyPath(string section)
		{
			string[] parts = section.Split('\\');
			foreach (string[] hive in Hives)
				if (Eq(parts[0], hive[0]) || Eq(parts[0], hive[1]))
				{
					parts[0] = "";
					return Join(hive[0], string.Join("\\", parts));
				}
			return null;
		}

		// The key path for a StdRegProv hDefKey and sSubKeyName; null for an unknown hive.
		public static string KeyPath(uint hive, string subKey)
		{
			foreach (string[] h in Hives)
				if (h[2] == hive.ToString(CultureInfo.InvariantCulture))
					return Join(h[0], subKey ?? "");
			return null;
		}

		static string Join(string hive, string subKey)
		{
			string path = hive;
			foreach (string p in subKey.Split('\\'))
				if (p.Length > 0)
					path += "\\" + p;
			return path;
		}

		static readonly string[] WmiTypes = { "string", "bool", "boolean", "uint8", "sint8", "uint16", "sint16", "uint32", "sint32", "uint64", "sint64", "real32", "real64" };
		static readonly Type[] ClrTypes = { typeof(string), typeof(bool), typeof(bool), typeof(byte), typeof(sbyte), typeof(ushort), typeof(short), typeof(uint), typeof(int), typeof(ulong), typeof(long), typeof(float), typeof(double) };

		static object WmiValue(string v)
		{
			int c = v.IndexOf(':');
			if (c <= 0)
				return v;
			string t = v.Substring(0, c).ToLowerInvariant();
			bool array = t.EndsWith("[]");
			int type = Array.IndexOf(WmiTypes, array ? t.Substring(0, t.Length - 2) : t);
			if (type < 0)
				return v;
			string data = v.Substring(c + 1);
			if (!array)
				return Scalar(ClrTypes[type], data);
			string[] items = data.Length == 0 ? new string[0] : data.Split('|');
			Array a = Array.CreateInstance(ClrTypes[type], items.Length);
			for (int i = 0; i < items.Length; i++)
				a.SetValue(Scalar(ClrTypes[type], items[i]), i);
			return a;
		}

		static object Scalar(Type t, string s)
		{
			if (t == typeof(string))
				return s;
			s = s.Trim();
			if (t == typeof(bool))
				return Eq(s, "true") || Eq(s, "yes") || s == "1";
			return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}

		static RegValue RegistryValue(string name, string v)
		{
			RegValue r = new RegValue { Name = name == "@" ? "" : name, Type = 1, Data = v };
			int c = v.IndexOf(':');
			string t = c > 0 ? v.Substring(0, c).ToLowerInvariant() : "";
			string data = c > 0 ? v.Substring(c + 1) : v;
			switch (t)
			{
				case "sz": r.Data = data; break;
				case "expand_sz": r.Type = 2; r.Data = data; break;
				case "multi_sz": r.Type = 7; r.Data = data.Length == 0 ? new string[0] : data.Split('|'); break;
				case "dword": r.Type = 4; r.Data = (uint)Number(data); break;
				case "qword": r.Type = 11; r.Data = Number(data); break;
				case "binary":
					string hex = data.Replace(" ", "").Replace(",", "");
					byte[] b = new byte[hex.Length / 2];
					for (int i = 0; i < b.Length; i++)
						b[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber);
					r.Type = 3;
					r.Data = b;
					break;
			}
			return r;
		}

		static ulong Number(string s)
		{
			s = s.Trim();
			if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
				return ulong.Parse(s.Substring(2), NumberStyles.HexNumber);
			return ulong.Parse(s, CultureInfo.InvariantCulture);
		}
	}

	// SELECT a, b | * FROM Class [WHERE Prop op value [AND|OR ...]]; op: = <> != < > <= >=;
	// value: 'text', "text", a number, true/false or NULL. AND binds before OR.
	internal class Wql
	{
		public string ClassName;
		public List<string> Select;	// null for *
		readonly List<List<string[]>> where = new List<List<string[]>>();	// OR of ANDs of {prop, op, value}

		static ManagementException Invalid()
		{
			return new ManagementException("Invalid query ");
		}

		static List<string> Tokens(string s)
		{
			List<string> list = new List<string>();
			int i = 0;
			while (i < s.Length)
			{
				char c = s[i];
				int j = i + 1;
				if (char.IsWhiteSpace(c))
				{
					i++;
					continue;
				}
				if (c == '\'' || c == '"')
				{
					j = s.IndexOf(c, i + 1) + 1;
					if (j == 0)
						throw Invalid();
				}
				else if ("=<>!".IndexOf(c) >= 0)
					while (j < s.Length && "=<>".IndexOf(s[j]) >= 0)
						j++;
				else if (c != ',')
					while (j < s.Length && !char.IsWhiteSpace(s[j]) && "'\",=<>!".IndexOf(s[j]) < 0)
						j++;
				list.Add(s.Substring(i, j - i));
				i = j;
			}
			return list;
		}

		/// <summary>
		/// Only the grammar in the comment above the class is read: a WHERE clause using WQL's
		/// LIKE, IS or NOT makes Parse throw Invalid here, although WMI accepts such queries.
		/// </summary>
		public static Wql Parse(string query)
		{
			List<string> t = Tokens(query ?? "");
			Wql q = new Wql();
			int i = 1;
			if (t.Count < 4 || !Is(t[0], "SELECT"))
				throw Invalid();
			if (t[1] == "*")
				i = 2;
			else
			{
				q.Select = new List<string>();
				for (; i < t.Count && !Is(t[i], "FROM"); i++)
					if (t[i] != "," && !q.Select.Exists(s => Is(s, t[i])))
						q.Select.Add(t[i]);
			}
			if (i + 1 >= t.Count || !Is(t[i], "FROM"))
				throw Invalid();
			q.ClassName = t[i + 1];
			i += 2;
			if (i == t.Count)
				return q;
			if (!Is(t[i], "WHERE"))
				throw Invalid();
			List<string[]> and = new List<string[]>();
			q.where.Add(and);
			for (i++; ; i += 4)
			{
				if (i + 2 >= t.Count || "=<>!".IndexOf(t[i + 1][0]) < 0)
					throw Invalid();
				and.Add(new string[] { t[i], t[i + 1], t[i + 2] });
				if (i + 3 == t.Count)
					return q;
				if (Is(t[i + 3], "OR"))
					q.where.Add(and = new List<string[]>());
				else if (!Is(t[i + 3], "AND"))
					throw Invalid();
			}
		}

		static bool Is(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public bool Matches(HostInstance inst)
		{
			if (where.Count == 0)
				return true;
			foreach (List<string[]> and in where)
			{
				bool all = true;
				foreach (string[] c in and)
					all &= Test(inst.Find(c[0]), c[1], c[2]);
				if (all)
					return true;
			}
			return false;
		}

		static bool Test(PropertyData p, string op, string literal)
		{
			object v = p == null ? null : p.Value;
			bool quoted = literal[0] == '\'' || literal[0] == '"';
			if (!quoted && Is(literal, "NULL"))
				return op == "=" ? v == null : v != null;
			if (v == null)
				return false;
			string a = Convert.ToString(v, CultureInfo.InvariantCulture);
			string b = quoted ? literal.Substring(1, literal.Length - 2) : literal;
			double x, y;
			int cmp = double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out x) && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out y)
				? x.CompareTo(y) : string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
			switch (op)
			{
				case "=": return cmp == 0;
				case "<>":
				case "!=": return cmp != 0;
				case "<": return cmp < 0;
				case ">": return cmp > 0;
				case "<=": return cmp <= 0;
				case ">=": return cmp >= 0;
			}
			throw Invalid();
		}

		// The selected properties, in query order, named as the query names them; a property the
		// host file does not give is null, as WMI gives an unset one.
		public List<PropertyData> Project(HostInstance inst)
		{
			List<PropertyData> props = new List<PropertyData>();
			if (Select == null)
				foreach (PropertyData p in inst.Props)
					props.Add(new PropertyData(p.Name, p.Value));
			else
				foreach (string name in Select)
				{
					PropertyData p = inst.Find(name);
					props.Add(new PropertyData(name, p == null ? null : p.Value));
				}
			return props;
		}
	}

	// The StdRegProv methods the project calls. ReturnValue: 0 done, 1 no such value, 2 no such
	// key, 0x80041005 (type mismatch) when the value has another type.
	internal static class StdRegProv
	{
		const uint TypeMismatch = 0x80041005;

		// {in-parameters}, {out-parameters}
		public static string[][] Signature(string method)
		{
			switch (method)
			{
				case "EnumKey": return new string[][] { new string[] { "hDefKey", "sSubKeyName" }, new string[] { "ReturnValue", "sNames" } };
				case "EnumValues": return new string[][] { new string[] { "hDefKey", "sSubKeyName" }, new string[] { "ReturnValue", "sNames", "Types" } };
				case "GetStringValue": return new string[][] { new string[] { "hDefKey", "sSubKeyName", "sValueName" }, new string[] { "ReturnValue", "sValue" } };
				case "GetDWORDValue": return new string[][] { new string[] { "hDefKey", "sSubKeyName", "sValueName" }, new string[] { "ReturnValue", "uValue" } };
			}
			return null;
		}

		public static void Invoke(Host h, string method, ManagementBaseObject ins, ManagementBaseObject outs)
		{
			object hive = ins["hDefKey"];
			string path = Network.KeyPath(hive == null ? 0x80000002u : (uint)(Convert.ToInt64(hive) & 0xFFFFFFFF), (string)ins["sSubKeyName"]);
			outs["ReturnValue"] = 2u;
			if (path == null || !Exists(h, path))
				return;
			List<RegValue> values;
			h.Keys.TryGetValue(path, out values);
			values = values ?? new List<RegValue>();
			if (method == "EnumKey")
			{
				List<string> names = new List<string>();
				foreach (string k in h.Keys.Keys)
					if (k.StartsWith(path + "\\", StringComparison.OrdinalIgnoreCase))
					{
						string sub = k.Substring(path.Length + 1).Split('\\')[0];
						if (!names.Exists(n => string.Equals(n, sub, StringComparison.OrdinalIgnoreCase)))
							names.Add(sub);
					}
				outs["sNames"] = names.Count == 0 ? null : names.ToArray();
			}
			else if (method == "EnumValues")
			{
				string[] names = new string[values.Count];
				int[] types = new int[values.Count];
				for (int i = 0; i < names.Length; i++)
				{
					names[i] = values[i].Name;
					types[i] = (int)values[i].Type;
				}
				outs["sNames"] = names.Length == 0 ? null : names;
				outs["Types"] = names.Length == 0 ? null : types;
			}
			else
			{
				string name = (string)ins["sValueName"] ?? "";
				RegValue v = values.Find(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
				if (v == null)
				{
					outs["ReturnValue"] = 1u;
					return;
				}
				bool str = method == "GetStringValue";
				if (str ? v.Type != 1 && v.Type != 2 : v.Type != 4)
				{
					outs["ReturnValue"] = TypeMismatch;
					return;
				}
				outs[str ? "sValue" : "uValue"] = v.Data;
			}
			outs["ReturnValue"] = 0u;
		}

		static bool Exists(Host h, string path)
		{
			if (path.IndexOf('\\') < 0 || h.Keys.ContainsKey(path))
				return true;
			foreach (string k in h.Keys.Keys)
				if (k.StartsWith(path + "\\", StringComparison.OrdinalIgnoreCase))
					return true;
			return false;
		}
	}
}
