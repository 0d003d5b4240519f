/*
 * Holds one WMI class entry: an ID, the class name and a flag marking it as default. Equals
 * compares all three, GetHashCode mixes the same three, and ToString prints them as name=value
 * pairs. Serialize writes the full type name, the ID as a 64-bit integer, the name, and the flag
 * as one byte. Deserialize checks the type name and reads the fields back in that order into a new
 * object.
 */
namespace solvoDor.iQNetScan
{
    using System;
    using System.IO;
    using System.Text;

     public class WMIClass
    {
        #region Properties

        private long m_lID;

        private string m_strName;

        private bool m_bIsDefault;

        #endregion Properties

        #region Constructors

         public WMIClass()
        {

        }

         public WMIClass(
            long ID,
            string Name,
            bool IsDefault)
        {
            m_lID = ID;
            m_strName = Name;
            m_bIsDefault = IsDefault;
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

         public bool IsDefault
        {
            get { return m_bIsDefault; }
            set { m_bIsDefault = value; }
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

            objBuilder.Append("IsDefault");
            objBuilder.Append("=");
            // The flag prints as "True" or "False", e.g.
            // "ID=1;Name=Win32_Service;IsDefault=True;".
            objBuilder.Append(m_bIsDefault);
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

                if (!obj.GetType().Equals(typeof(WMIClass)))
                {
                    return false;
                }

                //	cast as helper object
                WMIClass objParam = (WMIClass)obj;

                if (!objParam.m_lID.Equals(m_lID)) return false;
                // Calls Equals on the other object's name, so a null name there throws, and the
                // empty catch below turns that into false.
                if (!objParam.m_strName.Equals(m_strName)) return false;
                if (!objParam.m_bIsDefault.Equals(m_bIsDefault)) return false;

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
                int hash = m_lID.GetHashCode();
                hash = hash * 31 + (m_strName == null ? 0 : m_strName.GetHashCode());
                // bool hashes to 1 for true and 0 for false, so ID 1, a null name and IsDefault
                // true give (1 × 31 + 0) × 31 + 1 = 962.
                return hash * 31 + m_bIsDefault.GetHashCode();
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
            // A null name is written as "" and reads back as an empty string.
            writer.Write(m_strName == null ? "" : m_strName);
            writer.Write(m_bIsDefault);

            writer.Flush();
        }

        public WMIClass Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }

        public WMIClass Deserialize(System.IO.BinaryReader reader)
        {
            WMIClass objParam = new WMIClass();

            string strType = reader.ReadString();
            // A type name other than this class's full name makes this throw InvalidCastException
            // before any field is read.
            if (!typeof(WMIClass).FullName.Equals(strType))
            {
                throw new System.InvalidCastException("Cannot cast " + strType + " to WMIClass object");
            }

            objParam.m_lID = reader.ReadInt64();
            objParam.m_strName = reader.ReadString();
            // ReadBoolean reads back the single byte that Write(bool) produced.
            objParam.m_bIsDefault = reader.ReadBoolean();

            return objParam;
        }

        #endregion ObjectSerializer

        #endregion Public Methods
    }
}
