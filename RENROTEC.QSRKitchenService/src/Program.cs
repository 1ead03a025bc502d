/*
 * Entry point of the service. It configures log4net from a log4net.config file beside the
 * executable and makes sure the QSR data and log folders exist, with QsrPOSi.xml copied into the
 * data folder. It then hands control to the service controller with one BackgroundService.
 */
namespace RENROTEC.QSRKitchenService
{
	using System;
	using System.IO;
	using System.Threading;
	using System.Reflection;
	using System.Configuration;
	using System.ServiceProcess;
	using log4net;
	using log4net.Config;

	internal static class Program
	{
		private static readonly ILog Log = LogManager.GetLogger("KitchenManager");

		private static void Main()
		{
			// Location is the local path of the executable. Logging is configured first so that
			// messages from the folder setup are kept.
			var fileInfo = new FileInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "log4net.config"));
			XmlConfigurator.Configure(fileInfo);
			CreateQsrPosiLogFolder();
			ServiceBase.Run(new BackgroundService());

		}

		/// <summary>
		/// Each step is skipped when its target already exists, so later starts do nothing here.
		/// Every folder created and every file copied is followed by a 5-second pause, and any
		/// failure is logged while start-up goes on.
		/// </summary>
		private static void CreateQsrPosiLogFolder()
		{
			// For example, a setting of C:\QSR\ gives C:\QSR\Data\ and C:\QSR\Log\; a missing
			// setting joins as empty text and leaves relative paths such as Data\.
			var basePath = ConfigurationManager.AppSettings["QSRAutomationsPath"];
			// The setting is joined by plain concatenation, so it must end with a folder separator.
			var dataFilePath = basePath + "Data" + Path.DirectorySeparatorChar;
			var logfolderPath = basePath + "Log" + Path.DirectorySeparatorChar;
			var xmlFile = "QsrPOSi.xml";
			var xmlFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), xmlFile);
			var newXmlFilePath = dataFilePath + xmlFile;

			try
			{
				if (!File.Exists(newXmlFilePath))
				{
					if (!Directory.Exists(dataFilePath))
					{
						Log.Info("Create Directory: " + dataFilePath);
						Directory.CreateDirectory(dataFilePath);
						Thread.Sleep(5000);
					}
					Log.Info("Copy QsrPOSi.xml from: " + xmlFilePath + " to: " + dataFilePath);
					File.Copy(xmlFilePath, newXmlFilePath, true);
					Thread.Sleep(5000);
				}
				if (!Directory.Exists(logfolderPath))
				{
					Log.Info("Create Directory: " + logfolderPath);
					Directory.CreateDirectory(logfolderPath);
					Thread.Sleep(5000);
				}
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in CreateQsrPosiLogFolder: {0}", ex.Message);
			}
		}
	}
}
