/*
 * Names one target of a scan: the scan ID, a target string, a target type ID and an optional
 * parent string. Equals and GetHashCode use the scan ID, the target and the target type ID but not
 * the parent, so members that differ only by parent are equal and hash alike. Serialize writes the
 * full type name and then all four fields, parent included. Deserialize checks the type name and
 * reads the fields back in the same order into a new object.
 */
namespace solvoDor.iQNetScan
{
    using System;
    using System.IO;
    using System.Text;

     public class ScanMember
    {
        #region Properties

        private long m_lScanID;

        private string m_strTarget;

        private long m_lTargetTypeID;
        /// <summary>
        /// Starts as an empty string, and the three-argument constructor sets it to "" as well, so
        /// the parent is null only when null is passed in or assigned.
        /// </summary>
        private string m_strParent = "";

        #endregion Properties

        #region Constructors

         public ScanMember()
        {

        }

         public ScanMember(
            long ScanID,
            string Target,
            long TargetTypeID,
            string Parent)
        {
            m_lScanID = ScanID;
            m_strTarget = Target;
            m_lTargetTypeID = TargetTypeID;
            m_strParent = Parent;
        }

        public ScanMember(
            long ScanID,
            string Target,
            long TargetTypeID)
        {
            m_lScanID = ScanID;
            m_strTarget = Target;
            m_lTargetTypeID = TargetTypeID;
            m_strParent = "";
        }

        #endregion Constructors

        #region Accessors

         public long ScanID
        {
            get { return m_lScanID; }
            set { m_lScanID = value; }
        }

         public string Target
        {
            get { return m_strTarget; }
            set { m_strTarget = value; }
        }

         public long TargetTypeID
        {
            get { return m_lTargetTypeID; }
            set { m_lTargetTypeID = value; }
        }

        public string Parent
        {
            get { return m_strParent; }
            set { m_strParent = value; }
        }

        #endregion Accessors

        #region Public Methods

        public override string ToString()
        {

            StringBuilder objBuilder = new StringBuilder();

            objBuilder.Append("ScanID");
            objBuilder.Append("=");
            objBuilder.Append(m_lScanID);
            objBuilder.Append(";");

            objBuilder.Append("Target");
            objBuilder.Append("=");
            objBuilder.Append(m_strTarget);
            objBuilder.Append(";");

            objBuilder.Append("TargetTypeID");
            objBuilder.Append("=");
            objBuilder.Append(m_lTargetTypeID);
            objBuilder.Append(";");

            // The parent is labelled m_strParent in the output, e.g.
            // "ScanID=4;Target=host;TargetTypeID=2;m_strParent=;" for an empty parent.
            objBuilder.Append("m_strParent");
            objBuilder.Append("=");
            objBuilder.Append(m_strParent);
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

                if (!obj.GetType().Equals(typeof(ScanMember)))
                {
                    return false;
                }

                //	cast as helper object
                ScanMember objParam = (ScanMember)obj;

                if (!objParam.m_lScanID.Equals(m_lScanID)) return false;
                // Calls Equals on the other object's target, so a null target there throws, and
                // the empty catch below turns that into false.
                if (!objParam.m_strTarget.Equals(m_strTarget)) return false;
                if (!objParam.m_lTargetTypeID.Equals(m_lTargetTypeID)) return false;

                return true;
            }
            catch
            {}

            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // With ScanID 4, a null target and TargetTypeID 2, the hash is (4 × 31 + 0) × 31 +
                // 2 = 3846; unchecked lets larger values wrap.
                int hash = m_lScanID.GetHashCode();
                hash = hash * 31 + (m_strTarget == null ? 0 : m_strTarget.GetHashCode());
                hash = hash * 31 + m_lTargetTypeID.GetHashCode();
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

            writer.Write(m_lScanID);
            // A null target or parent is written as an empty string, so after reading it comes
            // back as "".
            writer.Write(m_strTarget == null ? "" : m_strTarget);
            writer.Write(m_lTargetTypeID);
            writer.Write(m_strParent == null ? "" : m_strParent);

            writer.Flush();
        }

        public ScanMember Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }

        public ScanMember Deserialize(System.IO.BinaryReader reader)
        {
            ScanMember objParam = new ScanMember();

            string strType = reader.ReadString();
            // A leading type name other than this class's full name raises InvalidCastException
            // before any field is read.
            if (!typeof(ScanMember).FullName.Equals(strType))
            {
                throw new System.InvalidCastException("Cannot cast " + strType + " to ScanMember object");
            }

            objParam.m_lScanID = reader.ReadInt64();
            objParam.m_strTarget = reader.ReadString();
            objParam.m_lTargetTypeID = reader.ReadInt64();
            objParam.m_strParent = reader.ReadString();

            return objParam;
        }

        #endregion ObjectSerializer

        #endregion Public Methods
    }
}
