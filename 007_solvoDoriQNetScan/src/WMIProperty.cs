/*
 * Holds one WMI property entry tied to a WMI class by its class ID, with the property name, a
 * default flag, a registry key and value, and a hash string. Equals compares all seven fields, and
 * ToString prints them as name=value pairs. Serialize writes the full type name and then the
 * fields in declaration order, turning null strings into empty ones. Deserialize checks the type
 * name and reads the fields back in the same order into a new object, so a field that was null
 * comes back as an empty string.
 */
namespace solvoDor.iQNetScan
{
    using System;
    using System.IO;
    using System.Text;

     public class WMIProperty
    {
        #region Properties

        private long m_lID;

        private long m_lWMIClassID;

        private string m_strProperty;

        private bool m_bIsDefault;

        private string m_strRegKey;

        private string m_strRegValue;

        private string m_strHash;

        #endregion Properties

        #region Constructors

         public WMIProperty()
        {

        }

         public WMIProperty(
            long ID,
            long WMIClassID,
            string Property,
            bool IsDefault,
            string RegKey,
            string RegValue,
            string Hash)
        {
            m_lID = ID;
            m_lWMIClassID = WMIClassID;
            m_strProperty = Property;
            m_bIsDefault = IsDefault;
            m_strRegKey = RegKey;
            m_strRegValue = RegValue;
            m_strHash = Hash;
        }

        #endregion Constructors

        #region Accessors

         public long ID
        {
            get { return m_lID; }
            set { m_lID = value; }
        }

         public long WMIClassID
        {
            get { return m_lWMIClassID; }
            set { m_lWMIClassID = value; }
        }

         public string Property
        {
            get { return m_strProperty; }
            set { m_strProperty = value; }
        }

         public bool IsDefault
        {
            get { return m_bIsDefault; }
            set { m_bIsDefault = value; }
        }

         public string RegKey
        {
            get { return m_strRegKey; }
            set { m_strRegKey = value; }
        }

         public string RegValue
        {
            get { return m_strRegValue; }
            set { m_strRegValue = value; }
        }

         public string Hash
        {
            get { return m_strHash; }
            set { m_strHash = value; }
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

            objBuilder.Append("WMIClassID");
            objBuilder.Append("=");
            objBuilder.Append(m_lWMIClassID);
            objBuilder.Append(";");

            objBuilder.Append("Property");
            objBuilder.Append("=");
            objBuilder.Append(m_strProperty);
            objBuilder.Append(";");

            objBuilder.Append("IsDefault");
            objBuilder.Append("=");
            objBuilder.Append(m_bIsDefault);
            objBuilder.Append(";");

            objBuilder.Append("RegKey");
            objBuilder.Append("=");
            // Null strings append nothing, so a null RegKey prints as "RegKey=;".
            objBuilder.Append(m_strRegKey);
            objBuilder.Append(";");

            objBuilder.Append("RegValue");
            objBuilder.Append("=");
            objBuilder.Append(m_strRegValue);
            objBuilder.Append(";");

            objBuilder.Append("Hash");
            objBuilder.Append("=");
            objBuilder.Append(m_strHash);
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

                // Exact run-time type only, so a subclass instance never equals a WMIProperty.
                if (!obj.GetType().Equals(typeof(WMIProperty)))
                {
                    return false;
                }

                //	cast as helper object
                WMIProperty objParam = (WMIProperty)obj;

                if (!objParam.m_lID.Equals(m_lID)) return false;
                if (!objParam.m_lWMIClassID.Equals(m_lWMIClassID)) return false;
                // Each string field is compared by calling Equals on the other object's value, so
                // a null in any of its four strings throws, and the empty catch below turns that
                // into false.
                if (!objParam.m_strProperty.Equals(m_strProperty)) return false;
                if (!objParam.m_bIsDefault.Equals(m_bIsDefault)) return false;
                if (!objParam.m_strRegKey.Equals(m_strRegKey)) return false;
                if (!objParam.m_strRegValue.Equals(m_strRegValue)) return false;
                if (!objParam.m_strHash.Equals(m_strHash)) return false;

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
            Serialize(new System.IO.BinaryWriter(stream));
        }

        public void Serialize(System.IO.BinaryWriter writer)
        {
            // The type name goes first so that Deserialize can reject a stream written by another
            // class. The seven fields follow as Int64, Int64, string, bool, string, string,
            // string.
            writer.Write(this.GetType().FullName);

            writer.Write(m_lID);
            writer.Write(m_lWMIClassID);
            // A null property name is written as "", which Deserialize cannot tell apart from a
            // real empty name.
            writer.Write(m_strProperty == null ? "" : m_strProperty);
            writer.Write(m_bIsDefault);
            writer.Write(m_strRegKey == null ? "" : m_strRegKey);
            writer.Write(m_strRegValue == null ? "" : m_strRegValue);
            writer.Write(m_strHash == null ? "" : m_strHash);

            // Flush pushes the bytes through to the stream; the writer is not disposed, so the
            // stream stays open.
            writer.Flush();
        }

        public WMIProperty Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }

        /// <summary>
        /// Returns a new object built from the stream; the instance this is called on is not
        /// changed.
        /// </summary>
        public WMIProperty Deserialize(System.IO.BinaryReader reader)
        {
            WMIProperty objParam = new WMIProperty();

            string strType = reader.ReadString();
            // A mismatching type name raises InvalidCastException before any field is read, so
            // nothing beyond the name is consumed.
            if (!typeof(WMIProperty).FullName.Equals(strType))
            {
                throw new System.InvalidCastException("Cannot cast " + strType + " to WMIProperty object");
            }

            objParam.m_lID = reader.ReadInt64();
            objParam.m_lWMIClassID = reader.ReadInt64();
            objParam.m_strProperty = reader.ReadString();
            // Reads must follow the write order exactly; because the stream holds no field names,
            // swapping any two here would misread every later field.
            objParam.m_bIsDefault = reader.ReadBoolean();
            objParam.m_strRegKey = reader.ReadString();
            objParam.m_strRegValue = reader.ReadString();
            objParam.m_strHash = reader.ReadString();

            return objParam;
        }

        #endregion ObjectSerializer

        #endregion Public Methods
    }
}
