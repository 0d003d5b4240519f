/*
 * Holds a software category as an ID and a name. Equals and GetHashCode both use the two fields.
 * Serialize writes the runtime type's full name, the ID as an 8-byte integer and the name as a
 * length-prefixed string, writing null as empty. Deserialize checks the name and reads the fields
 * back in that order.
 */
using System;
using System.Text;

namespace solvoDor.iQNetScan
{
    public class SoftwareCategory
    {
        private Int64 m_lID;
        private string m_strName;
        public SoftwareCategory()
        {
        }

        public SoftwareCategory(Int64 ID, string Name)
        {
            m_lID = ID;
            m_strName = Name;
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
        public string Name
        {
            get
            {
                return m_strName;
            }
            set
            {
                m_strName = value;
            }
        }
        
        /// <summary>
        /// Gives text like ID=3;Name=Tools; with an empty value when Name is null.
        /// </summary>
        public override string ToString()
		{
            System.Text.StringBuilder objSBuilder = new System.Text.StringBuilder();
            objSBuilder.Append("ID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lID);
            objSBuilder.Append(";");
            objSBuilder.Append("Name");
            objSBuilder.Append("=");
            objSBuilder.Append(m_strName);
            objSBuilder.Append(";");

			return objSBuilder.ToString();	
		}

		/// <summary>
		/// Requires the exact SoftwareCategory type; any exception while comparing is caught and
		/// reported as false.
		/// </summary>
		public override bool Equals(object obj) 
		{
			try
			{
				if (obj == null)
				{
					return false;
				}

				if (!obj.GetType().Equals(typeof(SoftwareCategory)))
				{
					return false;
				}

				SoftwareCategory objData = (SoftwareCategory)obj;
            
                    if(!objData.m_lID.Equals(m_lID))
                {
                    return false;
                }
            
                    if(!objData.m_strName.Equals(m_strName))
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
		/// XOR of the ID hash and the name hash, using 0 for a null name, so ID 5 with no name
		/// hashes to 5.
		/// </summary>
		public override int GetHashCode()
		{
			return m_lID.GetHashCode() ^ (m_strName == null ? 0 : m_strName.GetHashCode());
		}

        public void Serialize(System.IO.Stream stream)
        {
            Serialize(new System.IO.BinaryWriter(stream));
        }
        public void Serialize(System.IO.BinaryWriter writer)
        {
            // Serialize the Type
            writer.Write(this.GetType().FullName);
            writer.Write(m_lID);
            // BinaryWriter cannot write a null string, hence the empty substitute.
            writer.Write(m_strName == null ? "" : m_strName);
            writer.Flush();
        }

        public SoftwareCategory Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }
        /// <summary>
        /// Returns a new object; a name written as empty in place of null reads back as an empty
        /// string, and a mismatched type name throws InvalidCastException.
        /// </summary>
        public SoftwareCategory Deserialize(System.IO.BinaryReader reader)
        {
            SoftwareCategory objRet = new SoftwareCategory();
            string strClassName = reader.ReadString();
            if (!typeof(SoftwareCategory).FullName.Equals(strClassName))
            {
                throw new InvalidCastException("Cannot cast " + strClassName + " to SoftwareCategory object");
            }
            objRet.m_lID = reader.ReadInt64();
            objRet.m_strName = reader.ReadString();
            return objRet;
        }
    } 

}
