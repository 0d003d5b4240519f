/*
 * Holds one scan run: its ID, site, scanner, template, recurrence type, the scheduled, start and
 * end times, and an outcome text. Equals compares all nine fields and GetHashCode mixes the same
 * nine, so equal scans hash alike. Serialize writes the full type name, then the fields in
 * declaration order, turning null strings into empty ones and each time into seven integers. The
 * stream overload of Deserialize hands its reader to the BinaryReader overload, which has to read
 * the fields back in that same order.
 */
namespace solvoDor.iQNetScan
{
    using System;
    using System.IO;
    using System.Text;

     public partial class Scan
    {
        #region Properties

        private long m_lID;

        private long m_lSiteID;

        private string m_strScannerID;

        private long m_lTemplateID;

        private long m_lRecurrenceTypeID;

        private DateTime m_dtScheduledTime;

        private DateTime m_dtStartTime;

        private DateTime m_dtEndTime;

        private string m_strOutcome;

        #endregion Properties

        #region Constructors

         public Scan()
        {

        }

         public Scan(
            long ID,
            long SiteID,
            string ScannerID,
            long TemplateID,
            long RecurrenceTypeID,
            DateTime ScheduledTime,
            DateTime StartTime,
            DateTime EndTime,
            string Outcome)
        {
            m_lID = ID;
            m_lSiteID = SiteID;
            m_strScannerID = ScannerID;
            m_lTemplateID = TemplateID;
            m_lRecurrenceTypeID = RecurrenceTypeID;
            m_dtScheduledTime = ScheduledTime;
            m_dtStartTime = StartTime;
            m_dtEndTime = EndTime;
            m_strOutcome = Outcome;
        }

        #endregion Constructors

        #region Accessors

         public long ID
        {
            get { return m_lID; }
            set { m_lID = value; }
        }

         public long SiteID
        {
            get { return m_lSiteID; }
            set { m_lSiteID = value; }
        }

         public string ScannerID
        {
            get { return m_strScannerID; }
            set { m_strScannerID = value; }
        }

         public long TemplateID
        {
            get { return m_lTemplateID; }
            set { m_lTemplateID = value; }
        }

         public long RecurrenceTypeID
        {
            get { return m_lRecurrenceTypeID; }
            set { m_lRecurrenceTypeID = value; }
        }

         public DateTime ScheduledTime
        {
            get { return m_dtScheduledTime; }
            set { m_dtScheduledTime = value; }
        }

         public DateTime StartTime
        {
            get { return m_dtStartTime; }
            set { m_dtStartTime = value; }
        }

         public DateTime EndTime
        {
            get { return m_dtEndTime; }
            set { m_dtEndTime = value; }
        }

         public string Outcome
        {
            get { return m_strOutcome; }
            set { m_strOutcome = value; }
        }

        #endregion Accessors

        #region Public Methods

        public override string ToString()
        {

            StringBuilder objBuilder = new StringBuilder();

            objBuilder.Append("ID");
            objBuilder.Append("=");
            objBuilder.Append(m_lID);
            objBuilder.Append(";");

            objBuilder.Append("SiteID");
            objBuilder.Append("=");
            objBuilder.Append(m_lSiteID);
            objBuilder.Append(";");

            objBuilder.Append("ScannerID");
            objBuilder.Append("=");
            objBuilder.Append(m_strScannerID);
            objBuilder.Append(";");

            objBuilder.Append("TemplateID");
            objBuilder.Append("=");
            objBuilder.Append(m_lTemplateID);
            objBuilder.Append(";");

            objBuilder.Append("RecurrenceTypeID");
            objBuilder.Append("=");
            objBuilder.Append(m_lRecurrenceTypeID);
            objBuilder.Append(";");

            objBuilder.Append("ScheduledTime");
            objBuilder.Append("=");
            // DateTime values are appended with their default ToString, so their text follows the
            // current culture.
            objBuilder.Append(m_dtScheduledTime);
            objBuilder.Append(";");

            objBuilder.Append("StartTime");
            objBuilder.Append("=");
            objBuilder.Append(m_dtStartTime);
            objBuilder.Append(";");

            objBuilder.Append("EndTime");
            objBuilder.Append("=");
            objBuilder.Append(m_dtEndTime);
            objBuilder.Append(";");

            objBuilder.Append("Outcome");
            objBuilder.Append("=");
            objBuilder.Append(m_strOutcome);
            objBuilder.Append(";");

            return objBuilder.ToString();
        }

        public override bool Equals(object obj)
        {
            //	Check for null and compare run-time types.
            try
            {
                if (obj == null)
                {
                    return false;
                }

                // Requires the exact run-time type, so a subclass of Scan never equals a Scan.
                if (!obj.GetType().Equals(typeof(Scan)))
                {
                    return false;
                }

                //	cast as helper object
                Scan objParam = (Scan)obj;

                if (!objParam.m_lID.Equals(m_lID)) return false;
                if (!objParam.m_lSiteID.Equals(m_lSiteID)) return false;
                // string.Equals is the static form here, so two null scanner IDs count as equal
                // and a null on one side gives false rather than an exception.
                if (!string.Equals(objParam.m_strScannerID, m_strScannerID)) return false;
                if (!objParam.m_lTemplateID.Equals(m_lTemplateID)) return false;
                if (!objParam.m_lRecurrenceTypeID.Equals(m_lRecurrenceTypeID)) return false;
                // DateTime.Equals compares ticks only, so two times with the same ticks but a
                // different Kind are equal.
                if (!objParam.m_dtScheduledTime.Equals(m_dtScheduledTime)) return false;
                if (!objParam.m_dtStartTime.Equals(m_dtStartTime)) return false;
                if (!objParam.m_dtEndTime.Equals(m_dtEndTime)) return false;
                if (!string.Equals(objParam.m_strOutcome, m_strOutcome)) return false;

                return true;
            }
            catch
            {}

            return false;
        }

        public override int GetHashCode()
        {
            // unchecked lets the running multiply-by-31 wrap around instead of throwing when
            // checked arithmetic is on for the build.
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + m_lID.GetHashCode();
                hash = hash * 31 + m_lSiteID.GetHashCode();
                // A null string adds 0, which matches Equals, where two null scanner IDs are
                // equal.
                hash = hash * 31 + (m_strScannerID == null ? 0 : m_strScannerID.GetHashCode());
                hash = hash * 31 + m_lTemplateID.GetHashCode();
                hash = hash * 31 + m_lRecurrenceTypeID.GetHashCode();
                hash = hash * 31 + m_dtScheduledTime.GetHashCode();
                hash = hash * 31 + m_dtStartTime.GetHashCode();
                hash = hash * 31 + m_dtEndTime.GetHashCode();
                hash = hash * 31 + (m_strOutcome == null ? 0 : m_strOutcome.GetHashCode());
                return hash;
            }
        }

        #region ObjectSerializer

        public void Serialize(System.IO.Stream stream)
        {
            Serialize(new System.IO.BinaryWriter(stream));
        }

        public void Serialize(System.IO.BinaryWriter writer)
        {
            writer.Write(this.GetType().FullName);

            writer.Write(m_lID);
            writer.Write(m_lSiteID);
            // Null strings are written as empty strings, so a null scanner ID comes back as ""
            // once it is read again.
            writer.Write(m_strScannerID == null ? "" : m_strScannerID);
            writer.Write(m_lTemplateID);
            writer.Write(m_lRecurrenceTypeID);
            // Each time is stored as seven Int32 values (year, month, day, hour, minute, second,
            // millisecond), which is 28 bytes per time. Ticks below one millisecond and the
            // DateTime Kind are not written, so a time with 0.4 ms past a whole millisecond loses
            // that fraction in the stream.
            writer.Write(m_dtScheduledTime.Year);
            writer.Write(m_dtScheduledTime.Month);
            writer.Write(m_dtScheduledTime.Day);
            writer.Write(m_dtScheduledTime.Hour);
            writer.Write(m_dtScheduledTime.Minute);
            writer.Write(m_dtScheduledTime.Second);
            writer.Write(m_dtScheduledTime.Millisecond);
            writer.Write(m_dtStartTime.Year);
            writer.Write(m_dtStartTime.Month);
            writer.Write(m_dtStartTime.Day);
            writer.Write(m_dtStartTime.Hour);
            writer.Write(m_dtStartTime.Minute);
            writer.Write(m_dtStartTime.Second);
            writer.Write(m_dtStartTime.Millisecond);
            writer.Write(m_dtEndTime.Year);
            writer.Write(m_dtEndTime.Month);
            writer.Write(m_dtEndTime.Day);
            writer.Write(m_dtEndTime.Hour);
            writer.Write(m_dtEndTime.Minute);
            writer.Write(m_dtEndTime.Second);
            writer.Write(m_dtEndTime.Millisecond);
            writer.Write(m_strOutcome == null ? "" : m_strOutcome);

            // Flush pushes everything through to the stream; the writer is not disposed, so the
            // stream stays open.
            writer.Flush();
        }

        public Scan Deserialize(System.IO.Stream stream)
        {
            // Wraps the stream in a BinaryReader without disposing it and passes it to the
            // BinaryReader overload.
            return Deserialize(new System.IO.BinaryReader(stream));
        }

        #endregion ObjectSerializer

        #endregion Public Methods
    }
}
