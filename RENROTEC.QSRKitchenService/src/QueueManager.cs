/*
 * Opens the service's MSMQ queues on first use and keeps them in one shared instance. The input
 * queue is named by configuration and opened for receiving, and the private retry queue is opened
 * for send and receive. Missing queues are created before they are opened, and Shutdown closes
 * whichever queues were opened.
 */
namespace RENROTEC.QSRKitchenService
{
	using System;
	using System.Messaging;
	using log4net;
	using Renrotec.QSRLibrary;

	public class QueueManager
	{
		public const string RETRY_QUEUE = @".\PRIVATE$\Pending";

		private static readonly ILog Log = LogManager.GetLogger("QueueManager");
		private static QueueManager instance = null;

		private MessageQueue input = null;
		private MessageQueue retry = null;

		public static QueueManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new QueueManager();
				}
				return instance;
			}
		}

		private QueueManager()
		{}

		/// <summary>
		/// Errors are logged and rethrown; after a failure input stays null, so the next call tries
		/// again.
		/// </summary>
		public MessageQueue GetInputQueue()
		{
			try
			{
				if (input == null)
				{
					input = SetupQueue(ConfigUtility.ReadQSRServiceInboxQueueName(), QueueAccessMode.Receive);
					// Marks messages sent through this object as recoverable, so MSMQ stores them
					// on disk, and lets received messages report the flag.
					input.DefaultPropertiesToSend.Recoverable = true;
					input.MessageReadPropertyFilter.Recoverable = true;
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				throw;
			}
			return input;
		}

		public MessageQueue GetRetryQueue()
		{
			if (retry == null)
			{
				retry = SetupQueue(RETRY_QUEUE, QueueAccessMode.SendAndReceive);
				retry.DefaultPropertiesToSend.Recoverable = true;
				retry.MessageReadPropertyFilter.Recoverable = true;
			}
			return retry;
		}

		public void Shutdown()
		{
			if (input != null)
				input.Close();
			if (retry != null)
				retry.Close();
		}

		private static MessageQueue SetupQueue(string name, QueueAccessMode mode)
		{
			MessageQueue queue = null;
			try
			{
				if (!MessageQueue.Exists(name))
				{
					Log.InfoFormat("Creating message queue.  Name = {0}", name);
					MessageQueue.Create(name);
				}
				Log.InfoFormat("Opening message queue.  Name = {0}", name);
				queue = new MessageQueue(name, mode);

			}
			catch (Exception ex)
			{
				Log.ErrorFormat("SetupQueue Exception = {0}", ex.Message);
				throw;
			}

			return queue;
		}
	}
}
