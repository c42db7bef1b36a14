/*
 * Checks property grid items without a device. The unit is added to a numeric item's name only
 * once, and Clone keeps it. A condition shows a dependent item only while the item it watches
 * (found by key) holds the condition's value, and it does not keep a dropped item alive. Items of
 * mixed types round-trip through DataContractSerializer.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using CommonUI.UserControls.PropertyGrid;
using Xunit;

namespace HGEngineeringTool.Tests
{
    public class PropertyGridTests
    {
        [Fact]
        public void NumericItemNameCarriesUnitOnceAndCloneKeepsIt()
        {
            var item = new PropertyGridItemNumeric<int>("10", "Gain", 5, "mm", 0, 1.0, new[] { 0, 10 });

            // "Gain" with the unit "mm" becomes "Gain[mm]"; Clone must not add the unit a second
            // time.
            Assert.Equal("Gain[mm]", item.Name);
            Assert.Equal("Gain[mm]", ((PropertyGridItemBase)item.Clone()).Name);
        }

        [Fact]
        public void EnableOrVisibleConditionShowsItemOnlyWhileWatchedValueMatches()
        {
            var watched = new PropertyGridItemString("cond-70", "Mode", "0");
            var dependent = new PropertyGridItemString("cond-71", "Level", "x")
            {
                Condition = new PropertyGridCondition("cond-70", 1, PropertyGridCondition.ChangeActions.EnableOrVisible)
            };

            // The watched value is the string "2", which does not match the condition's 1, so the
            // dependent item is hidden.
            watched.DisplayValue = "2";
            Assert.False(dependent.IsVisible);
            watched.DisplayValue = "1";
            Assert.True(dependent.IsVisible);

            // An item of a grid that was built and dropped is not kept by the condition check.
            var dropped = DroppedItem();
            // Collecting again after the finalizers have run also frees objects that were held
            // only by them.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Assert.False(dropped.TryGetTarget(out _));
        }

        /// <summary>
        /// Without inlining, the item's only strong reference stays in this frame and is gone once
        /// the method returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference<PropertyGridItemBase> DroppedItem()
        {
            return new WeakReference<PropertyGridItemBase>(new PropertyGridItemString("cond-72", "Old", "x") { Condition = new PropertyGridCondition("cond-70", 1, PropertyGridCondition.ChangeActions.EnableOrVisible) });
        }

        [Fact]
        public void ItemsRoundTripThroughDataContractSerializer()
        {
            var items = new ObservableCollection<PropertyGridItemBase>
            {
                new PropertyGridItemNumeric<ushort>("20", "Time", 3, "ms", 0, 1.0, new ushort[] { 0, 9 }) { Identity = new IOLinkIdentity("Time", 0x40, 2) },
                new PropertyGridItemBool("21", "On", true),
            };
            var serializer = new DataContractSerializer(typeof(ObservableCollection<PropertyGridItemBase>));
            var stream = new MemoryStream();

            serializer.WriteObject(stream, items);
            // The stream is rewound, since ReadObject reads from the current position, which is at
            // the end after writing.
            stream.Position = 0;
            var back = (ObservableCollection<PropertyGridItemBase>)serializer.ReadObject(stream);

            Assert.Equal("Time[ms]", back[0].Name);
            Assert.Equal((ushort)3, back[0].DisplayValue);
            Assert.Equal(2, back[0].Identity.Subindex);
            Assert.Equal(true, back[1].DisplayValue);
        }
    }
}
