// Stand-in for System.Messaging (MSMQ, which only Windows has), with the members the service
// calls. A queue is a folder under "msmq" in the system's temp folder, named after the queue path
// in lower case. A message is one file in it: the first line is the label, the rest is the body
// as XmlMessageFormatter writes it (the XmlSerializer form of the object).
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace System.Messaging
{
    public enum QueueAccessMode
    {
        Receive,
        SendAndReceive
    }

    public enum MessageQueueErrorCode
    {
        IOTimeout,
        OperationCanceled
    }

    public class MessageQueueException : Exception
    {
        public MessageQueueException(MessageQueueErrorCode code)
            : base("Message queue error: " + code)
        {
            MessageQueueErrorCode = code;
        }

        public MessageQueueErrorCode MessageQueueErrorCode { get; }
    }

    public class DefaultPropertiesToSend
    {
        public bool Recoverable { get; set; }
    }

    public class MessagePropertyFilter
    {
        public bool Recoverable { get; set; }
    }

    public class MessageQueue
    {
        private readonly string folder;

        public MessageQueue(string path, QueueAccessMode accessMode)
        {
            folder = Folder(path);
        }

        public DefaultPropertiesToSend DefaultPropertiesToSend { get; } = new DefaultPropertiesToSend();

        public MessagePropertyFilter MessageReadPropertyFilter { get; } = new MessagePropertyFilter();

        public static bool Exists(string path)
        {
            return Directory.Exists(Folder(path));
        }

        public static MessageQueue Create(string path)
        {
            Directory.CreateDirectory(Folder(path));
            return new MessageQueue(path, QueueAccessMode.SendAndReceive);
        }

        /// <summary>
        /// Takes the oldest message (the first file in name order) out of the queue, waiting up to
        /// the timeout for one to arrive.
        /// </summary>
        public Message Receive(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                var file = Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
                if (file != null)
                {
                    var text = File.ReadAllText(file);
                    File.Delete(file);
                    var newline = text.IndexOf('\n');
                    return newline < 0
                        ? new Message(text, string.Empty)
                        : new Message(text.Substring(0, newline).TrimEnd('\r'), text.Substring(newline + 1));
                }
                if (DateTime.UtcNow >= end)
                {
                    throw new MessageQueueException(MessageQueueErrorCode.IOTimeout);
                }
                Thread.Sleep(100);
            }
        }

        public void Close()
        {
        }

        private static string Folder(string path)
        {
            return Path.Combine(Path.GetTempPath(), "msmq", path.ToLowerInvariant().Replace('\\', '/').TrimStart('.', '/'));
        }
    }

    public class Message
    {
        private readonly string body;

        internal Message(string label, string body)
        {
            Label = label;
            this.body = body;
        }

        public string Label { get; }

        public XmlMessageFormatter Formatter { get; set; }

        public object Body
        {
            get { return Formatter.Read(body); }
        }
    }

    public class XmlMessageFormatter
    {
        private readonly Type[] targetTypes;

        public XmlMessageFormatter(Type[] targetTypes)
        {
            this.targetTypes = targetTypes;
        }

        /// <summary>
        /// Reads the body with the first target type whose serializer accepts it.
        /// </summary>
        internal object Read(string body)
        {
            foreach (var type in targetTypes)
            {
                var serializer = new XmlSerializer(type);
                using (var reader = XmlReader.Create(new StringReader(body)))
                {
                    if (serializer.CanDeserialize(reader))
                    {
                        return serializer.Deserialize(reader);
                    }
                }
            }
            throw new InvalidOperationException("The message body is not one of the formatter's types.");
        }
    }
}
