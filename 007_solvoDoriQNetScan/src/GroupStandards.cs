/*
 * Links a standard ID to a group ID with an integer rank. ToString, Equals and the binary format
 * cover all three fields. Serialize writes the runtime type's full name, the two IDs as 8-byte
 * integers and the rank as a 4-byte integer. Deserialize checks the name and reads the fields back
 * in exactly that order and with those widths.
 */
using System;
using System.Text;

namespace solvoDor.iQNetScan
{
    public class GroupStandards
    {
        private Int64 m_lGroupID;
        private Int64 m_lStandardID;
        /// <summary>
        /// Rank is the only 32-bit field, so it is written with the Int32 overload and must be read
        /// with ReadInt32, four bytes, not ReadInt64.
        /// </summary>
        private Int32 m_iRank;
        public GroupStandards()
        {
        }

        public GroupStandards(Int64 GroupID, Int64 StandardID, Int32 Rank)
        {
            m_lGroupID = GroupID;
            m_lStandardID = StandardID;
            m_iRank = Rank;
        }

        public Int64 GroupID
        {
            get
            {
                return m_lGroupID;
            }
            set
            {
                m_lGroupID = value;
            }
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
        public Int32 Rank
        {
            get
            {
                return m_iRank;
            }
            set
            {
                m_iRank = value;
            }
        }
        
        /// <summary>
        /// Gives text like GroupID=2;StandardID=5;Rank=1; with a semicolon after every pair.
        /// </summary>
        public override string ToString()
		{
            System.Text.StringBuilder objSBuilder = new System.Text.StringBuilder();
            objSBuilder.Append("GroupID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lGroupID);
            objSBuilder.Append(";");
            objSBuilder.Append("StandardID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lStandardID);
            objSBuilder.Append(";");
            objSBuilder.Append("Rank");
            objSBuilder.Append("=");
            objSBuilder.Append(m_iRank);
            objSBuilder.Append(";");

			return objSBuilder.ToString();	
		}

		/// <summary>
		/// Needs the exact GroupStandards type and matching GroupID, StandardID and Rank; any
		/// exception during the checks yields false.
		/// </summary>
		public override bool Equals(object obj) 
		{
			try
			{
				if (obj == null)
				{
					return false;
				}

				if (!obj.GetType().Equals(typeof(GroupStandards)))
				{
					return false;
				}

				GroupStandards objData = (GroupStandards)obj;
            
                if(!objData.m_lGroupID.Equals(m_lGroupID))
                {
                    return false;
                }
            
                if(!objData.m_lStandardID.Equals(m_lStandardID))
                {
                    return false;
                }
            
                if(!objData.m_iRank.Equals(m_iRank))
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
			return base.GetHashCode();
		}

        /// <summary>
        /// Wraps the stream in a BinaryWriter, which writes strings as UTF-8 with a length prefix,
        /// and delegates to the overload below.
        /// </summary>
        public void Serialize(System.IO.Stream stream)
        {
            Serialize(new System.IO.BinaryWriter(stream));
        }
        /// <summary>
        /// Emits the type name, then 8 + 8 + 4 bytes of numbers, and flushes the underlying stream.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            // Serialize the Type
            writer.Write(this.GetType().FullName);
            writer.Write(m_lGroupID);
            writer.Write(m_lStandardID);
            writer.Write(m_iRank);
            writer.Flush();
        }

        public GroupStandards Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }
        /// <summary>
        /// Returns a new object without touching this one; a wrong type name throws
        /// InvalidCastException, and too few bytes throw EndOfStreamException from the reader.
        /// </summary>
        public GroupStandards Deserialize(System.IO.BinaryReader reader)
        {
            GroupStandards objRet = new GroupStandards();
            string strClassName = reader.ReadString();
            if (!typeof(GroupStandards).FullName.Equals(strClassName))
            {
                throw new InvalidCastException("Cannot cast " + strClassName + " to GroupStandards object");
            }
            objRet.m_lGroupID = reader.ReadInt64();
            objRet.m_lStandardID = reader.ReadInt64();
            objRet.m_iRank = reader.ReadInt32();
            return objRet;
        }
    } 
}
