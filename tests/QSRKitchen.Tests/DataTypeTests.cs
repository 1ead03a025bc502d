/*
 * Checks the equality, hashing, cloning, ToString and modifier-slot rules of the kitchen message
 * types, building each object directly without a queue or a worker.
 */
using System;
using Renrotec.QSRLibrary.Data;
using Xunit;

namespace QSRKitchen.Tests
{
    /// <summary>
    /// The rules of the message data types.
    /// </summary>
    public class DataTypeTests
    {
        [Fact]
        public void CoursesAreEqualByCheckAndCourseNumber()
        {
            var course = new KitchenCourse(2, new Check { CheckNumber = 101, TableNumber = 7 });

            // Table number 8 against 7 still compares equal, so equality looks only at the check
            // number and the course number.
            Assert.Equal(course, new KitchenCourse(2, new Check { CheckNumber = 101, TableNumber = 8 }));
            // Hash codes match across check numbers 101 and 102, so the hash leaves the check
            // number out; equal hashes on unequal objects, as the next line shows, are allowed.
            Assert.Equal(course.GetHashCode(), new KitchenCourse(2, new Check { CheckNumber = 102 }).GetHashCode());
            Assert.NotEqual(course, new KitchenCourse(2, new Check { CheckNumber = 102 }));
            Assert.NotEqual(course, new KitchenCourse(3, new Check { CheckNumber = 101 }));
            // A check with the same check number is not a course, so Equals also needs the other
            // object to be a KitchenCourse.
            Assert.False(course.Equals(new KitchenCheck(new Check { CheckNumber = 101 })));
        }

        [Fact]
        public void ItemsAreEqualByKitchenItemIdAlone()
        {
            var id = Guid.NewGuid();
            var item = new KitchenItem(101, new Item { ItemId = 55 }) { KitchenItemId = id };

            // Check 102 and item 56 differ from the first item, yet the shared id makes the two
            // equal.
            Assert.Equal(item, new KitchenItem(102, new Item { ItemId = 56 }) { KitchenItemId = id });
            Assert.Equal(item.GetHashCode(), new KitchenItem { KitchenItemId = id }.GetHashCode());
            Assert.NotEqual(item, new KitchenItem(101, new Item { ItemId = 55 }) { KitchenItemId = Guid.NewGuid() });
            // Neither constructor gives an item its own id, so two items built without setting
            // KitchenItemId compare equal.
            Assert.Equal(new KitchenItem(), new KitchenItem(1, new Item()));
        }

        [Fact]
        public void ClonesAreShallow()
        {
            var check = new KitchenCheck(new Check { CheckNumber = 101 }) { Total = 11.34f };
            var checkClone = (KitchenCheck)check.Clone();
            // The clone holds its own copy of the check data, so changing its check number leaves
            // the original at 101.
            checkClone.CheckInfo.CheckNumber = 102;
            Assert.Equal(101, check.CheckInfo.CheckNumber);
            Assert.Equal(11.34f, checkClone.Total);

            var item = new KitchenItem(101, new Item { ItemId = 55, ModifierIds = new[] { 7, 8, 9 } });
            var itemClone = (KitchenItem)item.Clone();
            itemClone.ItemInfo.ItemId = 56;
            // ModifierIds is the same array in both, so writing 70 through the clone shows up in
            // the original; only the info object one level down is copied.
            itemClone.ItemInfo.ModifierIds[0] = 70;
            Assert.Equal(55, item.ItemInfo.ItemId);
            Assert.Equal(70, item.ItemInfo.ModifierIds[0]);

            var course = new KitchenCourse(2, new Check { CheckNumber = 101 });
            var courseClone = (KitchenCourse)course.Clone();
            courseClone.CourseInfo.CourseNumber = 3;
            Assert.Equal(2, course.CourseInfo.CourseNumber);
        }

        [Fact]
        public void ToStringNamesTheIdentifyingFields()
        {
            var check = new Check { CheckNumber = 101, TableNumber = 7, DestinationId = 3, CustomerName = "Zoë" };

            // The check form uses " = " and the label Table Number, while the course and item
            // forms use ": "; the item form takes its check and course numbers from the item
            // itself.
            Assert.Equal("CheckNumber = 101, Table Number = 7, Guest Name = Zoë", new KitchenCheck(check).ToString());
            Assert.Equal("CheckNumber: 101, CourseNumber: 2, Destination: 3", new KitchenCourse(2, check).ToString());
            Assert.Equal("CheckNumber: 101, CourseNumber: 2, ItemId: 55, ItemNumber: 1, Desc: Burger",
                new KitchenItem(101, new Item { ItemId = 55, ItemNumber = 1, Description = "Burger" }) { CourseNumber = 2 }.ToString());
        }

        [Fact]
        public void ModifierDescriptionsHoldThreeSlots()
        {
            var item = new Item();
            for (var i = 0; i < 4; i++)
            {
                // Index 3 is past the three slots; the setter takes it without throwing, and the
                // getter returns null for it.
                item.SetModifierDescription(i, "Modifier " + i);
            }

            Assert.Equal(new[] { "Modifier 0", "Modifier 1", "Modifier 2", null },
                new[] { item.GetModifierDescription(0), item.GetModifierDescription(1), item.GetModifierDescription(2), item.GetModifierDescription(3) });
        }
    }
}
