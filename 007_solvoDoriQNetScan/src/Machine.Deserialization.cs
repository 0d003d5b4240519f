using System;
using System.IO;

namespace solvoDor.iQNetScan
{
	public partial class Machine
	{
        /// <summary>
        /// Returns a new Machine read in the order Serialize writes it. A wrong header throws.
        /// </summary>
        public Machine Deserialize(BinaryReader reader)
        {
            Machine objRet = new Machine();
            string strClassName = reader.ReadString();
            if (!typeof(Machine).FullName.Equals(strClassName))
            {
                throw new InvalidCastException("Cannot cast " + strClassName + " to Machine object");
            }
            objRet.m_lID = reader.ReadInt64();
            objRet.m_strTarget = reader.ReadString();
            objRet.m_lTargetTypeID = reader.ReadInt64();
            objRet.m_dtLastSeen = new DateTime(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
            objRet.m_strUsername = reader.ReadString();
            objRet.m_strCPU = reader.ReadString();
            objRet.m_strRAM = reader.ReadString();
            objRet.m_strOS = reader.ReadString();
            objRet.m_strServicePack = reader.ReadString();
            objRet.m_strSerialNumber = reader.ReadString();
            objRet.m_strIPAddress = reader.ReadString();
            objRet.m_bMonitor = reader.ReadBoolean();
            return objRet;
        }
	}
}
