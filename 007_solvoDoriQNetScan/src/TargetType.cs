/*
 * Holds one target type as an ID and a name. Equals compares both, and GetHashCode XORs their
 * hashes. Serialize writes the full type name, then the ID and the name. Deserialize checks the
 * type name and reads the two fields back in the same order into a new object.
 */
namespace solvoDor.iQNetScan
{
    using System;
    using System.IO;
    using System.Text;

     public class TargetType
    {
        #region Properties

        private long m_lID;

        private string m_strName;

        #endregion Properties

        #region Constructors

         public TargetType()
        {

        }

         public TargetType(
            long ID,
            string Name)
        {
            m_lID = ID;
            m_strName = Name;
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

                // Exact run-time type only, so a subclass instance is never equal.
                if (!obj.GetType().Equals(typeof(TargetType)))
                {
                    return false;
                }

                //	cast as helper object
                TargetType objParam = (TargetType)obj;

                if (!objParam.m_lID.Equals(m_lID)) return false;
                // Calls Equals on the other object's name, so a null name there throws, and the
                // empty catch below turns that into false.
                if (!objParam.m_strName.Equals(m_strName)) return false;

                return true;
            }
            catch
            {}

            return false;
        }

        public override int GetHashCode()
        {
            // XORs the two hashes, with a null name adding 0, so ID 3 with a null name hashes to
            // 3.
            return m_lID.GetHashCode() ^ (m_strName == null ? 0 : m_strName.GetHashCode());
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
            // A null name is stored as "" and comes back as an empty string.
            writer.Write(m_strName == null ? "" : m_strName);

            writer.Flush();
        }

        public TargetType Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }

        public TargetType Deserialize(System.IO.BinaryReader reader)
        {
            TargetType objParam = new TargetType();

            string strType = reader.ReadString();
            // Anything other than this class's full type name at the start raises
            // InvalidCastException before the ID is read.
            if (!typeof(TargetType).FullName.Equals(strType))
            {
                throw new System.InvalidCastException("Cannot cast " + strType + " to TargetType object");
            }

            objParam.m_lID = reader.ReadInt64();
            objParam.m_strName = reader.ReadString();

            return objParam;
        }

        #endregion ObjectSerializer

        #endregion Public Methods
    }
}
