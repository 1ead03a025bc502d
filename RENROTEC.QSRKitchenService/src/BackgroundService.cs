/*
 * Runs the kitchen work as a Windows service by passing the controller's start and stop calls to
 * one KitchenManager, which is created with the service and kept for its lifetime.
 */
using System.ServiceProcess;
using System.ComponentModel;

namespace RENROTEC.QSRKitchenService
{
	public class BackgroundService : ServiceBase
	{
		private IContainer components = null;
		private KitchenManager mgr = new KitchenManager();

		public BackgroundService()
		{
			InitializeComponent();
		}

		protected override void OnStart(string[] args)
		{
			mgr.Start();
		}

		protected override void OnStop()
		{
			mgr.Stop();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Uses the same name that ProjectInstaller registers.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// BackgroundService
			// 
			this.ServiceName = "QSRKitchenService";
		}
	}
}
