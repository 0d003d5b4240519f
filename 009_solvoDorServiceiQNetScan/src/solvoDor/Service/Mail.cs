/*
 * Sends an HTML mail message through System.Web.Mail using a configured SMTP server, an optional
 * port and an optional login. It can also add a Reply-To header and file attachments.
 */
using System;
using System.Web.Mail;


namespace solvoDor.Service
{
	/// <summary>
	/// Summary description for Mail.
	/// </summary>
    public class Mail : MailMessage
	{
		public string smtpServer = "";
		public string smtpUsername = "";
		public string smtpPassword = "";
		public int smtpServerPort = 0;

        public string ReplyTo = "";

		public Mail()
		{
		}

		/// <summary>
		/// Throws if no server is set; otherwise it forces HTML format, writes the CDO
		/// configuration fields and sends. Any failure is rethrown, so the method either returns
		/// true or throws.
		/// </summary>
		public bool Send()
		{
            bool bReturn = false;
            try
            {
                if (smtpServer == null || smtpServer.Trim().Length < 1)
                {
                    throw new Exception("Invalid SMTP Server");
                }

                base.BodyFormat = MailFormat.Html;

                if (ReplyTo != null && ReplyTo.Length > 0)
                {
                    base.Headers["Reply-To"] = ReplyTo;
                }

                base.Fields["http://schemas.microsoft.com/cdo/configuration/smtpserver"] = smtpServer;
                if (smtpServerPort > 0)
                {
                    base.Fields["http://schemas.microsoft.com/cdo/configuration/smtpserverport"] = smtpServerPort;
                }
                // A non-empty user name turns on SMTP authentication with the user name and
                // password; otherwise authentication is turned off.
                if (smtpUsername.Length > 0)
                {
                    base.Fields["http://schemas.microsoft.com/cdo/configuration/smtpauthenticate"] = 1;
                    base.Fields["http://schemas.microsoft.com/cdo/configuration/sendusing"] = 2;
                    base.Fields["http://schemas.microsoft.com/cdo/configuration/sendusername"] = smtpUsername;
                    base.Fields["http://schemas.microsoft.com/cdo/configuration/sendpassword"] = smtpPassword;
                }
                else
                {
                    base.Fields["http://schemas.microsoft.com/cdo/configuration/smtpauthenticate"] = 0;
                }
                // SmtpMail.SmtpServer is static, so this value is shared with every other sender
                // in the process.
                SmtpMail.SmtpServer = smtpServer;
                SmtpMail.Send(this);
                bReturn = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bReturn;
		}

		/// <summary>
		/// Wraps the file at the given path in a MailAttachment and adds it to the message.
		/// </summary>
		public void AddAttachment(string filePath)
		{
			MailAttachment m = new MailAttachment(filePath);
			base.Attachments.Add(m);
		}
	}
}
