/*
 * Moves kitchen orders from an MSMQ queue into the QSR POS interface library. Start opens the
 * network connection and starts a background thread. On each pass that thread pings the server
 * and, if the server answers, receives one message, dispatches it by its label, and logs the
 * status code the handler returns. When pings fail, the thread sleeps, and every fifth failure
 * closes and reopens the network. Stop clears the shared running flag, waits for the thread, and
 * then closes the network, while the thread closes the queues itself as it exits.
 */
namespace RENROTEC.QSRKitchenService
{
	using System;
	using System.Threading;
	using System.Diagnostics;
	using System.Collections;
	using System.Configuration;
	using Renrotec.QSRLibrary;
	using Renrotec.QSRLibrary.Data;
	
	using System.Messaging;

	using log4net;

	public class KitchenManager
	{
		/// <summary>
		/// Cleared only by Stop and checked by the worker between passes, so a Receive that is
		/// already waiting runs to its end first.
		/// </summary>
		private bool running = true;
		/// <summary>
		/// Set by Start; Stop joins it, so Stop is meant to follow Start.
		/// </summary>
		private Thread worker = null;
		private static readonly ILog Log = LogManager.GetLogger("KitchenManager");

		public void Start()
		{
			Log.Info("Start ...");
			KitchenManager.InitNetwork();

			worker = new Thread(WorkerLoop);
			// A background thread does not keep the process alive, so the process can still end if
			// the 30-second Join in Stop runs out.
			worker.IsBackground = true;
			worker.Name = "TableManagerWorkerThread";

			worker.Start();
		}

		public void Stop()
		{
			// The loop flag is cleared first. The worker then gets up to 30 seconds to finish, and
			// one Receive alone can take 15 of them, before the network is closed.
			Log.Info("Stopping ...");
			running = false;
			worker.Join(30000);
			ShutdownNetwork();
		}

		/// <summary>
		/// Reads the host address and port from configuration, passes the library's default KDS
		/// port as the third argument, and returns true only when the library reports success.
		/// </summary>
		private static bool InitNetwork()
		{
			string addr = ConfigUtility.ReadQsrHostAddress();
			ushort port = ConfigUtility.ReadQsrHostPort();
			Log.InfoFormat("InitializeNetwork, Address = {0}, Port = {1}", addr, port);
			return API.InitializeNetwork(addr, port, API.QSRPOSI_DEFAULT_KDS_PORT) == API.QSRPOSI_STATUS_SUCCESS;
		}

		private static bool ShutdownNetwork()
		{
			Log.Info("CloseNetwork");
			return API.CloseNetwork() == API.QSRPOSI_STATUS_SUCCESS;
		}

		/// <summary>
		/// Runs until running is cleared or a queue error other than a timeout or a cancel occurs.
		/// The first ping and the network setup are guarded on their own, so a failure there is
		/// logged and the loop still starts.
		/// </summary>
		private void WorkerLoop()
		{
			Log.Info("Running inside worker thread ...");

			try
			{
				API.PingServer(30);
				InitNetwork();
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}

			try
			{
				// Opened once and reused for every Receive; if opening fails, the outer catch logs
				// the error and the thread ends without entering the loop.
				MessageQueue inputQueue = QueueManager.Instance.GetInputQueue();

				int ping_counter = 0;
				// Seconds to sleep after a failed ping. A missing or empty setting gives 10 with a
				// warning, and a non-numeric one such as "ten" makes Convert throw, which also
				// gives 10.
				int retryInterval;
				try
				{
					string timeValue = ConfigurationManager.AppSettings["ConnectionRetryIntervalInSeconds"];
					if (!string.IsNullOrEmpty(timeValue))
					{
						retryInterval = Convert.ToInt32(timeValue);
					}
					else
					{
						retryInterval = 10;
						Log.WarnFormat("Value was not found for Application Setting: ConnectionRetryIntervalInSeconds, used default: {0} seconds", retryInterval);
					}
				}
				catch(Exception ex)
				{
					retryInterval = 10;
					Log.ErrorFormat("Get ConnectionRetryIntervalInSeconds in Application Setting throws Exception = {0}", ex);
				}

				while (running)
				{
					try
					{
						if (IsQsrAlive())
						{
							// Receive waits at most 15 seconds and throws IOTimeout when the queue
							// stays empty, which the catch below treats as normal.
							LogResult(ProcessMessage(inputQueue.Receive(TimeSpan.FromSeconds(15))));
						}
						else
						{
							// The counter is reset only on a reconnect, never on a good ping, so
							// it counts failures since the last reconnect; with the default of 10,
							// five failures in a row mean at least 50 seconds of sleep before the
							// network is reopened.
							ping_counter++;
							Thread.Sleep(retryInterval*1000);
							if (ping_counter >= 5)
							{
								Log.InfoFormat("Serving ping failed.  Count = {0}.  Reinitializing network connection ....", ping_counter);
								ping_counter = 0;
								ShutdownNetwork();
								InitNetwork();
							}
							else
							{
								Log.Debug("QSR is not reachable ... ping failed. Thread will continue to run.");
							}
						}
					}
					catch (MessageQueueException x)
					{
						// Timeouts and cancels keep the loop running, but any other queue error
						// breaks out of it; the queues are then closed and the thread exits, and
						// nothing here stops the service.
						bool retryenabled = true;
						switch (x.MessageQueueErrorCode)
						{
							case MessageQueueErrorCode.OperationCanceled:
								Log.Debug("Operation Cancelled ... thread will continue to run");
								break;

							case MessageQueueErrorCode.IOTimeout:
								break;

							default:
								Log.ErrorFormat("Error Message = {0}, Error Code = {1}", x.Message, x.MessageQueueErrorCode);
								retryenabled = false;
								break;
						}
						if (!retryenabled)
						{
							Log.Error("Main thread caught an error.  Will stop running");
							break;
						}
					}
					catch (Exception ex)
					{
						Log.Error(ex);
						Log.ErrorFormat("Main thread caught an error.  Will continue to run ... Error = {0}, Stack Trace = {1}", ex.Message, ex.StackTrace);
					}
				}
				// Closes the input queue, and the retry queue if it was ever opened.
				QueueManager.Instance.Shutdown();
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
			Log.Info("Exiting worker thread ...");
		}

		/// <summary>
		/// The label picks both the handler and the body type. The formatter must be set before
		/// Body is read, because Body is deserialised with it. Unknown labels return
		/// QSRPOSI_STATUS_NOTIMPLEMENTED, which LogResult reports.
		/// </summary>
		private static int ProcessMessage(Message message)
		{
			var result = API.QSRPOSI_STATUS_NOTIMPLEMENTED;

			// For example, the label "newitem" selects NewItem and reads the body as a
			// KitchenItem, while "Foo" parses to Unknown and falls to the default case.
			switch (GetCommand(message))
			{
				case CommandType.CreateCheck:
					message.Formatter = new XmlMessageFormatter(new[] { typeof(KitchenCheck) });
					result = KitchenManager.CreateCheck((KitchenCheck)message.Body);
					break;

				case CommandType.NewItem:
					message.Formatter = new XmlMessageFormatter(new[] { typeof(KitchenItem) });
					result = KitchenManager.AddItem((KitchenItem)message.Body);
					break;

				case CommandType.NewCourse:
					message.Formatter = new XmlMessageFormatter(new[] { typeof(KitchenCourse) });
					result = KitchenManager.CreateCourse((KitchenCourse)message.Body);
					break;

				case CommandType.CloseCheck:
					message.Formatter = new XmlMessageFormatter(new[] { typeof(KitchenCheck) });
					result = KitchenManager.CloseCheck((KitchenCheck)message.Body);
					break;

				case CommandType.CloseCourse:
					message.Formatter = new XmlMessageFormatter(new[] { typeof(KitchenCourse) });
					result = KitchenManager.CloseCourse((KitchenCourse)message.Body);
					break;

				case CommandType.TableOpened:
					message.Formatter = new XmlMessageFormatter(new[] { typeof(TableOpenParam) });
					result = KitchenManager.TableOpen((TableOpenParam)message.Body);
					break;


				case CommandType.TableCheckPaid:
					message.Formatter = new XmlMessageFormatter(new[] { typeof(TableCheckPaidParam) });
					result = KitchenManager.TableCheckPaid((TableCheckPaidParam)message.Body);
					break;


				case CommandType.TableDirtied:
					message.Formatter = new XmlMessageFormatter(new[] { typeof(TableDirtyParam) });
					result = KitchenManager.TableDirty((TableDirtyParam)message.Body);
					break;

				case CommandType.TableCleared:
					message.Formatter = new XmlMessageFormatter(new[] { typeof(TableClearParam) });
					result = KitchenManager.TableClear((TableClearParam)message.Body);
					break;

				case CommandType.SetTableName:
					message.Formatter = new XmlMessageFormatter(new[] { typeof(SetTableNameParam) });
					result = KitchenManager.SetTableName((SetTableNameParam)message.Body);
					break;

				case CommandType.CancelItem:
					message.Formatter = new XmlMessageFormatter(new[] { typeof(KitchenItem) });
					result = KitchenManager.CancelItem((KitchenItem)message.Body);
					break;

				case CommandType.TotalCheck:
					message.Formatter = new XmlMessageFormatter(new[] { typeof(KitchenCheck) });
					result = KitchenManager.TotalCheck((KitchenCheck)message.Body);
					break;

				default:
					Log.ErrorFormat("Unsupported command was received [{0}]... ignoring and continuing ...", message.Label);
					break;
			}

			return result;
		}

		private static CommandType GetCommand(Message message)
		{
			try
			{
				// The label is matched without regard to case. A null, empty or unknown label
				// gives Unknown. A numeric label parses to that number even if no member has it,
				// and then falls to the default case.
				return (CommandType)Enum.Parse(typeof(CommandType), message.Label, true);
			}
			catch (Exception)
			{
				return CommandType.Unknown;
			}
		}

		/// <summary>
		/// CheckInfo is passed by reference, so whatever the library writes back through it stays
		/// in kc.CheckInfo.
		/// </summary>
		private static int CreateCheck(KitchenCheck kc)
		{

			if (kc == null)
			{
				throw new ArgumentNullException("CreateCheck Parameter");
			}

			Log.InfoFormat("CreateCheck # {0} for Table {1}", kc.CheckInfo.CheckNumber, kc.CheckInfo.TableNumber);
			return API.NewCheck(ref kc.CheckInfo);
		}

		/// <summary>
		/// The NewCourse status is the one returned. The table name and customer name are then set
		/// for this check and course only when they are non-empty, and the statuses of those calls
		/// are discarded.
		/// </summary>
		private static int CreateCourse(KitchenCourse kc)
		{
			if (kc == null)
			{
				throw new ArgumentNullException("Create Course Parameter");
			}

			Log.InfoFormat("CreateCourse # {0} for Check: {1} - Table {2} - Customer {3}", kc.CourseInfo.CourseNumber, kc.CheckNumber, kc.CheckInfo.TableNumber, kc.CheckInfo.CustomerName);
			int result = API.NewCourse(ref kc.CheckInfo, kc.CourseInfo.CourseNumber);
			if (!String.IsNullOrEmpty(kc.CheckInfo.TableName))
			{
				API.SetTableName(kc.CheckNumber, kc.CourseInfo.CourseNumber, kc.CheckInfo.TableName);
			}

			if (!String.IsNullOrEmpty(kc.CheckInfo.CustomerName))
			{
				API.SetCustomerName(kc.CheckNumber, kc.CourseInfo.CourseNumber, kc.CheckInfo.CustomerName);
			}


			return result;
		}

		private static int AddItem(KitchenItem ki)
		{
			if (ki == null)
			{
				throw new ArgumentNullException("AddItem Parameter");
			}

			// A zero ItemId only turns the log line into a warning; the item is still sent.
			if (ki.ItemInfo.ItemId == 0)
			{
				Log.WarnFormat("NewItem: {0}, Name = {1}, Priority = {2}. [ItemId should not zero]", 0, ki.ItemInfo.Description, ki.ItemInfo.PriorityValue);
			}
			else
			{
				Log.InfoFormat("NewItem: {0}, Name = {1}, Priority = {2}.", ki.ItemInfo.ItemId, ki.ItemInfo.Description, ki.ItemInfo.PriorityValue);
			}

			return API.NewItem(ki.CheckNumber, ki.CourseNumber, ref ki.ItemInfo);
		}

		/// <summary>
		/// Totals the check and then tenders it with the same amounts; only TenderCheck's status is
		/// returned.
		/// </summary>
		private static int CloseCheck(KitchenCheck kc)
		{
			if (kc == null)
			{
				throw new ArgumentNullException("CloseCheck Parameter");
			}

			Log.InfoFormat("CloseCheck #{0}", kc.CheckInfo.CheckNumber);
			API.TotalCheck(kc.CheckInfo.CheckNumber, kc.Subtotal, kc.Tax, kc.Total);
			return API.TenderCheck(kc.CheckInfo.CheckNumber, kc.Subtotal, kc.Tax, kc.Total, kc.Tender, kc.Change);
		}

		/// <summary>
		/// Cancels by ItemNumber and Quantity; ItemId only chooses which log line is written.
		/// </summary>
		private static int CancelItem(KitchenItem ki)
		{
			if (ki == null)
			{
				throw new ArgumentNullException("CancelItem Parameter");
			}

			if (ki.ItemInfo.ItemId == 0)
			{
				Log.WarnFormat("CancelItem: {0}, Name = {1}, Priority = {2}. [ItemId should not zero]", 0, ki.ItemInfo.Description, ki.ItemInfo.PriorityValue);
			}
			else
			{
				Log.InfoFormat("CancelItem: {0}, ItemNumber ={1}, CourseNumber= {2}, Name = {3}, CheckNumber={4}", ki.ItemInfo.ItemId, ki.ItemInfo.ItemNumber, ki.CourseNumber, ki.ItemInfo.Description, ki.CheckNumber);
			}

			return API.CancelItem(ki.CheckNumber, ki.CourseNumber, ki.ItemInfo.ItemNumber, ki.ItemInfo.Quantity);
		}
		/// <summary>
		/// Totals and tenders the course with every amount set to zero.
		/// </summary>
		private static int CloseCourse(KitchenCourse kc)
		{
			Log.InfoFormat("CloseCourse {0} for Check #{1}", kc.CourseInfo.CourseNumber, kc.CheckNumber);
			API.TotalCourse(kc.CheckNumber, kc.CourseInfo.CourseNumber, 0.0f, 0.0f, 0.0f);
			return API.TenderCourse(kc.CheckNumber, kc.CourseInfo.CourseNumber, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);
		}
		/// <summary>
		/// Each table handler writes one log line, passes the fields to the matching library call
		/// and returns its status.
		/// </summary>
		private static int TableOpen(TableOpenParam param)
		{
			Log.InfoFormat("TableOpen Table #{0}, Guest Count: {1}", param.TableNumber, param.GuestCount);
			return API.SetTableOpened(param.TableNumber, param.GuestCount);
		}

		private static int TableDirty(TableDirtyParam param)
		{
			Log.InfoFormat("TableDirty Table #{0}", param.TableNumber);
			return API.SetTableDirtied(param.TableNumber);
		}

		private static int TableClear(TableClearParam param)
		{
			Log.InfoFormat("TableClear Table #{0}", param.TableNumber);
			return API.SetTableCleared(param.TableNumber);
		}

		private static int TableCheckPaid(TableCheckPaidParam param)
		{
			Log.InfoFormat("TableCheckPaid Table #{0}", param.TableNumber);
			return API.SetTableCheckPaid(param.TableNumber, param.CheckNumber);
		}

		/// <summary>
		/// Addresses the check and course rather than a table number, in the same way as the call
		/// in CreateCourse.
		/// </summary>
		private static int SetTableName(SetTableNameParam param)
		{
			Log.InfoFormat("SetTableName Check #{0}", param.CheckNumber);
			return API.SetTableName(param.CheckNumber, param.CourseNumber, param.TableName);
		}

		/// <summary>
		/// Any exception counts as a failed ping, so the worker goes to its sleep-and-retry branch.
		/// </summary>
		private static bool IsQsrAlive()
		{
			try
			{
				return API.PingServer(30) == API.QSRPOSI_STATUS_SUCCESS;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in IsQsrAlive: {0}", ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Success is silent, each other known status gets its own error line, and any other code
		/// is logged as unknown.
		/// </summary>
		private static void LogResult(int result)
		{
			switch (result)
			{
				case API.QSRPOSI_STATUS_SUCCESS:
					break;

				case API.QSRPOSI_STATUS_NETWORKFAILURE:
					Log.Error("QSR Network Failure");
					break;

				case API.QSRPOSI_STATUS_INVALIDARGS:
					Log.Error("QSR Invalid Args");
					break;

				case API.QSRPOSI_STATUS_NOTIMPLEMENTED:
					Log.Error("QSR Not Implemented");
					break;

				default:
					Log.Error("QSR Unknown Error");
					break;
			}
		}

		/// <summary>
		/// The same call as the first step of CloseCheck, without the tender.
		/// </summary>
		private static int TotalCheck(KitchenCheck kc)
		{

			if (kc == null)
			{
				throw new ArgumentNullException("TotalCheck Parameter");
			}

			Log.InfoFormat("TotalCheck # {0} for Table {1}", kc.CheckInfo.CheckNumber, kc.CheckInfo.TableNumber);
			return API.TotalCheck(kc.CheckInfo.CheckNumber, kc.Subtotal, kc.Tax, kc.Total);
		}

	}
}
