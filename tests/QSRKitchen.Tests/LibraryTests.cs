/*
 * Checks the library's string helpers and ConfigUtility's readers. The first test compares journal
 * lines, and the others read settings from the test's App.config and from ConnectSmartNetwork.xml
 * beside the library assembly.
 */
using System;
using System.IO;
using System.Linq;
using Renrotec.QSRLibrary;
using Renrotec.QSRLibrary.Data;
using Xunit;

namespace QSRKitchen.Tests
{
    /// <summary>
    /// API's string helpers and ConfigUtility. In the worker's collection, since
    /// they share its journal and its ConnectSmartNetwork.xml.
    /// </summary>
    [Collection("Kitchen")]
    public class LibraryTests
    {
        [Fact]
        public void StringHelpersPassTheWholeNameToTheNativeCall()
        {
            var from = Kitchen.Journal().Length;

            // An accented letter, an emoji that needs two UTF-16 units and the № sign must all
            // reach the journal whole, neither cut nor replaced.
            API.SetCourseName(301, 1, "Entrée");
            API.SetCustomerName(301, 1, "Zoë 🍔 O'Brien");
            API.SetTableName(301, 1, "Terrasse № 5");

            // Filtering on check 301 leaves out the worker's own lines, which can land in the
            // journal between these calls.
            Assert.Equal(new[]
            {
                "SetCourseName checkNumber=301 course=1 name=Entrée",
                "SetCustomerName checkNumber=301 course=1 name=Zoë 🍔 O'Brien",
                "SetTableName checkNumber=301 course=1 name=Terrasse № 5",
            }, Kitchen.Journal().Skip(from).Where(l => l.Contains("checkNumber=301")));
        }

        [Fact]
        public void QueueNameComesFromTheSettingOrTheDefault()
        {
            Assert.Equal(@".\PRIVATE$\QSRKitchenTests", ConfigUtility.ReadQSRServiceInboxQueueName());

            // The new domain reads a config file that does not exist, so the setting is absent and
            // the default name is returned.
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = "none.config" };
            var domain = AppDomain.CreateDomain("WithoutSettings", null, setup);
            try
            {
                // The callback runs inside the other domain and cannot return a value, so it
                // stores the result as domain data for the next line to read.
                domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("queue", ConfigUtility.ReadQSRServiceInboxQueueName()));
                Assert.Equal(@".\PRIVATE$\QSRKitchen", domain.GetData("queue"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void HostAddressAndPortComeFromConnectSmartNetworkXml()
        {
            Assert.Equal("127.0.0.1", ConfigUtility.ReadQsrHostAddress());
            Assert.Equal(33040, ConfigUtility.ReadQsrHostPort());

            var file = Path.Combine(Path.GetDirectoryName(typeof(ConfigUtility).Assembly.Location), "ConnectSmartNetwork.xml");
            // With the file moved away, the readers fall back to an empty address and port 0; the
            // finally puts the file back because the worker shares it.
            File.Move(file, file + ".moved");
            try
            {
                Assert.Equal(string.Empty, ConfigUtility.ReadQsrHostAddress());
                Assert.Equal(0, ConfigUtility.ReadQsrHostPort());
            }
            finally
            {
                File.Move(file + ".moved", file);
            }
        }
    }
}
