/*
 * Keeps the application's configuration file in memory as an XML document and reads and writes
 * appSettings add entries in it by key. The static constructor loads the file, retrying up to
 * Retry times, and starts a watcher that sets Dirty when the file's last-write time changes. Every
 * lookup and edit first goes through KeyExists, then locks xmlDoc while it scans
 * configuration/appSettings, and each successful write saves the whole document back to the same
 * file. Reading a missing key stores its default value in the file, so the typed properties and
 * helpers at the end create their entries on first read.
 */
using System;
using System.Web;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Configuration;

namespace solvoDor
{
    public class Config
    {
        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private Config()
        {
        }

        static Config()
        {
            // Any failure here is traced rather than thrown, so later calls work on whatever the
            // document holds, possibly nothing.
            try
            {
                if(xmlDoc == null)
                {
                    xmlDoc = new ConfigXmlDocument();
                }

                if(watcher == null)
                {
                    watcher = new FileSystemWatcher();              
                    watcher.IncludeSubdirectories = false;
                    watcher.Path = Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                    watcher.Filter = Path.GetFileName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                    watcher.EnableRaisingEvents = true;
                    watcher.NotifyFilter = NotifyFilters.LastWrite;
                    watcher.Changed += new FileSystemEventHandler(watcher_Changed);                    
                }

                if(Dirty)
                {
                    // The document itself is the lock object for every method in this class, so
                    // loading cannot interleave with a scan or edit.
                    lock(xmlDoc)
                    {
                        // x is advanced inside the try, so each attempt counts whether Load throws
                        // or not. With Retry 3, two failed loads and then a success leave Dirty
                        // false after the third pass, while three failures end the loop with Dirty
                        // still true.
                        for(int x=0;x<Retry && Dirty;)
                        {
                            try
                            {
                                x++;
                                xmlDoc.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                                Dirty = false;
                            }catch(Exception) {}
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to add load configuration, " + ex);
            }
        }

        static TraceSwitch m_switchLogging = new TraceSwitch("LogTrace","Indicating the level of program logging");
        private static ConfigXmlDocument xmlDoc = null;
        private static FileSystemWatcher watcher = null;
        /// <summary>
        /// Starts true so the static constructor performs the first load; watcher_Changed sets it
        /// back to true.
        /// </summary>
        private static bool Dirty = true;
        /// <summary>
        /// Maximum number of load attempts in the static constructor.
        /// </summary>
        private static int Retry = 3;

        /// <summary>
        /// Runs on a watcher thread and only sets the flag; the load loop itself is in the static
        /// constructor.
        /// </summary>
        private static void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                Dirty = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to add load configuration, " + ex);
            }
        }
        /// <summary>
        /// Appends an add element with key and value attributes under appSettings and saves.
        /// Returns false without writing if the key already exists or if anything throws. The
        /// nested KeyExists call re-enters the xmlDoc lock on the same thread, which C# lock
        /// (Monitor) allows.
        /// </summary>
        private static bool AddKey(string name, string strValue)
        {
            bool result = false;
            lock (xmlDoc)
            {
                try
                {
                    XmlNode oNode = xmlDoc.SelectSingleNode("configuration/appSettings");
                    if (KeyExists(name))
                    {
                        return false;
                    }
                    else
                    {
                        XmlElement oElem1;
                        oElem1 = xmlDoc.CreateElement("add");
                        oElem1.Attributes.Append(xmlDoc.CreateAttribute("key"));
                        oElem1.Attributes.Append(xmlDoc.CreateAttribute("value"));
                        oElem1.Attributes["key"].Value = name;
                        oElem1.Attributes["value"].Value = strValue;
                        oNode.AppendChild(oElem1);
                    }
                    xmlDoc.Save(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                    result = true;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Unable to add new key to configuration, " + ex);
                }
            }
            return result;
        }

        public static string GetValue(string name)
        {
            return GetValue(name, "");
        }

        /// <summary>
        /// Returns the stored value, or defaultValue when the key is absent, and in that case also
        /// writes defaultValue into the file. For example, the first GetValue("dbType") stores
        /// dbType with an empty value and returns an empty string, and later reads then find the
        /// key.
        /// </summary>
        public static string GetValue(string name, string defaultValue)
        {
            string result = "";
            if (!KeyExists(name))
            {
                result = defaultValue;
                SetValue(name, defaultValue);
            }
            else
            {
                lock (xmlDoc)
                {
                    try
                    {
                        XmlNode oNode = xmlDoc.SelectSingleNode("configuration/appSettings");
                        // Linear scan of the child nodes: comments and other non-element nodes are
                        // skipped, and the first element whose key matches wins.
                        foreach (XmlNode oElem in oNode)
                        {
                            if (oElem.NodeType == XmlNodeType.Element)
                            {
                                if (oElem.Attributes["key"].Value == name)
                                {
                                    result = oElem.Attributes["value"].Value;
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Unable to add update key to configuration, " + ex);
                    }
                }
            }
            return result;
        }

        public static bool SetValue(string name, string value)
        {
            return UpdateKey(name,value);
        }
        /// <summary>
        /// Adds the key when it is absent, otherwise overwrites the value of the first matching
        /// element; returns true only after a successful save.
        /// </summary>
        private static bool UpdateKey(string name, string value)
        {
            bool result = false;
            if(!KeyExists(name))
            {
                result = AddKey(name,value);
            }else
            {
                lock (xmlDoc)
                {
                    try
                    {
                        XmlNode oNode = xmlDoc.SelectSingleNode("configuration/appSettings");
                        foreach (XmlNode oElem in oNode)
                        {
                            if (oElem.NodeType == XmlNodeType.Element)
                            {
                                if (oElem.Attributes["key"].Value == name)
                                {
                                    oElem.Attributes["value"].Value = value;
                                    break;
                                }
                            }
                        }
                        // Saving rewrites the whole document to disk, and because the watcher
                        // monitors that file, each save also raises Changed and sets Dirty.
                        xmlDoc.Save(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Unable to add update key to configuration, " + ex);
                    }
                }
            }
            return result;

        }
        /// <summary>
        /// Reports false when the appSettings section is missing or the scan throws, because the
        /// exception is caught and traced.
        /// </summary>
        private static bool KeyExists(string name)
        {
            bool result = false;
            lock (xmlDoc)
            {
                try
                {
                    XmlNode oNode = xmlDoc.SelectSingleNode("configuration/appSettings");
                    foreach (XmlNode oElem in oNode)
                    {
                        if (oElem.NodeType == XmlNodeType.Element)
                        {
                            if (oElem.Attributes["key"].Value == name)
                            { result = true; break; }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Unable to validate configuration key, " + ex);
                }
            }
            return result;
        }       

        /// <summary>
        /// Each dbType and dbParam property maps straight to an appSettings key of the same name;
        /// getters return an empty string when unset and store that empty entry.
        /// </summary>
        public static string dbType
        {
            get { return GetValue("dbType"); }
            set { SetValue("dbType", value); }
        }

        public static string dbParam1
        {
            get { return GetValue("dbParam1"); }
            set { SetValue("dbParam1", value); }
        }

        public static string dbParam2
        {
            get { return GetValue("dbParam2"); }
            set { SetValue("dbParam2", value); }
        }

        public static string dbParam3
        {
            get { return GetValue("dbParam3"); }
            set { SetValue("dbParam3", value); }
        }

        public static string dbParam4
        {
            get { return GetValue("dbParam4"); }
            set { SetValue("dbParam4", value); }
        }

        /// <summary>
        /// An empty or missing Password entry yields a built-in fallback. Because GetValue stores
        /// an empty default, the file keeps an empty Password until SetPassword writes one.
        /// </summary>
        public static string GetPassword()
        {
            string result = GetValue("Password");
            if (result == null || result == "")
            {
                // password not programmed, set default password
                result = "DEFAULT_PASSWORD_PLACEHOLDER";
            }
            return result;
        }

        public static bool SetPassword(string newPassword)
        {
            return SetValue("Password", newPassword);
        }

        /// <summary>
        /// The key is the application name plus " Port". GetPort("Web", 8080) reads "Web Port" and,
        /// when it is unset, stores an empty entry and returns "8080".
        /// </summary>
        public static string GetPort(string application, int default_port)
        {
            string result = GetValue(application + " Port");
            if (result == null || result == "")
            {
                // port not programmed, use default port
                result = default_port.ToString();
            }
            return result;
        }

        /// <summary>
        /// Stores the port as its decimal string under the same key GetPort reads.
        /// </summary>
        public static bool SetPort(string application, int port)
        {
            return SetValue(application + " Port", port.ToString());
        }
    }
}
