/*
 * Holds one key and value pair of text settings. Equals compares both strings and GetHashCode
 * combines both, so equal settings hash alike. Serialize writes the full type name and then the
 * key and value, with null turned into an empty string. Deserialize checks the type name and reads
 * the two strings back into a new object.
 */
namespace solvoDor.iQNetScan
{
    using System;
    using System.IO;
    using System.Text;

     public class Setting
    {
        #region Properties

        private string m_strParamKey;

        private string m_strParamValue;

        #endregion Properties

        #region Constructors

         public Setting()
        {

        }

         public Setting(
            string ParamKey,
            string ParamValue)
        {
            m_strParamKey = ParamKey;
            m_strParamValue = ParamValue;
        }

        #endregion Constructors

        #region Accessors

         public string ParamKey
        {
            get { return m_strParamKey; }
            set { m_strParamKey = value; }
        }

         public string ParamValue
        {
            get { return m_strParamValue; }
            set { m_strParamValue = value; }
        }

        #endregion Accessors

        #region Public Methods

        public override string ToString()
        {

            StringBuilder objBuilder = new StringBuilder();

            objBuilder.Append("ParamKey");
            objBuilder.Append("=");
            // A null key or value appends nothing, giving "ParamKey=;ParamValue=;" when both are
            // null.
            objBuilder.Append(m_strParamKey);
            objBuilder.Append(";");

            objBuilder.Append("ParamValue");
            objBuilder.Append("=");
            objBuilder.Append(m_strParamValue);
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

                if (!obj.GetType().Equals(typeof(Setting)))
                {
                    return false;
                }

                //	cast as helper object
                Setting objParam = (Setting)obj;

                // Calls Equals on the other object's strings, so a null key or value there throws,
                // and the empty catch below turns that into false.
                if (!objParam.m_strParamKey.Equals(m_strParamKey)) return false;
                if (!objParam.m_strParamValue.Equals(m_strParamValue)) return false;

                return true;
            }
            catch
            {}

            return false;
        }

        public override int GetHashCode()
        {
            // Computes key hash × 31 + value hash, with a null field adding 0, so the result is 0
            // when both are null. unchecked lets the product wrap rather than throw.
            return unchecked((m_strParamKey == null ? 0 : m_strParamKey.GetHashCode()) * 31 + (m_strParamValue == null ? 0 : m_strParamValue.GetHashCode()));
        }

        #region ObjectSerializer

        public void Serialize(System.IO.Stream stream)
        {
            Serialize(new System.IO.BinaryWriter(stream));
        }

        public void Serialize(System.IO.BinaryWriter writer)
        {
            writer.Write(this.GetType().FullName);

            // A null key or value is written as "", so a setting with a null value reads back with
            // an empty value.
            writer.Write(m_strParamKey == null ? "" : m_strParamKey);
            writer.Write(m_strParamValue == null ? "" : m_strParamValue);

            writer.Flush();
        }

        public Setting Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }

        public Setting Deserialize(System.IO.BinaryReader reader)
        {
            Setting objParam = new Setting();

            string strType = reader.ReadString();
            // The type name must match exactly, or InvalidCastException is thrown before either
            // string is read.
            if (!typeof(Setting).FullName.Equals(strType))
            {
                throw new System.InvalidCastException("Cannot cast " + strType + " to Setting object");
            }

            objParam.m_strParamKey = reader.ReadString();
            objParam.m_strParamValue = reader.ReadString();

            return objParam;
        }

        #endregion ObjectSerializer

        #endregion Public Methods
    }
}
