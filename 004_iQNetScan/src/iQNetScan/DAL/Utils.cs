using System;
using System.Text;

namespace iQNetScan.DAL
{
	/// <summary>
	/// Conversion and formatting helpers for database values.
	/// </summary>
	public class Utils
	{
		/// <summary>
		/// Converts a database type to a string .
		/// </summary>
		public static string GetString(object obj)
		{
			try {
				if (obj == null || obj is System.DBNull) return "";
				else return obj.ToString();
			} catch {}
			return "";
		}

		/// <summary>
		/// Converts a database type to a long .
		/// </summary>
		public static long GetLong(object obj)
		{
			try
			{
				// Parse failures and overflow are swallowed, so 0 also stands for missing or
				// unreadable.
				if (obj == null || obj is System.DBNull) return 0;
				else return Int64.Parse(obj.ToString());
			}
			catch {}
			return 0;
		}

		/// <summary>
		/// Converts a database type to a Double.
		/// </summary>
		public static Double GetDouble(object obj)
		{
			try
			{
				if (obj == null || obj is System.DBNull) return (Double)0;
				else return Double.Parse(obj.ToString());
			}
			catch {}
			return (Double)0;
		}

		/// <summary>
		/// Converts a database type to a decimal.
		/// </summary>
		public static decimal GetDecimal(object obj)
		{
			try
			{
				if (obj == null || obj is System.DBNull) return 0m;
				else return decimal.Parse(obj.ToString());
			}
			catch {}
			return 0m;
		}

		/// <summary>
		/// Converts a database type to a int .
		/// </summary>
		public static int GetInt(object obj)
		{
			try
			{
				if (obj == null || obj is System.DBNull) return 0;
				else return Int32.Parse(obj.ToString());
			}
			catch {}
			return 0;
		}

		/// <summary>
		/// Converts a database type to a bool .
		/// </summary>
		public static bool GetBool(object obj)
		{
			try
			{
				if (obj == null || obj is System.DBNull) return false;
				// ToLower uses the current culture.
				string B = obj.ToString().ToLower().Trim();
				switch(B)
				{
					// An empty or whitespace-only value counts as false. Any other unlisted text,
					// such as "maybe", counts as true.
					case "false":case "no":case "n":case "off":case "0":case "":
						return false;
					default:
						return true;
				}
			}
			catch {}
			return false;
		}

		/// <summary>
		/// Converts a database type to a DateTime. DateTime.MinValue returned if exception occurs.
		/// </summary>
		public static DateTime GetDateTime(object obj)
		{
			try
			{
				// DateTime.MinValue marks a missing or unparsable date, and callers must test for
				// it.
				if (obj == null || obj is System.DBNull) return DateTime.MinValue;
				else if (obj is DateTime) return (DateTime) obj;
				else return DateTime.Parse( obj.ToString() );
			}
			catch {}

			return DateTime.MinValue;
		}

		/// <summary>
		/// Takes a CamelCase name and returns a space delimited string of works (e.g "Camel Case Name").
		/// </summary>
		public static string SpaceName(string Name)
		{
			// Underscores are dropped, not turned into spaces, so "my_name" becomes "myname". A
			// null Name throws here, as nothing in this method catches it.
			Name = Name.Replace("_","");
			char[] chars = Name.ToCharArray();
			char[] upper = Name.ToUpper().ToCharArray();

			int count = chars.Length;
			StringBuilder result = new StringBuilder();
			for (int i = 0; i<count; i++)
			{
				// if the character is upper-case and next character is not upper-case, add a space                
				if (i>0	&& i<(count-1) && chars[(i)] == upper[i])
				{
					// A capital gets a space when the previous or next character is not
					// upper-case, so "HTTPServer" becomes "HTTP Server": the acronym stays whole
					// and the space falls before the last capital. Digits equal their upper-case
					// form, so they count as capitals here.
					if (chars[(i-1)] != upper[i-1] || chars[i+1] != upper[i+1])
						result.Append(' ');
				}
				result.Append(chars[i]);
			}
			return result.ToString();
		}
		/// <summary>
		/// This method converts a decimal number of bytes (stored within a 64-bit
		/// int) into a friendly displayable format.
		/// eg 4747 bytes = "4.64 KB"
		/// </summary>
		/// <param name="size">Size in bytes</param>
		/// <param name="decimalPlaces">How many decimal places should be shown?</param>
		/// <returns>Formatted human readable size</returns>
		public static string ConvertFromBytes(long size, int decimalPlaces)
		{
			return ConvertFromBytes(size, decimalPlaces, true);
		}

		public static string ConvertFromBytes(long size, int decimalPlaces, bool AppendString)
		{
			string RetVal = "";

			try
			{
				decimal dSize = decimal.Parse("" + size );
				// Thresholds are powers of 1024. The GB and TB checks use >=, but the MB and KB
				// checks use >, so exactly 1048576 shows as "1024 KB" and exactly 1024 shows as
				// "1024 Bytes".
				if (dSize >= 1099511627776) { 
					if(AppendString)
						RetVal = Convert.ToString(decimal.Round(dSize /= 1099511627776, decimalPlaces)) + " TB";
					else
						RetVal = Convert.ToString(decimal.Round(dSize /= 1099511627776, decimalPlaces));
				}
				else if (dSize >= 1073741824) {
					if(AppendString)
						RetVal = Convert.ToString(decimal.Round(dSize /= 1073741824, decimalPlaces)) + " GB";
					else
						RetVal = Convert.ToString(decimal.Round(dSize /= 1073741824, decimalPlaces));
				}
				else if (dSize > 1048576) {
					if(AppendString)
						RetVal = Convert.ToString(decimal.Round(dSize /= 1048576, decimalPlaces)) + " MB";
					else
						RetVal = Convert.ToString(decimal.Round(dSize /= 1048576, decimalPlaces));
				}
				else if (dSize > 1024) {
					// Example: 4747 / 1024 = 4.6357..., which rounds to "4.64 KB" with two decimal
					// places.
					if(AppendString)
						RetVal = Convert.ToString(decimal.Round(dSize /= 1024, decimalPlaces)) + " KB";
					else
						RetVal = Convert.ToString(decimal.Round(dSize /= 1024, decimalPlaces));
				}
				else {
					if(AppendString)
						RetVal = dSize.ToString() + " Bytes";
					else
						RetVal = dSize.ToString();
				}
			}
			catch
			{
				// decimal.Round throws for decimalPlaces outside 0..28, so this fallback shows raw
				// bytes, with no space before "Bytes".
				RetVal = size.ToString() + "Bytes";
			}

			return RetVal;
		}
	}
}
