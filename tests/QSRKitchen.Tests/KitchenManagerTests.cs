/*
 * Drives one running KitchenManager through its queue and checks, in the shared journal, which
 * library calls each message turns into. WorkerFixture empties the test queue, deletes the journal
 * and starts the worker once for every class in the Kitchen collection, then stops it after the
 * last test. Each test notes the journal length, sends its messages, waits for the line it expects
 * last and compares only the lines after its starting point, so earlier tests' output does not
 * count.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using RENROTEC.QSRKitchenService;
using Renrotec.QSRLibrary;
using Renrotec.QSRLibrary.Data;
using Xunit;

namespace QSRKitchen.Tests
{
    /// <summary>
    /// One worker for the whole class, started and stopped as BackgroundService does, reading the
    /// test queue named in this project's App.config.
    /// </summary>
    public class WorkerFixture : IDisposable
    {
        private readonly KitchenManager manager = new KitchenManager();

        public WorkerFixture()
        {
            // Leftover message files from an earlier run would otherwise be received before the
            // tests' own messages.
            foreach (var file in Directory.CreateDirectory(Kitchen.QueueFolder("qsrkitchentests")).GetFiles())
            {
                file.Delete();
            }
            File.Delete(Kitchen.JournalPath);
            manager.Start();
            // The worker's first ping, its network setup, then the first ping of its loop.
            Kitchen.WaitFor("PingServer", 3);
        }

        public void Dispose()
        {
            manager.Stop();
        }
    }

    /// <summary>
    /// xUnit gives every class in this collection the same WorkerFixture and runs them one after
    /// another, not in parallel, since they share one queue and one journal.
    /// </summary>
    [CollectionDefinition("Kitchen")]
    public class KitchenCollection : ICollectionFixture<WorkerFixture>
    {
    }

    /// <summary>
    /// Commands from the queue reach the kitchen library.
    /// </summary>
    [Collection("Kitchen")]
    public class KitchenManagerTests
    {
        private const string Queue = "qsrkitchentests";

        /// <summary>
        /// Every field holds a value other than its default, so the expected NewCheck line shows
        /// that each one was passed on.
        /// </summary>
        private static readonly Check Check = new Check
        {
            CheckNumber = 101, Terminal = 2, DestinationId = 3, TableNumber = 7, ServerId = 9, TentNumber = 4, Training = 1,
            ServerName = "Ann", CustomerName = "Zoë", TableName = "Patio 7"
        };

        private const string CheckFields = "CheckNumber=101 Terminal=2 DestinationId=3 TableNumber=7 ServerId=9 TentNumber=4 Training=1 ServerName=Ann CustomerName=Zoë TableName=Patio 7";

        /// <summary>
        /// The command lines (all but network and ping lines) from index from on, once the last
        /// one starts with prefix.
        /// </summary>
        private static string[] Commands(string prefix, int from)
        {
            return Kitchen.WaitFor(prefix, from).Where(l => !l.StartsWith("PingServer") && !l.StartsWith("InitializeNetwork") && !l.StartsWith("CloseNetwork")).ToArray();
        }

        [Fact]
        public void EachLabelForwardsItsBodyToTheKitchenLibrary()
        {
            // The journal is shared across the collection; only the lines written from here on
            // belong to this test.
            var from = Kitchen.Journal().Length;
            var item = new Item
            {
                Type = ItemTypes.FoodItem, ItemNumber = 1, ItemId = 55, Department = 4, Category = 6, IdealCookTime = 300, PriorityValue = 2,
                PriorityTime = 60, PriorityPercent = 50, RushTime = 30, RushPercent = 10, Seat = 1, Quantity = 2, UnitPrice = 4.25f,
                ModifierIds = new[] { 7, 8, 9 }, VDPRoutingMask = 1, VideoRoutingMask = 3, Appetizer = 1, AlwaysFollowParent = 1, AddItem = 1,
                Description = "Burger"
            };
            var cancel = new Item { Type = ItemTypes.FoodItem, ItemNumber = 1, Quantity = 1 };

            Kitchen.Send(Queue, "CreateCheck", new KitchenCheck(Check));
            Kitchen.Send(Queue, "TotalCheck", new KitchenCheck(Check) { Subtotal = 10.5f, Tax = 0.84f, Total = 11.34f });
            // The lower-case label is still recognised, and closing a check yields a TotalCheck
            // followed by a TenderCheck, as the expected lines show.
            Kitchen.Send(Queue, "closecheck", new KitchenCheck(Check) { Subtotal = 10.5f, Tax = 0.84f, Total = 11.34f, Tender = 20, Change = 8.66f });
            Kitchen.Send(Queue, "NewCourse", new KitchenCourse(2, Check));
            // This check has no names, so only NewCourse is expected; the course above, which has
            // names, also produces SetTableName and SetCustomerName.
            Kitchen.Send(Queue, "NewCourse", new KitchenCourse(3, new Check { CheckNumber = 101 }));
            Kitchen.Send(Queue, "CloseCourse", new KitchenCourse(2, Check));
            Kitchen.Send(Queue, "NewItem", new KitchenItem(101, item) { CourseNumber = 2 });
            Kitchen.Send(Queue, "CancelItem", new KitchenItem(101, cancel) { CourseNumber = 2 });
            // A numeric label is accepted too: "6" leads to SetTableOpened.
            Kitchen.Send(Queue, "6", new TableOpenParam { TableNumber = 7, GuestCount = 4 });
            Kitchen.Send(Queue, "TableCheckPaid", new TableCheckPaidParam { TableNumber = 7, CheckNumber = 101 });
            Kitchen.Send(Queue, "TableDirtied", new TableDirtyParam { TableNumber = 7 });
            Kitchen.Send(Queue, "TableCleared", new TableClearParam { TableNumber = 7 });
            Kitchen.Send(Queue, "SetTableName", new SetTableNameParam { CheckNumber = 101, CourseNumber = 2, TableName = "Window" });

            // Amounts are written with two decimals, so 10.5 becomes 10.50 and 20 becomes 20.00;
            // closing course 2 reports zero totals.
            Assert.Equal(new[]
            {
                "NewCheck " + CheckFields,
                "TotalCheck checkNumber=101 subTotal=10.50 tax=0.84 total=11.34",
                "TotalCheck checkNumber=101 subTotal=10.50 tax=0.84 total=11.34",
                "TenderCheck checkNumber=101 subTotal=10.50 tax=0.84 total=11.34 tender=20.00 change=8.66",
                "NewCourse " + CheckFields + " course=2",
                "SetTableName checkNumber=101 course=2 name=Patio 7",
                "SetCustomerName checkNumber=101 course=2 name=Zoë",
                "NewCourse CheckNumber=101 Terminal=0 DestinationId=0 TableNumber=0 ServerId=0 TentNumber=0 Training=0 ServerName= CustomerName= TableName= course=3",
                "TotalCourse checkNumber=101 course=2 subTotal=0.00 tax=0.00 total=0.00",
                "TenderCourse checkNumber=101 course=2 subTotal=0.00 tax=0.00 total=0.00 tender=0.00 change=0.00",
                "NewItem checkNumber=101 course=2 Type=1 ItemNumber=1 ParentItemNumber=0 ItemId=55 Department=4 Category=6 IdealCookTime=300"
                    + " PriorityValue=2 PriorityTime=60 PriorityPercent=50 RushTime=30 RushPercent=10 Seat=1 Quantity=2 UnitPrice=4.25"
                    + " ModifierIds=7,8,9 VDPRoutingMask=1 VideoRoutingMask=3 Appetizer=1 FreeItem=0 AlwaysFollowParent=1 CutItem=0 AddItem=1"
                    + " Description=Burger ModifierDescription= ModifierDescription= ModifierDescription=",
                "CancelItem checkNumber=101 course=2 itemNumber=1 quantityToCancel=1",
                "SetTableOpened tableNumber=7 guestCount=4",
                "SetTableCheckPaid tableNumber=7 checkNumber=101",
                "SetTableDirtied tableNumber=7",
                "SetTableCleared tableNumber=7",
                "SetTableName checkNumber=101 course=2 name=Window",
            }, Commands("SetTableName checkNumber=101 course=2 name=Window", from));
        }

        [Fact]
        public void UnusableMessagesAreSkippedAndTheNextIsForwarded()
        {
            var from = Kitchen.Journal().Length;

            // None of the first three messages yields a command line: two carry a body of a type
            // other than their label suggests, and the third is XML cut off inside an element. The
            // worker must still forward the fourth.
            Kitchen.Send(Queue, "ReopenCheck", new TableClearParam { TableNumber = 12 });
            Kitchen.Send(Queue, "CreateCheck", new TableDirtyParam { TableNumber = 12 });
            Kitchen.Send(Queue, "TableCleared", "<TableClearParam><TableNumber>twelve");
            Kitchen.Send(Queue, "TableDirtied", new TableDirtyParam { TableNumber = 12 });

            Assert.Equal(new[] { "SetTableDirtied tableNumber=12" }, Commands("SetTableDirtied tableNumber=12", from));
        }

        [Fact]
        public void AfterFiveFailedPingsTheNetworkIsInitializedAgain()
        {
            var from = Kitchen.Journal().Length;
            var watch = Stopwatch.StartNew();
            // Closing the network from the test makes the worker's pings fail until it sets the
            // network up again.
            API.CloseNetwork();
            // Waiting for a ping after the close means the message below is queued while the
            // network is down.
            Kitchen.WaitFor("PingServer", from + 1);
            Kitchen.Send(Queue, "TableCleared", new TableClearParam { TableNumber = 13 });

            var lines = Kitchen.WaitFor("SetTableCleared tableNumber=13", from);
            Assert.True(watch.Elapsed.TotalSeconds >= 5);
            // Searching from index 1 passes over the test's own CloseNetwork, normally the first
            // line, and finds the one the worker writes.
            var reconnect = Array.IndexOf(lines, "CloseNetwork", 1);
            // The five lines just before that CloseNetwork must be the failed pings, each with a
            // timeout of 30.
            Assert.Equal(Enumerable.Repeat("PingServer timeout=30", 5), lines.Skip(reconnect - 5).Take(5));
            Assert.StartsWith("InitializeNetwork ", lines[reconnect + 1]);
            // The table message waits in the queue until the network is back, so its line comes
            // after the InitializeNetwork.
            Assert.True(Array.IndexOf(lines, "SetTableCleared tableNumber=13") > reconnect + 1);
        }
    }
}
