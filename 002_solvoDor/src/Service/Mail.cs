/*
 * Wraps a mail message so a caller can set the SMTP server, port, credentials and reply address as
 * public fields, attach files, and then call Send. Send copies those fields into the message's
 * headers and configuration fields before handing the message to SmtpMail. The fields are read
 * only when Send runs, so they must be set before calling it.
 */
using System;
using System.Web;
using System.Web.Mail;

namespace solvoDor.Service
{
    /// <summary>
    /// Enhanced Mail Class to provide additional functionality over System.Web.Mail.MailMessage
    /// </summary>
    internal class Mail : MailMessage
    {
        public string smtpServer = "";
        public string smtpUsername = "";
        public string smtpPassword = "";
        public int smtpServerPort = 0;
        public string ReplyTo = "";

        /// <summary>
        /// Constructor
        /// </summary>
        public Mail()
        {
            
        }

        /// <summary>
        /// Sends an Email Message using the properties provided.
        /// </summary>
        public bool Send()
        {
            bool bReturn = false;
            try
            {
                // An empty or whitespace-only server name is rejected before any header or field
                // is written.
                if ((smtpServer == null) || (smtpServer.Trim().Length < 1))
                    throw new Exception("Invalid SMTP Server");

                // The body is always sent as HTML, replacing any format the caller set.
                this.BodyFormat = System.Web.Mail.MailFormat.Html;
                if ((ReplyTo != null) && (ReplyTo.Length > 0))
                    this.Headers["Reply-To"] = ReplyTo;

                this.Fields["http://schemas.microsoft.com/cdo/configuration/smtpserver"] = smtpServer;
                // A port of zero or less leaves the port field unset.
                if (smtpServerPort > 0)
                    this.Fields["http://schemas.microsoft.com/cdo/configuration/smtpserverport"] = smtpServerPort;

                // A non-empty user name turns on authenticated sending with the stored password;
                // otherwise authentication is switched off.
                if (smtpUsername.Length > 0)
                {
                    this.Fields["http://schemas.microsoft.com/cdo/configuration/smtpauthenticate"] = 1;    // Basic
                    this.Fields["http://schemas.microsoft.com/cdo/configuration/sendusing"] = 2;       // Port
                    this.Fields["http://schemas.microsoft.com/cdo/configuration/sendusername"] = smtpUsername;
                    this.Fields["http://schemas.microsoft.com/cdo/configuration/sendpassword"] = smtpPassword;
                }
                else
                    this.Fields["http://schemas.microsoft.com/cdo/configuration/smtpauthenticate"] = 0;    // Anonymous

                // SmtpServer is a static property, so this value is shared by every send in the
                // process.
                SmtpMail.SmtpServer = smtpServer;
                SmtpMail.Send(this);
                bReturn = true;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown, so callers get an exception rather than a false result.
                throw ex;
            }

            return (bReturn);
        }

        /// <summary>
        /// Adds a single Attachment
        /// </summary>
        public void AddAttachment(string filePath)
        {
            // Each call appends one more attachment, so adding the same path twice gives two
            // attachments.
            MailAttachment attachment = new MailAttachment(filePath);
            this.Attachments.Add(attachment);
        }

    }
}
