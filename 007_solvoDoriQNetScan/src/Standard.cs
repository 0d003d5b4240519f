/*
 * Holds a standard as an ID with a name, with text, equality, hashing and a binary round trip. The
 * binary form is the runtime type's full name, the ID as 8 bytes and the name as a length-prefixed
 * string, with null replaced by empty. Deserialize must read these in that order.
 */
using System;
using System.Text;

namespace solvoDor.iQNetScan
{
    public class Standard
    {
        private Int64 m_lID;
        private string m_strName;
        public Standard()
        {
        }

        public Standard(Int64 ID, string Name)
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
        /// Produces ID=value;Name=value; with nothing after Name= when the name is null.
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
		/// Matches only an object whose runtime type is exactly Standard; an exception thrown
		/// inside the checks becomes false.
		/// </summary>
		public override bool Equals(object obj) 
		{
			try
			{
				if (obj == null)
				{
					return false;
				}

				if (!obj.GetType().Equals(typeof(Standard)))
				{
					return false;
				}

				Standard objData = (Standard)obj;
            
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
			// Combines the ID and name hashes by XOR, counting a null name as 0; ID 12 with a null
			// name gives 12.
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
            // A null name is written as empty because BinaryWriter cannot write null strings, so
            // it comes back as empty after a round trip.
            writer.Write(m_strName == null ? "" : m_strName);
            writer.Flush();
        }

        public Standard Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }
        /// <summary>
        /// Neither uses nor changes this instance; a type name other than the Standard full name
        /// throws InvalidCastException.
        /// </summary>
        public Standard Deserialize(System.IO.BinaryReader reader)
        {
            Standard objRet = new Standard();
            string strClassName = reader.ReadString();
            if (!typeof(Standard).FullName.Equals(strClassName))
            {
                throw new InvalidCastException("Cannot cast " + strClassName + " to Standard object");
            }
            objRet.m_lID = reader.ReadInt64();
            objRet.m_strName = reader.ReadString();
            return objRet;
        }
    } 

}
