/*
 * Groups fixed defaults for the network base port, host address, network XML file name and a
 * message queue path.
 */
namespace Renrotec.QSRLibrary
{
    public struct Constants
    {
        public const int DefaultBasePort = 33040;
        public const string DefaultIpAddress = "";
        public const string XmlNetworkFile = "ConnectSmartNetwork.xml";
        public const string KitchenServiceInbox = @".\Private$\KitchenServiceInbox";
    }
}
