/*
 * Holds one link between a software record and a machine, identified by a software ID and a
 * machine ID, with an optional name for when only the name is known. ToString and Equals look only
 * at the two IDs. Serialize writes the full type name and then both IDs as 64-bit integers.
 * Deserialize checks the type name and reads the IDs back in that order into a new object, so the
 * name is not carried through a stream and comes back null.
 */
namespace solvoDor.iQNetScan
{
    using System;
    using System.IO;
    using System.Text;

     public class InstalledSoftware
    {
        #region Properties

        private long m_lSoftwareID;

        private long m_lMachineID;

        private string m_strSoftwareName;

        #endregion Properties

        #region Constructors

         public InstalledSoftware()
        {

        }

         public InstalledSoftware(
            long SoftwareID,
            long MachineID)
        {
            m_lSoftwareID = SoftwareID;
            m_lMachineID = MachineID;
        }

         /// <summary>
         /// A software found on a machine by name, before its software ID is known.
         /// </summary>
         public InstalledSoftware(
            string SoftwareName,
            long MachineID)
        {
            m_strSoftwareName = SoftwareName;
            m_lMachineID = MachineID;
        }

        #endregion Constructors

        #region Accessors

         public long SoftwareID
        {
            get { return m_lSoftwareID; }
            set { m_lSoftwareID = value; }
        }

         public long MachineID
        {
            get { return m_lMachineID; }
            set { m_lMachineID = value; }
        }

         public string SoftwareName
        {
            get { return m_strSoftwareName; }
            set { m_strSoftwareName = value; }
        }

        #endregion Accessors

        #region Public Methods

        /// <summary>
        /// Gives text such as "SoftwareID=7;MachineID=3;", with every field ending in a semicolon;
        /// the name is not included.
        /// </summary>
        public override string ToString()
        {

            StringBuilder objBuilder = new StringBuilder();

            objBuilder.Append("SoftwareID");
            objBuilder.Append("=");
            objBuilder.Append(m_lSoftwareID);
            objBuilder.Append(";");

            objBuilder.Append("MachineID");
            objBuilder.Append("=");
            objBuilder.Append(m_lMachineID);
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

                // Needs the exact run-time type, so a subclass instance is never equal to an
                // InstalledSoftware even when the IDs match.
                if (!obj.GetType().Equals(typeof(InstalledSoftware)))
                {
                    return false;
                }

                //	cast as helper object
                InstalledSoftware objParam = (InstalledSoftware)obj;

                // Only the IDs decide equality: two objects with the same IDs but different names
                // are equal.
                if (!objParam.m_lSoftwareID.Equals(m_lSoftwareID)) return false;
                if (!objParam.m_lMachineID.Equals(m_lMachineID)) return false;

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
            // The new BinaryWriter is not disposed, so the caller's stream stays open after the
            // call.
            Serialize(new System.IO.BinaryWriter(stream));
        }

        public void Serialize(System.IO.BinaryWriter writer)
        {
            // The type name is written first as a length-prefixed string, and Deserialize checks
            // it before reading anything else. The fields after it must be read in the same order
            // they are written here.
            writer.Write(this.GetType().FullName);

            writer.Write(m_lSoftwareID);
            writer.Write(m_lMachineID);

            writer.Flush();
        }

        public InstalledSoftware Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }

        /// <summary>
        /// Builds and returns a new object; the instance this is called on is left unchanged.
        /// </summary>
        public InstalledSoftware Deserialize(System.IO.BinaryReader reader)
        {
            InstalledSoftware objParam = new InstalledSoftware();

            string strType = reader.ReadString();
            // A stream that starts with another class's type name, such as the one MachineScans
            // writes, is refused with InvalidCastException before any ID is read.
            if (!typeof(InstalledSoftware).FullName.Equals(strType))
            {
                throw new System.InvalidCastException("Cannot cast " + strType + " to InstalledSoftware object");
            }

            objParam.m_lSoftwareID = reader.ReadInt64();
            objParam.m_lMachineID = reader.ReadInt64();

            return objParam;
        }

        #endregion ObjectSerializer

        #endregion Public Methods
    }
}
