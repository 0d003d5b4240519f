/*
 * Represents a template as an ID and a name. Equality and hashing use both fields. Serialize
 * writes the runtime type's full name, the 8-byte ID and the name as a length-prefixed string,
 * turning null into empty. Deserialize reads these back in that order.
 */
using System;
using System.Text;

namespace solvoDor.iQNetScan
{
    public class Template
    {
        private Int64 m_lID;
        private string m_strName;
        public Template()
        {
        }

        public Template(Int64 ID, string Name)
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
        /// Formats as ID=value;Name=value;, leaving the name part blank when it is null.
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
		/// Requires the exact Template type; exceptions during the comparison are swallowed and
		/// give false.
		/// </summary>
		public override bool Equals(object obj) 
		{
			try
			{
				if (obj == null)
				{
					return false;
				}

				if (!obj.GetType().Equals(typeof(Template)))
				{
					return false;
				}

				Template objData = (Template)obj;
            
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

		public override int GetHashCode()
		{
			// XORs the ID hash with the name hash, with 0 standing in for a null name; ID 7 with a
			// null name therefore hashes to 7.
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
            // BinaryWriter cannot write null, so an empty string is written instead and comes back
            // as empty.
            writer.Write(m_strName == null ? "" : m_strName);
            writer.Flush();
        }

        public Template Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }
        /// <summary>
        /// Builds and returns a new Template; a stored type name other than the Template full name
        /// throws InvalidCastException.
        /// </summary>
        public Template Deserialize(System.IO.BinaryReader reader)
        {
            Template objRet = new Template();
            string strClassName = reader.ReadString();
            if (!typeof(Template).FullName.Equals(strClassName))
            {
                throw new InvalidCastException("Cannot cast " + strClassName + " to Template object");
            }
            objRet.m_lID = reader.ReadInt64();
            objRet.m_strName = reader.ReadString();
            return objRet;
        }
    } 
}
