using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;

namespace QSRKitchen.Tests
{
    /// <summary>
    /// Puts messages in the stand-in queue folders, reads the QSRPOSi stand-in's journal and finds
    /// the built service, the way the README describes them.
    /// </summary>
    internal static class Kitchen
    {
        public static readonly string JournalPath = Path.Combine(Path.GetTempPath(), "QSRKitchen.Tests." + Process.GetCurrentProcess().Id + ".journal");

        private static int sent;

        static Kitchen()
        {
            Environment.SetEnvironmentVariable("QSRPOSI_JOURNAL", JournalPath);
        }

        public static string Root
        {
            get
            {
                var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(folder.FullName, "QSRKitchen.slnx")))
                {
                    folder = folder.Parent;
                }
                return folder.FullName;
            }
        }

        public static string QueueFolder(string queueName)
        {
            return Path.Combine(Path.GetTempPath(), "msmq", "private$", queueName);
        }

        /// <summary>
        /// Writes the message beside the queue folder, then renames it into the folder. A string
        /// body is written as it is, anything else in its XmlSerializer form.
        /// </summary>
        public static void Send(string queueName, string label, object body)
        {
            var text = body as string;
            if (text == null)
            {
                var writer = new StringWriter();
                new XmlSerializer(body.GetType()).Serialize(writer, body);
                text = writer.ToString();
            }
            var name = DateTime.UtcNow.Ticks.ToString("D19") + "-" + Interlocked.Increment(ref sent).ToString("D6");
            var folder = QueueFolder(queueName);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "..", name), label + "\n" + text);
            File.Move(Path.Combine(folder, "..", name), Path.Combine(folder, name));
        }

        public static string[] Journal(string path = null)
        {
            path = path ?? JournalPath;
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        /// <summary>
        /// The journal's lines from index <paramref name="from"/> on, once one of them starts with
        /// <paramref name="prefix"/>, or after 60 seconds.
        /// </summary>
        public static string[] WaitFor(string prefix, int from = 0, string path = null)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                var lines = Journal(path).Skip(from).ToArray();
                if (lines.Any(l => l.StartsWith(prefix)) || watch.Elapsed.TotalSeconds > 60)
                {
                    return lines;
                }
                Thread.Sleep(100);
            }
        }
    }
}
