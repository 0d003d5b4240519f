/*
 * Command-line tool that sets one appSettings entry in an XML config file, where args[0] is the
 * file path, args[1] the key and args[2] the value. It overwrites the value of the first matching
 * entry, or appends a new add element if none matches. The value is encrypted when the key is
 * "dbParam4". The file is saved to the same path, returning 0, or an error dialog is shown and 1
 * is returned.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using System.Xml;
using solvoDor.Common.Tools;
namespace solvoDor.ConfigurationManager
{
    public class ConfigurationManager
    {
        [STAThread]
        static int Main(string[] args)
        {
            try
            {
                ConfigXmlDocument xd = new ConfigXmlDocument();
                xd.Load(args[0]);

                bool found = false;
                XmlNode appSettings = xd.SelectSingleNode("configuration/appSettings");
                foreach(XmlNode setting in appSettings)
                {
                    // Skips comments, whitespace and elements without a key attribute.
                    if(setting.Attributes == null || setting.Attributes["key"] == null)
                        continue;
                    if(setting.Attributes["key"].Value == args[1])
                    {
                        // A matched element without a value attribute throws here, which the catch
                        // below turns into exit code 1.
                        setting.Attributes["value"].Value = (args[1] == "dbParam4" ? Encryption.Encrypt(args[2]) : args[2]);
                        found = true;
                        break;
                    }
                }

                if(!found)
                {
                    XmlNode add = xd.CreateElement("add");
                    add.Attributes.Append(xd.CreateAttribute("key"));
                    add.Attributes.Append(xd.CreateAttribute("value"));
                    add.Attributes["key"].Value = args[1];
                    add.Attributes["value"].Value = (args[1] == "dbParam4" ? Encryption.Encrypt(args[2]) : args[2]);
                    appSettings.AppendChild(add);
                }

                xd.Save(args[0]);
                return 0;
            }
            catch(Exception ex )
            {
                MessageBox.Show("Unable to set value of AppSetting. " + ex.Message, "Error setting config values", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 1;
            }
        }
    }
}
