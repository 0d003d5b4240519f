/*
 * Holds one scan observation: identifiers for the row, scan, machine and property, an instance
 * name, the value found, a queue time and an IsError flag. ToString, Equals and the binary format
 * cover the seven private fields, while GetHashCode uses only the four numeric IDs. Serialize
 * writes the runtime type's full name, the four IDs, the two strings with null as empty, and the
 * queue time as text. Deserialize reads them in the same order and parses the time back. IsError
 * is set only by constructors and has no part in text, equality, hashing or serialization.
 */
using System;
using System.Text;

namespace solvoDor.iQNetScan
{
    public class Result
    {
        private Int64 m_lID;
        private Int64 m_lScanID;
        private Int64 m_lMachineID;
        private Int64 m_lWMIPropertyID;
        private string m_strInstance;
        private string m_strResultValue;
        private DateTime m_dtQueued;
        /// <summary>
        /// A public field, not a property; the initializer makes it false for the parameterless
        /// constructor, so a deserialized Result always has it false.
        /// </summary>
        public bool IsError = false;

        public Result()
        {
        }

        /// <summary>
        /// Neither constructor sets QueueTime, which stays at the default DateTime value until it
        /// is assigned.
        /// </summary>
        public Result(Int64 ID, Int64 ScanID, Int64 MachineID, Int64 WMIPropertyID, string Instance, string ResultValue, bool IsError)
        {
            m_lID = ID;
            m_lScanID = ScanID;
            m_lMachineID = MachineID;
            m_lWMIPropertyID = WMIPropertyID;
            m_strInstance = Instance;
            m_strResultValue = ResultValue;
            this.IsError = IsError;
        }

        /// <summary>
        /// Same as the constructor above, with IsError fixed to false.
        /// </summary>
        public Result(Int64 ID, Int64 ScanID, Int64 MachineID, Int64 WMIPropertyID, string Instance, string ResultValue)
        {
            m_lID = ID;
            m_lScanID = ScanID;
            m_lMachineID = MachineID;
            m_lWMIPropertyID = WMIPropertyID;
            m_strInstance = Instance;
            m_strResultValue = ResultValue;
            this.IsError = false;
        }

        public Int64 ID
        {
            get
            {
                return m_lID;
            }
            set
            {
                m_lID = value;
            }
        }
        public Int64 ScanID
        {
            get
            {
                return m_lScanID;
            }
            set
            {
                m_lScanID = value;
            }
        }
        public Int64 MachineID
        {
            get
            {
                return m_lMachineID;
            }
            set
            {
                m_lMachineID = value;
            }
        }
        public Int64 WMIPropertyID
        {
            get
            {
                return m_lWMIPropertyID;
            }
            set
            {
                m_lWMIPropertyID = value;
            }
        }
        public string Instance
        {
            get
            {
                return m_strInstance;
            }
            set
            {
                m_strInstance = value;
            }
        }
        public string ResultValue
        {
            get
            {
                return m_strResultValue;
            }
            set
            {
                m_strResultValue = value;
            }
        }
        public DateTime QueueTime
        {
            get
            {
                return m_dtQueued;
            }
            set
            {
                m_dtQueued = value;
            }
        }
        
        /// <summary>
        /// Labels the value Result rather than ResultValue and the time Queued; the time uses the
        /// current culture's default DateTime text, unlike the round-trip form that Serialize
        /// writes.
        /// </summary>
        public override string ToString()
		{
            System.Text.StringBuilder objSBuilder = new System.Text.StringBuilder();
            objSBuilder.Append("ID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lID);
            objSBuilder.Append(";");
            objSBuilder.Append("ScanID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lScanID);
            objSBuilder.Append(";");
            objSBuilder.Append("MachineID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lMachineID);
            objSBuilder.Append(";");
            objSBuilder.Append("WMIPropertyID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lWMIPropertyID);
            objSBuilder.Append(";");
            objSBuilder.Append("Instance");
            objSBuilder.Append("=");
            objSBuilder.Append(m_strInstance);
            objSBuilder.Append(";");
            objSBuilder.Append("Result");
            objSBuilder.Append("=");
            objSBuilder.Append(m_strResultValue);
            objSBuilder.Append(";");
            objSBuilder.Append("Queued");
            objSBuilder.Append("=");
            objSBuilder.Append(m_dtQueued);
            objSBuilder.Append(";");

			return objSBuilder.ToString();	
		}

		/// <summary>
		/// Uses the static string.Equals for Instance and ResultValue, so two null strings count as
		/// equal; DateTime.Equals compares ticks and ignores Kind.
		/// </summary>
		public override bool Equals(object obj) 
		{
			try
			{
				if (obj == null)
				{
					return false;
				}

				if (!obj.GetType().Equals(typeof(Result)))
				{
					return false;
				}

				Result objData = (Result)obj;
            
                if(!objData.m_lID.Equals(m_lID))
                {
                    return false;
                }
            
                if(!objData.m_lScanID.Equals(m_lScanID))
                {
                    return false;
                }
            
                if(!objData.m_lMachineID.Equals(m_lMachineID))
                {
                    return false;
                }
            
                if(!objData.m_lWMIPropertyID.Equals(m_lWMIPropertyID))
                {
                    return false;
                }
            
                    if(!string.Equals(objData.m_strInstance, m_strInstance))
                {
                    return false;
                }
            
                    if(!string.Equals(objData.m_strResultValue, m_strResultValue))
                {
                    return false;
                }
            
                    if(!objData.m_dtQueued.Equals(m_dtQueued))
                {
                    return false;
                }
            
				return true;
			}
			catch
			{
			}
			return false;
    
		}

		/// <summary>
		/// XOR of the four ID hashes; Instance, ResultValue and the time are left out, which holds
		/// because Equals still checks them. Equal IDs cancel each other: ID 1, ScanID 7, MachineID
		/// 7 and WMIPropertyID 2 give 1 ^ 7 ^ 7 ^ 2 = 3.
		/// </summary>
		public override int GetHashCode()
		{
			return m_lID.GetHashCode() ^ m_lScanID.GetHashCode() ^ m_lMachineID.GetHashCode() ^ m_lWMIPropertyID.GetHashCode();
		}

        public void Serialize(System.IO.Stream stream)
        {
            Serialize(new System.IO.BinaryWriter(stream));
        }
        /// <summary>
        /// The queue time is written as round-trip text of the invariant culture, so it keeps its
        /// fractions of a second and reads back the same under any culture.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            // Serialize the Type
            writer.Write(this.GetType().FullName);
            writer.Write(m_lID);
            writer.Write(m_lScanID);
            writer.Write(m_lMachineID);
            writer.Write(m_lWMIPropertyID);
            // BinaryWriter rejects null strings, so null is replaced by empty before it is
            // written.
            writer.Write(m_strInstance == null ? "" : m_strInstance);
            writer.Write(m_strResultValue == null ? "" : m_strResultValue);
            // A default QueueTime, for example, goes out as 0001-01-01T00:00:00.0000000.
            writer.Write(m_dtQueued.ToString("o", System.Globalization.CultureInfo.InvariantCulture));
            writer.Flush();
        }

        public Result Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }
        /// <summary>
        /// Returns a new Result and leaves this one untouched; the reads mirror Serialize field for
        /// field, and a name other than the Result full name throws InvalidCastException.
        /// </summary>
        public Result Deserialize(System.IO.BinaryReader reader)
        {
            Result objRet = new Result();
            string strClassName = reader.ReadString();
            if (!typeof(Result).FullName.Equals(strClassName))
            {
                throw new InvalidCastException("Cannot cast " + strClassName + " to Result object");
            }
            objRet.m_lID = reader.ReadInt64();
            objRet.m_lScanID = reader.ReadInt64();
            objRet.m_lMachineID = reader.ReadInt64();
            objRet.m_lWMIPropertyID = reader.ReadInt64();
            // Strings written as empty in place of null come back as empty strings.
            objRet.m_strInstance = reader.ReadString();
            objRet.m_strResultValue = reader.ReadString();
           
            // RoundtripKind restores the Kind encoded in the text: a trailing Z gives Utc, an
            // offset gives Local, and no suffix gives Unspecified; text that is not a date throws
            // FormatException.
            objRet.m_dtQueued = DateTime.Parse(reader.ReadString(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind);
            return objRet;
        }
    } 
}
