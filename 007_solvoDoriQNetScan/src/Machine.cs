using System;
using System.Text;
using System.IO;

#if PocketPC
using System17.Data;
#else
using System.Data.Common;
#endif

namespace solvoDor.iQNetScan
{
	public partial class Machine
	{
        private long m_lID;
        private String m_strTarget;
        private long m_lTargetTypeID;
        private DateTime m_dtLastSeen;
        private String m_strUsername;
        private String m_strCPU;
        private String m_strRAM;
        private String m_strOS;
        private String m_strServicePack;
        private String m_strSerialNumber;
        private String m_strIPAddress;
        private bool m_bMonitor;

        public Machine()
        {
        }

        public Machine(long ID, String Target, long TargetTypeID, DateTime LastSeen)
        {
            m_lID = ID;
            m_strTarget = Target;
            m_lTargetTypeID = TargetTypeID;
            m_dtLastSeen = LastSeen;
            m_strUsername = "";
            m_strCPU = "";
            m_strRAM = "";
            m_strOS = "";
            m_strServicePack = "";
            m_strSerialNumber = "";
            m_strIPAddress = "";
        }

        public Machine(long ID, String Target, long TargetTypeID, DateTime LastSeen, String Username, String CPU, String RAM, String OS, String ServicePack, String SerialNumber, String IPAddress, Boolean Monitor)
        {
            m_lID = ID;
            m_strTarget = Target;
            m_lTargetTypeID = TargetTypeID;
            m_dtLastSeen = LastSeen;
            m_strUsername = Username;
            m_strCPU = CPU;
            m_strRAM = RAM;
            m_strOS = OS;
            m_strServicePack = ServicePack;
            m_strSerialNumber = SerialNumber;
            m_strIPAddress = IPAddress;
            m_bMonitor = Monitor;
        }

		public long ID
		{
			set { m_lID = value; }
			get { return m_lID; }
		}

		public String Target
		{
			set { m_strTarget = value; }
			get { return m_strTarget; }
		}

		public long TargetTypeID
		{
			set { m_lTargetTypeID = value; }
			get { return m_lTargetTypeID; }
		}

		public DateTime LastSeen
		{
			set { m_dtLastSeen = value; }
			get { return m_dtLastSeen; }
		}

		public String Username
		{
			set { m_strUsername = value; }
			get { return m_strUsername; }
		}

		public String CPU
		{
			set { m_strCPU = value; }
			get { return m_strCPU; }
		}

		public String RAM
		{
			set { m_strRAM = value; }
			get { return m_strRAM; }
		}

		public String OS
		{
			set { m_strOS = value; }
			get { return m_strOS; }
		}

		public String ServicePack
		{
			set { m_strServicePack = value; }
			get { return m_strServicePack; }
		}

		public String SerialNumber
		{
			set { m_strSerialNumber = value; }
			get { return m_strSerialNumber; }
		}

		public String IPAddress
		{
			set { m_strIPAddress = value; }
			get { return m_strIPAddress; }
		}

		public Boolean Monitor
		{
			set { m_bMonitor = value; }
			get { return m_bMonitor; }
		}

        public override string ToString()
        {
            StringBuilder Sb = new StringBuilder();

            Sb.Append("ID");
            Sb.Append("=");
            Sb.Append(this.m_lID);
            Sb.Append(";");
            Sb.Append("Target");
            Sb.Append("=");
            Sb.Append(this.m_strTarget);
            Sb.Append(";");
            Sb.Append("TargetTypeID");
            Sb.Append("=");
            Sb.Append(this.m_lTargetTypeID);
            Sb.Append(";");
            Sb.Append("LastSeen");
            Sb.Append("=");
            Sb.Append(this.m_dtLastSeen);
            Sb.Append(";");
            Sb.Append("Username");
            Sb.Append("=");
            Sb.Append(this.m_strUsername);
            Sb.Append(";");
            Sb.Append("CPU");
            Sb.Append("=");
            Sb.Append(this.m_strCPU);
            Sb.Append(";");
            Sb.Append("RAM");
            Sb.Append("=");
            Sb.Append(this.m_strRAM);
            Sb.Append(";");
            Sb.Append("OS");
            Sb.Append("=");
            Sb.Append(this.m_strOS);
            Sb.Append(";");
            Sb.Append("ServicePack");
            Sb.Append("=");
            Sb.Append(this.m_strServicePack);
            Sb.Append(";");
            Sb.Append("SerialNumber");
            Sb.Append("=");
            Sb.Append(this.m_strSerialNumber);
            Sb.Append(";");
            Sb.Append("IPAddress");
            Sb.Append("=");
            Sb.Append(this.m_strIPAddress);
            Sb.Append(";");
            Sb.Append("Monitor");
            Sb.Append("=");
            Sb.Append(this.m_bMonitor);
            Sb.Append(";");

            return Sb.ToString();
        }

        public override bool Equals(Object obj)
        {
            try
            {
                if (obj == null)
                {
                    return false;
                }
                else if (!obj.GetType().Equals(typeof(Machine)))
                {
                    return false;
                }
                Machine Other = (Machine)obj;

                if (!Other.m_lID.Equals(this.m_lID))
                {
                    return false;
                }

                if (!Other.m_strTarget.Equals(this.m_strTarget))
                {
                    return false;
                }

                if (!Other.m_lTargetTypeID.Equals(this.m_lTargetTypeID))
                {
                    return false;
                }

                if (!Other.m_dtLastSeen.Equals(this.m_dtLastSeen))
                {
                    return false;
                }

                if (!Other.m_strUsername.Equals(this.m_strUsername))
                {
                    return false;
                }

                if (!Other.m_strCPU.Equals(this.m_strCPU))
                {
                    return false;
                }

                if (!Other.m_strRAM.Equals(this.m_strRAM))
                {
                    return false;
                }

                if (!Other.m_strOS.Equals(this.m_strOS))
                {
                    return false;
                }

                if (!Other.m_strServicePack.Equals(this.m_strServicePack))
                {
                    return false;
                }

                if (!Other.m_strSerialNumber.Equals(this.m_strSerialNumber))
                {
                    return false;
                }

                if (!Other.m_strIPAddress.Equals(this.m_strIPAddress))
                {
                    return false;
                }

                if (!Other.m_bMonitor.Equals(this.m_bMonitor))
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
            return m_lID.GetHashCode();
        }

        public void Serialize(Stream stream)
        {
            this.Serialize(new BinaryWriter(stream));
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(this.GetType().FullName);
            writer.Write(this.m_lID);
            writer.Write(this.m_strTarget == null ? "" : this.m_strTarget);
            writer.Write(this.m_lTargetTypeID);
            writer.Write(this.m_dtLastSeen.Year);
            writer.Write(this.m_dtLastSeen.Month);
            writer.Write(this.m_dtLastSeen.Day);
            writer.Write(this.m_dtLastSeen.Hour);
            writer.Write(this.m_dtLastSeen.Minute);
            writer.Write(this.m_dtLastSeen.Second);
            writer.Write(this.m_dtLastSeen.Millisecond);
            writer.Write(this.m_strUsername == null ? "" : this.m_strUsername);
            writer.Write(this.m_strCPU == null ? "" : this.m_strCPU);
            writer.Write(this.m_strRAM == null ? "" : this.m_strRAM);
            writer.Write(this.m_strOS == null ? "" : this.m_strOS);
            writer.Write(this.m_strServicePack == null ? "" : this.m_strServicePack);
            writer.Write(this.m_strSerialNumber == null ? "" : this.m_strSerialNumber);
            writer.Write(this.m_strIPAddress == null ? "" : this.m_strIPAddress);
            writer.Write(this.m_bMonitor);
            writer.Flush();
        }

        public Machine Deserialize(Stream stream)
        {
            return this.Deserialize(new BinaryReader(stream));
        }

	}
}
