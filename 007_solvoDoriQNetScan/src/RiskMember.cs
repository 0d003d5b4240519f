/*
 * Pairs a software ID with a risk type value as a small value object. Equals and GetHashCode use
 * both numbers. Serialize writes the runtime type's full name and then the two numbers as 8-byte
 * integers, and Deserialize checks the name and reads them back in the same order.
 */
using System;
using System.Text;

namespace solvoDor.iQNetScan
{
    public class RiskMember
    {
        private Int64 m_lSoftwareID;
        private Int64 m_lRiskType;
        public RiskMember()
        {
        }

        public RiskMember(Int64 SoftwareID, Int64 RiskType)
        {
            m_lSoftwareID = SoftwareID;
            m_lRiskType = RiskType;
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
        public Int64 RiskType
        {
            get
            {
                return m_lRiskType;
            }
            set
            {
                m_lRiskType = value;
            }
        }
        
        /// <summary>
        /// Calls ToString on each number explicitly, giving text like SoftwareID=9;RiskType=2;.
        /// </summary>
        public override string ToString()
		{
            System.Text.StringBuilder objSBuilder = new System.Text.StringBuilder();
            objSBuilder.Append("SoftwareID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lSoftwareID.ToString());
            objSBuilder.Append(";");
            objSBuilder.Append("RiskType");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lRiskType.ToString());
            objSBuilder.Append(";");

			return objSBuilder.ToString();	
		}

		/// <summary>
		/// Accepts only an object of exactly this type with both numbers equal; an exception inside
		/// the checks returns false.
		/// </summary>
		public override bool Equals(object obj) 
		{
			try
			{
				if (obj == null)
				{
					return false;
				}

				if (!obj.GetType().Equals(typeof(RiskMember)))
				{
					return false;
				}

				RiskMember objData = (RiskMember)obj;
            
                if(!objData.m_lSoftwareID.Equals(m_lSoftwareID))
                {
                    return false;
                }
            
                if(!objData.m_lRiskType.Equals(m_lRiskType))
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
		/// Multiplying RiskType by 31 separates swapped pairs: SoftwareID 1 with RiskType 2 gives 1
		/// ^ 62 = 63, while 2 with 1 gives 2 ^ 31 = 29.
		/// </summary>
		public override int GetHashCode()
		{
			return m_lSoftwareID.GetHashCode() ^ (m_lRiskType.GetHashCode() * 31);
		}

        public void Serialize(System.IO.Stream stream)
        {
            Serialize(new System.IO.BinaryWriter(stream));
        }
        /// <summary>
        /// Writes 16 bytes of numbers after the length-prefixed type name.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            // Serialize the Type
            writer.Write(this.GetType().FullName);
            writer.Write(m_lSoftwareID);
            writer.Write(m_lRiskType);
            writer.Flush();
        }

        public RiskMember Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }
        /// <summary>
        /// Builds a new object and leaves this instance unchanged; the name check throws
        /// InvalidCastException before any number is read.
        /// </summary>
        public RiskMember Deserialize(System.IO.BinaryReader reader)
        {
            RiskMember objRet = new RiskMember();
            string strClassName = reader.ReadString();
            if (!typeof(RiskMember).FullName.Equals(strClassName))
            {
                throw new InvalidCastException("Cannot cast " + strClassName + " to RiskMember object");
            }
            objRet.m_lSoftwareID = reader.ReadInt64();
            objRet.m_lRiskType = reader.ReadInt64();
            return objRet;
        }
    } 
}
