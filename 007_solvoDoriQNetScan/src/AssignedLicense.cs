/*
 * Holds a pairing of a software ID with a machine ID as a small value object with text, equality,
 * hashing and a binary round trip. Serialize writes the runtime type's full name and then both IDs
 * as 8-byte integers. Deserialize checks that name and reads the IDs back in the same order, so
 * the two methods must change together. Equals and GetHashCode both use the two IDs, so equal
 * objects hash alike.
 */
using System;
using System.Text;

namespace solvoDor.iQNetScan
{
    public class AssignedLicense
    {
        private Int64 m_lSoftwareID;
        private Int64 m_lMachineID;
        /// <summary>
        /// Leaves both IDs at zero; Deserialize uses it before filling the fields.
        /// </summary>
        public AssignedLicense()
        {
        }

        public AssignedLicense(Int64 SoftwareID, Int64 MachineID)
        {
            m_lSoftwareID = SoftwareID;
            m_lMachineID = MachineID;
        }

        public Int64 SoftwareID
        {
            get
            {
                return m_lSoftwareID;
            }
            set
            {
                m_lSoftwareID = value;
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
        
        /// <summary>
        /// Produces text such as SoftwareID=3;MachineID=8; with a semicolon after each pair.
        /// </summary>
        public override string ToString()
		{
            System.Text.StringBuilder objSBuilder = new System.Text.StringBuilder();
            objSBuilder.Append("SoftwareID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lSoftwareID);
            objSBuilder.Append(";");
            objSBuilder.Append("MachineID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lMachineID);
            objSBuilder.Append(";");

			return objSBuilder.ToString();	
		}

		/// <summary>
		/// Matches only an object of exactly this type, so a subclass instance never compares
		/// equal; any exception inside the checks is reported as not equal.
		/// </summary>
		public override bool Equals(object obj) 
		{
			try
			{
				if (obj == null)
				{
					return false;
				}

				if (!obj.GetType().Equals(typeof(AssignedLicense)))
				{
					return false;
				}

				AssignedLicense objData = (AssignedLicense)obj;
            
                if(!objData.m_lSoftwareID.Equals(m_lSoftwareID))
                {
                    return false;
                }
            
                if(!objData.m_lMachineID.Equals(m_lMachineID))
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
		/// Scaling MachineID by 397 keeps swapped pairs apart: SoftwareID 1 with MachineID 2 gives
		/// 1 ^ 794 = 795, while 2 with 1 gives 2 ^ 397 = 399.
		/// </summary>
		public override int GetHashCode()
		{
			return m_lSoftwareID.GetHashCode() ^ (m_lMachineID.GetHashCode() * 397);
		}

        public void Serialize(System.IO.Stream stream)
        {
            Serialize(new System.IO.BinaryWriter(stream));
        }
        public void Serialize(System.IO.BinaryWriter writer)
        {
            // Serialize the Type
            writer.Write(this.GetType().FullName);
            writer.Write(m_lSoftwareID);
            writer.Write(m_lMachineID);
            writer.Flush();
        }

        public AssignedLicense Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }
        /// <summary>
        /// Ignores the instance it is called on and returns a new object; a mismatched type name
        /// throws InvalidCastException before any ID is read.
        /// </summary>
        public AssignedLicense Deserialize(System.IO.BinaryReader reader)
        {
            AssignedLicense objRet = new AssignedLicense();
            string strClassName = reader.ReadString();
            if (!typeof(AssignedLicense).FullName.Equals(strClassName))
            {
                throw new InvalidCastException("Cannot cast " + strClassName + " to AssignedLicense object");
            }
            objRet.m_lSoftwareID = reader.ReadInt64();
            objRet.m_lMachineID = reader.ReadInt64();
            return objRet;
        }


    }

}
