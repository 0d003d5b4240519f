/*
 * Records that a machine took part in a scan, as a pair of machine ID and scan ID. ToString,
 * Equals and GetHashCode all use exactly those two values, so equal objects get equal hash codes.
 * Serialize writes the full type name and then both IDs as 64-bit integers. Deserialize checks the
 * type name and reads them back in that order into a new object.
 */
namespace solvoDor.iQNetScan
{
    using System;
    using System.IO;
    using System.Text;

     public class MachineScans
    {
        #region Properties

        private long m_lMachineID;

        private long m_lScanID;

        #endregion Properties

        #region Constructors

         public MachineScans()
        {

        }

         public MachineScans(
            long MachineID,
            long ScanID)
        {
            m_lMachineID = MachineID;
            m_lScanID = ScanID;
        }

        #endregion Constructors

        #region Accessors

         public long MachineID
        {
            get { return m_lMachineID; }
            set { m_lMachineID = value; }
        }

         public long ScanID
        {
            get { return m_lScanID; }
            set { m_lScanID = value; }
        }

        #endregion Accessors

        #region Public Methods

        public override string ToString()
        {

            StringBuilder objBuilder = new StringBuilder();

            objBuilder.Append("MachineID");
            objBuilder.Append("=");
            objBuilder.Append(m_lMachineID);
            objBuilder.Append(";");

            objBuilder.Append("ScanID");
            objBuilder.Append("=");
            objBuilder.Append(m_lScanID);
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

                // An exact run-time type match is required, so subclass instances never compare
                // equal.
                if (!obj.GetType().Equals(typeof(MachineScans)))
                {
                    return false;
                }

                //	cast as helper object
                MachineScans objParam = (MachineScans)obj;

                if (!objParam.m_lMachineID.Equals(m_lMachineID)) return false;
                if (!objParam.m_lScanID.Equals(m_lScanID)) return false;

                return true;
            }
            catch
            {}

            return false;
        }

        public override int GetHashCode()
        {
            // The scan ID hash is scaled by 397 before the XOR so that swapped values rarely
            // collide. MachineID 5 with ScanID 2 gives 5 ^ 794 = 799, while MachineID 2 with
            // ScanID 5 gives 2 ^ 1985 = 1987.
            return m_lMachineID.GetHashCode() ^ (m_lScanID.GetHashCode() * 397);
        }

        #region ObjectSerializer

        public void Serialize(System.IO.Stream stream)
        {
            // The BinaryWriter is not disposed, so the stream stays open; the Flush in the writer
            // overload pushes the bytes through.
            Serialize(new System.IO.BinaryWriter(stream));
        }

        public void Serialize(System.IO.BinaryWriter writer)
        {
            writer.Write(this.GetType().FullName);

            writer.Write(m_lMachineID);
            writer.Write(m_lScanID);

            writer.Flush();
        }

        public MachineScans Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }

        public MachineScans Deserialize(System.IO.BinaryReader reader)
        {
            MachineScans objParam = new MachineScans();

            // The leading type name must match this class's full name, or InvalidCastException is
            // thrown before either ID is read.
            string strType = reader.ReadString();
            if (!typeof(MachineScans).FullName.Equals(strType))
            {
                throw new System.InvalidCastException("Cannot cast " + strType + " to MachineScans object");
            }

            objParam.m_lMachineID = reader.ReadInt64();
            objParam.m_lScanID = reader.ReadInt64();

            return objParam;
        }

        #endregion ObjectSerializer

        #endregion Public Methods
    }
}
