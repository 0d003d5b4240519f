/*
 * Links a template ID to a property ID. Both fields drive ToString, Equals and GetHashCode.
 * Serialize writes the runtime type's full name followed by the two IDs as 8-byte integers, and
 * Deserialize checks that name and reads the IDs back in the same order.
 */
using System;
using System.Text;

namespace solvoDor.iQNetScan
{
    public class TemplateMember
    {
        private Int64 m_lTemplateID;
        private Int64 m_lWMIPropertyID;
        public TemplateMember()
        {
        }

        public TemplateMember(Int64 TemplateID, Int64 WMIPropertyID)
        {
            m_lTemplateID = TemplateID;
            m_lWMIPropertyID = WMIPropertyID;
        }

        public Int64 TemplateID
        {
            get
            {
                return m_lTemplateID;
            }
            set
            {
                m_lTemplateID = value;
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
        
        /// <summary>
        /// Gives text such as TemplateID=1;WMIPropertyID=2;.
        /// </summary>
        public override string ToString()
		{
            System.Text.StringBuilder objSBuilder = new System.Text.StringBuilder();
            objSBuilder.Append("TemplateID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lTemplateID);
            objSBuilder.Append(";");
            objSBuilder.Append("WMIPropertyID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lWMIPropertyID);
            objSBuilder.Append(";");

			return objSBuilder.ToString();	
		}

		/// <summary>
		/// Accepts only an object of exactly this type with both IDs equal; any exception inside
		/// the checks results in false.
		/// </summary>
		public override bool Equals(object obj) 
		{
			try
			{
				if (obj == null)
				{
					return false;
				}

				if (!obj.GetType().Equals(typeof(TemplateMember)))
				{
					return false;
				}

				TemplateMember objData = (TemplateMember)obj;
            
                if(!objData.m_lTemplateID.Equals(m_lTemplateID))
                {
                    return false;
                }
            
                if(!objData.m_lWMIPropertyID.Equals(m_lWMIPropertyID))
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
			// Multiplication binds before XOR, so this is (TemplateID hash * 397) ^ WMIPropertyID
			// hash; TemplateID 1 and WMIPropertyID 2 give 397 ^ 2 = 399, while the swapped pair
			// gives 794 ^ 1 = 795. unchecked lets the product wrap.
			return unchecked(m_lTemplateID.GetHashCode() * 397 ^ m_lWMIPropertyID.GetHashCode());
		}

        public void Serialize(System.IO.Stream stream)
        {
            Serialize(new System.IO.BinaryWriter(stream));
        }
        /// <summary>
        /// Writes the type name, then 16 bytes of IDs, then flushes the underlying stream.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            // Serialize the Type
            writer.Write(this.GetType().FullName);
            writer.Write(m_lTemplateID);
            writer.Write(m_lWMIPropertyID);
            writer.Flush();
        }

        public TemplateMember Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }
        /// <summary>
        /// Returns a new object and leaves this one untouched; a mismatched type name throws
        /// InvalidCastException, and a short stream throws EndOfStreamException from the reader.
        /// </summary>
        public TemplateMember Deserialize(System.IO.BinaryReader reader)
        {
            TemplateMember objRet = new TemplateMember();
            string strClassName = reader.ReadString();
            if (!typeof(TemplateMember).FullName.Equals(strClassName))
            {
                throw new InvalidCastException("Cannot cast " + strClassName + " to TemplateMember object");
            }
            objRet.m_lTemplateID = reader.ReadInt64();
            objRet.m_lWMIPropertyID = reader.ReadInt64();
            return objRet;
        }
    } 

}
