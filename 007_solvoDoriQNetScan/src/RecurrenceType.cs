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
	public class RecurrenceType
	{
        /// <summary>
        /// The NS_RecurrenceTypes ID of a scan that runs only once.
        /// </summary>
        public const long Once = 1;

        private long m_lID;
        private String m_strName;

        public RecurrenceType()
        {
        }

        public RecurrenceType(long ID, String Name)
        {
            m_lID = ID;
            m_strName = Name;
        }

		public long ID
		{
			set { m_lID = value; }
			get { return m_lID; }
		}

		public String Name
		{
			set { m_strName = value; }
			get { return m_strName; }
		}

        public override string ToString()
        {
            StringBuilder Sb = new StringBuilder();

            Sb.Append("ID");
            Sb.Append("=");
            Sb.Append(this.m_lID);
            Sb.Append(";");
            Sb.Append("Name");
            Sb.Append("=");
            Sb.Append(this.m_strName);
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
                else if (!obj.GetType().Equals(typeof(RecurrenceType)))
                {
                    return false;
                }
                RecurrenceType Other = (RecurrenceType)obj;

                if (!Other.m_lID.Equals(this.m_lID))
                {
                    return false;
                }

                if (!String.Equals(Other.m_strName, this.m_strName))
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
            return m_lID.GetHashCode() ^ (m_strName == null ? 0 : m_strName.GetHashCode());
        }

        public void Serialize(Stream stream)
        {
            this.Serialize(new BinaryWriter(stream));
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(this.GetType().FullName);
            writer.Write(this.m_lID);
            writer.Write(this.m_strName == null ? "" : this.m_strName);
            writer.Flush();
        }

        public RecurrenceType Deserialize(Stream stream)
        {
            return this.Deserialize(new BinaryReader(stream));
        }

        public RecurrenceType Deserialize(BinaryReader reader)
        {
            RecurrenceType Me = new RecurrenceType();
            String className = reader.ReadString();
            if (!typeof(RecurrenceType).FullName.Equals(className))
            {
                throw new InvalidCastException("Cannot cast " + className + " to RecurrenceType object");
            }
            Me.m_lID = reader.ReadInt64();
            Me.m_strName = reader.ReadString();
            return Me;
        }

	}

}
