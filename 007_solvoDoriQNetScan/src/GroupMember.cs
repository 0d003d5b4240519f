/*
 * Records that a target, identified by a string and a type ID, belongs to a group ID. The three
 * fields go through ToString, Equals, GetHashCode and the binary format in the same order: group
 * ID, target, target type. Serialize prefixes the runtime type's full name and writes a null
 * target as an empty string. Deserialize checks that name and reads the fields back in the same
 * order.
 */
using System;
using System.Text;

namespace solvoDor.iQNetScan
{
    public class GroupMember
    {
        private Int64 m_lGroupID;
        private string m_strTarget;
        private Int64 m_lTargetTypeID;
        public GroupMember()
        {
        }

        public GroupMember(Int64 GroupID, string Target, Int64 TargetTypeID)
        {
            m_lGroupID = GroupID;
            m_strTarget = Target;
            m_lTargetTypeID = TargetTypeID;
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
        public string Target
        {
            get
            {
                return m_strTarget;
            }
            set
            {
                m_strTarget = value;
            }
        }
        public Int64 TargetTypeID
        {
            get
            {
                return m_lTargetTypeID;
            }
            set
            {
                m_lTargetTypeID = value;
            }
        }
        
        /// <summary>
        /// Gives text like GroupID=4;Target=host;TargetTypeID=1; a null Target leaves the value
        /// after Target= empty.
        /// </summary>
        public override string ToString()
		{
            System.Text.StringBuilder objSBuilder = new System.Text.StringBuilder();
            objSBuilder.Append("GroupID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lGroupID);
            objSBuilder.Append(";");
            objSBuilder.Append("Target");
            objSBuilder.Append("=");
            objSBuilder.Append(m_strTarget);
            objSBuilder.Append(";");
            objSBuilder.Append("TargetTypeID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lTargetTypeID);
            objSBuilder.Append(";");

			return objSBuilder.ToString();	
		}

		/// <summary>
		/// Only an object of exactly this type can match; the comparison stops at the first
		/// differing field, and any exception raised during it becomes false.
		/// </summary>
		public override bool Equals(object obj) 
		{
			try
			{
				if (obj == null)
				{
					return false;
				}

				if (!obj.GetType().Equals(typeof(GroupMember)))
				{
					return false;
				}

				GroupMember objData = (GroupMember)obj;
            
                if(!objData.m_lGroupID.Equals(m_lGroupID))
                {
                    return false;
                }
            
                if(!objData.m_strTarget.Equals(m_strTarget))
                {
                    return false;
                }
            
                if(!objData.m_lTargetTypeID.Equals(m_lTargetTypeID))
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
		/// Starts from the GroupID hash and folds in the rest with a factor of 31, counting a null
		/// Target as 0; GroupID 1, a null Target and TargetTypeID 2 give 1*31 + 0 = 31, then 31*31
		/// + 2 = 963.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				int iHash = m_lGroupID.GetHashCode();
				iHash = iHash * 31 + (m_strTarget == null ? 0 : m_strTarget.GetHashCode());
				iHash = iHash * 31 + m_lTargetTypeID.GetHashCode();
				return iHash;
			}
		}

        public void Serialize(System.IO.Stream stream)
        {
            Serialize(new System.IO.BinaryWriter(stream));
        }
        /// <summary>
        /// Writes the type name, then two 8-byte integers around a length-prefixed string, in the
        /// order Deserialize reads them.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            // Serialize the Type
            writer.Write(this.GetType().FullName);
            writer.Write(m_lGroupID);
            writer.Write(m_strTarget == null ? "" : m_strTarget);
            writer.Write(m_lTargetTypeID);
            writer.Flush();
        }

        public GroupMember Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }
        /// <summary>
        /// Builds a new object rather than filling this one; a type name other than the GroupMember
        /// full name throws InvalidCastException, and a target written as empty comes back as an
        /// empty string, not null.
        /// </summary>
        public GroupMember Deserialize(System.IO.BinaryReader reader)
        {
            GroupMember objRet = new GroupMember();
            string strClassName = reader.ReadString();
            if (!typeof(GroupMember).FullName.Equals(strClassName))
            {
                throw new InvalidCastException("Cannot cast " + strClassName + " to GroupMember object");
            }
            objRet.m_lGroupID = reader.ReadInt64();
            objRet.m_strTarget = reader.ReadString();
            objRet.m_lTargetTypeID = reader.ReadInt64();
            return objRet;
        }
    } 
}
