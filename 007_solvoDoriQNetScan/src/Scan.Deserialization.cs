namespace solvoDor.iQNetScan
{
    using System;
    using System.IO;

    public partial class Scan
    {
        /// <summary>
        /// The machine ("DOMAIN\NAME") and address of a scan narrowed to one host.
        /// </summary>
        public string HostName;
        public string IpAddress;

        #region ObjectSerializer

        /// <summary>
        /// Returns a new Scan read in the order Serialize writes it. A wrong header throws.
        /// </summary>
        public Scan Deserialize(BinaryReader reader)
        {
            Scan objRet = new Scan();
            string strClassName = reader.ReadString();
            if (!typeof(Scan).FullName.Equals(strClassName))
            {
                throw new InvalidCastException("Cannot cast " + strClassName + " to Scan object");
            }
            objRet.m_lID = reader.ReadInt64();
            objRet.m_lSiteID = reader.ReadInt64();
            objRet.m_strScannerID = reader.ReadString();
            objRet.m_lTemplateID = reader.ReadInt64();
            objRet.m_lRecurrenceTypeID = reader.ReadInt64();
            objRet.m_dtScheduledTime = ReadTime(reader);
            objRet.m_dtStartTime = ReadTime(reader);
            objRet.m_dtEndTime = ReadTime(reader);
            objRet.m_strOutcome = reader.ReadString();
            return objRet;
        }

        private static DateTime ReadTime(BinaryReader reader)
        {
            return new DateTime(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
        }

        #endregion ObjectSerializer
    }
}
