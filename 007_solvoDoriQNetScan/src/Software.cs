/*
 * Describes one software title: its ID, name, license count, cost per license and category ID.
 * Equals compares all five fields, and ToString prints them as name=value pairs. Serialize writes
 * the full type name followed by the fields in declaration order, with the cost as an 8-byte
 * double. Deserialize checks the type name and reads the fields back in that same order into a new
 * object.
 */
namespace solvoDor.iQNetScan
{
    using System;
    using System.IO;
    using System.Text;

     public class Software
    {
        #region Properties

        private long m_lID;

        private string m_strName;

        private long m_lLicenseCount;

        private double m_dCostPerLicense;

        private long m_lSoftwareCategoryID;

        #endregion Properties

        #region Constructors

         public Software()
        {

        }

         public Software(
            long ID,
            string Name,
            long LicenseCount,
            double CostPerLicense,
            long SoftwareCategoryID)
        {
            m_lID = ID;
            m_strName = Name;
            m_lLicenseCount = LicenseCount;
            m_dCostPerLicense = CostPerLicense;
            m_lSoftwareCategoryID = SoftwareCategoryID;
        }

        #endregion Constructors

        #region Accessors

         public long ID
        {
            get { return m_lID; }
            set { m_lID = value; }
        }

         public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

         public long LicenseCount
        {
            get { return m_lLicenseCount; }
            set { m_lLicenseCount = value; }
        }

         public double CostPerLicense
        {
            get { return m_dCostPerLicense; }
            set { m_dCostPerLicense = value; }
        }

         public long SoftwareCategoryID
        {
            get { return m_lSoftwareCategoryID; }
            set { m_lSoftwareCategoryID = value; }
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

            objBuilder.Append("Name");
            objBuilder.Append("=");
            objBuilder.Append(m_strName);
            objBuilder.Append(";");

            objBuilder.Append("LicenseCount");
            objBuilder.Append("=");
            objBuilder.Append(m_lLicenseCount);
            objBuilder.Append(";");

            objBuilder.Append("CostPerLicense");
            objBuilder.Append("=");
            // The double is appended with its default formatting, so the decimal separator follows
            // the current culture; 12.5 can print as "12,5".
            objBuilder.Append(m_dCostPerLicense);
            objBuilder.Append(";");

            objBuilder.Append("SoftwareCategoryID");
            objBuilder.Append("=");
            objBuilder.Append(m_lSoftwareCategoryID);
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

                // Exact run-time type is required, so a subclass instance never equals a Software.
                if (!obj.GetType().Equals(typeof(Software)))
                {
                    return false;
                }

                //	cast as helper object
                Software objParam = (Software)obj;

                if (!objParam.m_lID.Equals(m_lID)) return false;
                // Calls Equals on the other object's name, so a null name there throws, and the
                // empty catch below turns that into false.
                if (!objParam.m_strName.Equals(m_strName)) return false;
                if (!objParam.m_lLicenseCount.Equals(m_lLicenseCount)) return false;
                // double.Equals treats NaN as equal to NaN, unlike ==, so two records whose cost
                // is NaN still match on this field.
                if (!objParam.m_dCostPerLicense.Equals(m_dCostPerLicense)) return false;
                if (!objParam.m_lSoftwareCategoryID.Equals(m_lSoftwareCategoryID)) return false;

                return true;
            }
            catch
            {}

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region ObjectSerializer

        public void Serialize(System.IO.Stream stream)
        {
            // The BinaryWriter is not disposed, so the caller's stream stays open; the writer
            // overload flushes before returning.
            Serialize(new System.IO.BinaryWriter(stream));
        }

        public void Serialize(System.IO.BinaryWriter writer)
        {
            writer.Write(this.GetType().FullName);

            writer.Write(m_lID);
            // A null name is written as "", so it reads back as an empty string.
            writer.Write(m_strName == null ? "" : m_strName);
            writer.Write(m_lLicenseCount);
            // Written as 8 bytes and read back with ReadDouble, so the cost round-trips bit for
            // bit.
            writer.Write(m_dCostPerLicense);
            writer.Write(m_lSoftwareCategoryID);

            writer.Flush();
        }

        public Software Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }

        public Software Deserialize(System.IO.BinaryReader reader)
        {
            Software objParam = new Software();

            string strType = reader.ReadString();
            // Refuses a stream whose leading type name is not this class's full name, throwing
            // InvalidCastException before any field is read.
            if (!typeof(Software).FullName.Equals(strType))
            {
                throw new System.InvalidCastException("Cannot cast " + strType + " to Software object");
            }

            objParam.m_lID = reader.ReadInt64();
            objParam.m_strName = reader.ReadString();
            objParam.m_lLicenseCount = reader.ReadInt64();
            objParam.m_dCostPerLicense = reader.ReadDouble();
            objParam.m_lSoftwareCategoryID = reader.ReadInt64();

            return objParam;
        }

        #endregion ObjectSerializer

        #endregion Public Methods
    }
}
