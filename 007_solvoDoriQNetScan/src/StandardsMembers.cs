/*
 * States whether a software ID is required by a standard ID. The three fields appear in ToString,
 * Equals, GetHashCode and the binary format in the same order. Serialize writes the runtime type's
 * full name, two 8-byte IDs and a one-byte flag. Deserialize checks the name and reads the fields
 * back in that order.
 */
using System;
using System.Text;

namespace solvoDor.iQNetScan
{
    public class StandardsMembers
    {
        private Int64 m_lStandardID;
        private Int64 m_lSoftwareID;
        private bool m_bRequired;
        /// <summary>
        /// Leaves both IDs at zero and Required false until they are set.
        /// </summary>
        public StandardsMembers()
        {
        }

        public StandardsMembers(Int64 StandardID, Int64 SoftwareID, bool Required)
        {
            m_lStandardID = StandardID;
            m_lSoftwareID = SoftwareID;
            m_bRequired = Required;
        }

        public Int64 StandardID
        {
            get
            {
                return m_lStandardID;
            }
            set
            {
                m_lStandardID = value;
            }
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
        public bool Required
        {
            get
            {
                return m_bRequired;
            }
            set
            {
                m_bRequired = value;
            }
        }
        
        /// <summary>
        /// Boolean text is True or False, as in StandardID=1;SoftwareID=2;Required=True;.
        /// </summary>
        public override string ToString()
		{
            System.Text.StringBuilder objSBuilder = new System.Text.StringBuilder();
            objSBuilder.Append("StandardID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lStandardID);
            objSBuilder.Append(";");
            objSBuilder.Append("SoftwareID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lSoftwareID);
            objSBuilder.Append(";");
            objSBuilder.Append("Required");
            objSBuilder.Append("=");
            objSBuilder.Append(m_bRequired);
            objSBuilder.Append(";");

			return objSBuilder.ToString();	
		}

		/// <summary>
		/// Only an exact StandardsMembers matches, and Required must agree as well as both IDs; any
		/// exception during the checks is returned as false.
		/// </summary>
		public override bool Equals(object obj) 
		{
			try
			{
				if (obj == null)
				{
					return false;
				}

				if (!obj.GetType().Equals(typeof(StandardsMembers)))
				{
					return false;
				}

				StandardsMembers objData = (StandardsMembers)obj;
            
                if(!objData.m_lStandardID.Equals(m_lStandardID))
                {
                    return false;
                }
            
                if(!objData.m_lSoftwareID.Equals(m_lSoftwareID))
                {
                    return false;
                }
            
                if(!objData.m_bRequired.Equals(m_bRequired))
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

		public override int GetHashCode()
		{
			unchecked
			{
				// Weights the IDs differently so that swapped values differ, and mixes in the
				// flag's hash, which is 1 for true and 0 for false; StandardID 1, SoftwareID 2 and
				// Required true give 397 ^ 62 ^ 1 = 434. The unchecked block lets the
				// multiplications wrap for large hashes.
				return (m_lStandardID.GetHashCode() * 397) ^ (m_lSoftwareID.GetHashCode() * 31) ^ m_bRequired.GetHashCode();
			}
		}

        public void Serialize(System.IO.Stream stream)
        {
            Serialize(new System.IO.BinaryWriter(stream));
        }
        public void Serialize(System.IO.BinaryWriter writer)
        {
            // Serialize the Type
            writer.Write(this.GetType().FullName);
            writer.Write(m_lStandardID);
            writer.Write(m_lSoftwareID);
            // The flag takes one byte and is read back with ReadBoolean.
            writer.Write(m_bRequired);
            writer.Flush();
        }

        public StandardsMembers Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }
        /// <summary>
        /// Returns a new object without altering this one; the read order of ID, ID, flag must
        /// mirror Serialize, and a wrong type name throws InvalidCastException.
        /// </summary>
        public StandardsMembers Deserialize(System.IO.BinaryReader reader)
        {
            StandardsMembers objRet = new StandardsMembers();
            string strClassName = reader.ReadString();
            if (!typeof(StandardsMembers).FullName.Equals(strClassName))
            {
                throw new InvalidCastException("Cannot cast " + strClassName + " to StandardsMembers object");
            }
            objRet.m_lStandardID = reader.ReadInt64();
            objRet.m_lSoftwareID = reader.ReadInt64();
            objRet.m_bRequired = reader.ReadBoolean();
            return objRet;
        }
    } 
}
