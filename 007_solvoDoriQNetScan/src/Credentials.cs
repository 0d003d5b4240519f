/*
 * Carries a sign-in record for a target: the target string and its type ID, plus domain, user name
 * and password. Serialize writes the runtime type's full name, then the five fields in declaration
 * order, with each null string written as an empty string. Deserialize reads them back in the same
 * order, so a null field returns as an empty string rather than null. Equals compares all five
 * fields and GetHashCode combines the same five, tolerating nulls.
 */
using System;
using System.Text;

namespace solvoDor.iQNetScan
{
    public class Credentials
    {
        private string m_strTarget;
        private Int64 m_lTargetTypeID;
        private string m_strDomain;
        private string m_strUsername;
        private string m_strPassword;
        /// <summary>
        /// Leaves the strings null and TargetTypeID zero until they are set through the properties
        /// or by Deserialize.
        /// </summary>
        public Credentials()
        {
        }

        public Credentials(string Target, Int64 TargetTypeID, string Domain, string Username, string Password)
        {
            m_strTarget = Target;
            m_lTargetTypeID = TargetTypeID;
            m_strDomain = Domain;
            m_strUsername = Username;
            m_strPassword = Password;
        }

        public string Target
        {
            get
            {
                return m_strTarget;
            }
            set
            {
                m_strTarget = value;
            }
        }
        public Int64 TargetTypeID
        {
            get
            {
                return m_lTargetTypeID;
            }
            set
            {
                m_lTargetTypeID = value;
            }
        }
        public string Domain
        {
            get
            {
                return m_strDomain;
            }
            set
            {
                m_strDomain = value;
            }
        }
        public string Username
        {
            get
            {
                return m_strUsername;
            }
            set
            {
                m_strUsername = value;
            }
        }
        public string Password
        {
            get
            {
                return m_strPassword;
            }
            set
            {
                m_strPassword = value;
            }
        }
        
        /// <summary>
        /// Lists all five fields as name=value; pairs in declaration order, Password included; a
        /// null string appends nothing, leaving for example Domain=; in the text.
        /// </summary>
        public override string ToString()
		{
            System.Text.StringBuilder objSBuilder = new System.Text.StringBuilder();
            objSBuilder.Append("Target");
            objSBuilder.Append("=");
            objSBuilder.Append(m_strTarget);
            objSBuilder.Append(";");
            objSBuilder.Append("TargetTypeID");
            objSBuilder.Append("=");
            objSBuilder.Append(m_lTargetTypeID);
            objSBuilder.Append(";");
            objSBuilder.Append("Domain");
            objSBuilder.Append("=");
            objSBuilder.Append(m_strDomain);
            objSBuilder.Append(";");
            objSBuilder.Append("Username");
            objSBuilder.Append("=");
            objSBuilder.Append(m_strUsername);
            objSBuilder.Append(";");
            objSBuilder.Append("Password");
            objSBuilder.Append("=");
            objSBuilder.Append(m_strPassword);
            objSBuilder.Append(";");

			return objSBuilder.ToString();	
		}

		/// <summary>
		/// Requires the exact Credentials type; the comparisons run field by field and stop at the
		/// first difference, and any exception thrown along the way is swallowed into a false
		/// result.
		/// </summary>
		public override bool Equals(object obj) 
		{
			try
			{
				if (obj == null)
				{
					return false;
				}

				if (!obj.GetType().Equals(typeof(Credentials)))
				{
					return false;
				}

				Credentials objData = (Credentials)obj;
            
                    if(!objData.m_strTarget.Equals(m_strTarget))
                {
                    return false;
                }
            
                if(!objData.m_lTargetTypeID.Equals(m_lTargetTypeID))
                {
                    return false;
                }
            
                    if(!objData.m_strDomain.Equals(m_strDomain))
                {
                    return false;
                }
            
                    if(!objData.m_strUsername.Equals(m_strUsername))
                {
                    return false;
                }
            
                    if(!objData.m_strPassword.Equals(m_strPassword))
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

		/// <summary>
		/// Folds each field into a running value with the 17/31 scheme, using 0 for a null string;
		/// unchecked lets the products wrap instead of throwing. With every string null and
		/// TargetTypeID 0 the steps give 527, 16337, 506447, 15699857 and finally 486695567.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				int nHash = 17;
				nHash = nHash * 31 + (m_strTarget == null ? 0 : m_strTarget.GetHashCode());
				nHash = nHash * 31 + m_lTargetTypeID.GetHashCode();
				nHash = nHash * 31 + (m_strDomain == null ? 0 : m_strDomain.GetHashCode());
				nHash = nHash * 31 + (m_strUsername == null ? 0 : m_strUsername.GetHashCode());
				nHash = nHash * 31 + (m_strPassword == null ? 0 : m_strPassword.GetHashCode());
				return nHash;
			}
		}

        public void Serialize(System.IO.Stream stream)
        {
            Serialize(new System.IO.BinaryWriter(stream));
        }
        /// <summary>
        /// BinaryWriter rejects null strings, hence the empty substitutes; each string goes out
        /// with a length prefix so the reader can split fields without delimiters, and this order
        /// is the contract Deserialize relies on.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            // Serialize the Type
            writer.Write(this.GetType().FullName);
            writer.Write(m_strTarget == null ? "" : m_strTarget);
            writer.Write(m_lTargetTypeID);
            writer.Write(m_strDomain == null ? "" : m_strDomain);
            writer.Write(m_strUsername == null ? "" : m_strUsername);
            writer.Write(m_strPassword == null ? "" : m_strPassword);
            writer.Flush();
        }

        public Credentials Deserialize(System.IO.Stream stream)
        {
            return Deserialize(new System.IO.BinaryReader(stream));
        }
        /// <summary>
        /// Returns a fresh object and leaves this one untouched; the type name must equal the
        /// Credentials full name or InvalidCastException is thrown, and a stream cut short surfaces
        /// as EndOfStreamException from the reader.
        /// </summary>
        public Credentials Deserialize(System.IO.BinaryReader reader)
        {
            Credentials objRet = new Credentials();
            string strClassName = reader.ReadString();
            if (!typeof(Credentials).FullName.Equals(strClassName))
            {
                throw new InvalidCastException("Cannot cast " + strClassName + " to Credentials object");
            }
            objRet.m_strTarget = reader.ReadString();
            objRet.m_lTargetTypeID = reader.ReadInt64();
            objRet.m_strDomain = reader.ReadString();
            objRet.m_strUsername = reader.ReadString();
            objRet.m_strPassword = reader.ReadString();
            return objRet;
        }
    } 
}
