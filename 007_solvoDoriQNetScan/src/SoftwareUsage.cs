namespace solvoDor.iQNetScan
{
    using System;

     /// <summary>
     /// How much a software found on a machine by name is used, as the scan reported it.
     /// </summary>
     public class SoftwareUsage
    {
        #region Properties

        private string m_strSoftwareName;

        private long m_lMachineID;

        private long m_lUsage;

        #endregion Properties

        #region Constructors

         public SoftwareUsage(
            string SoftwareName,
            long MachineID,
            long Usage)
        {
            m_strSoftwareName = SoftwareName;
            m_lMachineID = MachineID;
            m_lUsage = Usage;
        }

        #endregion Constructors

        #region Accessors

         public string SoftwareName
        {
            get { return m_strSoftwareName; }
        }

         public long MachineID
        {
            get { return m_lMachineID; }
        }

         public long Usage
        {
            get { return m_lUsage; }
        }

        #endregion Accessors
    }
}
