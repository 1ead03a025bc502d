using System.IO;
using System.Xml;

namespace Renrotec.QSRLibrary
{
    #region using directives
    using System.Configuration;
    using System.Reflection;
    using log4net;
    #endregion

    /// <summary>
    /// This utility class provides several methods 
    /// to get configuration from ConnectSmartNetwork.xml and App.config file.
    /// </summary>
    public static class ConfigUtility
    {
        /// <summary>
        /// Logger for this class
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("KitchenManager");


        /// <summary>
        /// Gets the name of the managed KitchenQueue for QSRService
        /// </summary>
        /// <returns>The name of the managed KitchenQueue</returns>
        public static string ReadQSRServiceInboxQueueName()
        {
            // If the app setting is missing or empty, this falls back to the local private queue
            // name. The result is never null or empty.
            string queueName = ConfigurationManager.AppSettings["QSRKitchenAdapterQueue"];
            if (string.IsNullOrEmpty(queueName))
                queueName = @".\PRIVATE$\QSRKitchen";

            return queueName;
        }



        /// <summary>
        /// Read Qsr host address from ConnectSmartNetwork.xml config file
        /// </summary>
        /// <returns></returns>
        public static string ReadQsrHostAddress()
        {
            // Returns an empty string when the file is absent, unparseable, or has no IpAddress
            // element. Callers must treat an empty result as "not configured".
            string ipAddress = string.Empty;
            // The config file is looked up beside the assembly, and not in the working directory.
            // Location is the assembly's local path.
            string xmlnetworkfile =
                Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ConnectSmartNetwork.xml");
            if (File.Exists(xmlnetworkfile))
            {
                XmlNodeList xmlnode = null;
                XmlDocument thisDocument = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                thisDocument.XmlResolver = null;
                try
                {
                    thisDocument.Load(xmlnetworkfile);
                    xmlnode = thisDocument.GetElementsByTagName("IpAddress");

                    if (xmlnode != null && xmlnode.Count > 0)
                    {
                        // Only the first IpAddress element anywhere in the document is used,
                        // trimmed of whitespace.
                        ipAddress = xmlnode[0].InnerText.Trim();
                    }
                }
                catch (XmlException ex)
                {
                    Log.Error(ex);
                }
            }
            return ipAddress;

        }

        /// <summary>
        /// Read Qsr host port from ConnectSmartNetwork.xml config file
        /// </summary>
        /// <returns></returns>
        public static ushort ReadQsrHostPort()
        {
            // Returns 0 when the file is missing or has no BasePort. Callers must map 0 to a
            // default such as Constants.DefaultBasePort.
            ushort basePort = 0;
            string xmlnetworkfile =
                Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ConnectSmartNetwork.xml");
            if (File.Exists(xmlnetworkfile))
            {
                XmlNodeList xmlnode = null;
                XmlDocument thisDocument = new XmlDocument();
                thisDocument.XmlResolver = null;
                try
                {
                    thisDocument.Load(xmlnetworkfile);
                    xmlnode = thisDocument.GetElementsByTagName("BasePort");

                    if (xmlnode != null && xmlnode.Count > 0)
                    {
                        // Only XmlException is caught. A non-numeric value, or one outside
                        // 0–65535, makes ushort.Parse throw FormatException or OverflowException,
                        // and that escapes to the caller. The inner text is not trimmed first,
                        // though ushort.Parse allows surrounding whitespace by default.
                        basePort = ushort.Parse(xmlnode[0].InnerText);
                    }
                }
                catch (XmlException ex)
                {
                    Log.Error(ex);
                }
            }
            return basePort;
        }
    }
}
