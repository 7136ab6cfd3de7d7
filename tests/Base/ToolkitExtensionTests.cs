/*
 * Checks three toolkit extensions by what they return. The partial search filters a sequence with
 * a match function the caller supplies. ConteinsKey returns the first equal element or null. The
 * UInt16 helpers split a value into its high and low bytes.
 */
using Sony.WirelessStudio.Toolkit.Extensions;
using Sony.WirelessStudio.Toolkit.Extensions.UInt16;
using Xunit;

namespace Sony.WirelessStudio.Tests.Base
{
    public class ToolkitExtensionTests
    {
        [Fact]
        public void IncrementalSearchKeepsEveryMatchInOrder()
        {
            var names = new[] { "DWR-R01", "DWR-R02", "DWR-S01", "RMU-01" };
            // The match rule is the caller's lambda, here a prefix test, and the result keeps the
            // source order.
            var found = names.GetPartialSearchList("DWR-R", (n, key) => n.StartsWith(key));
            Assert.Equal(new[] { "DWR-R01", "DWR-R02" }, found);
            Assert.Empty(names.GetPartialSearchList("X", (n, key) => n.StartsWith(key)));
        }

        [Fact]
        public void ConteinsKeyReturnsFirstEqualOrDefault()
        {
            var names = new[] { "a", "b", "b" };
            Assert.Equal("b", names.ConteinsKey("b"));
            Assert.Null(names.ConteinsKey("z"));
            // With a selector, the method returns whatever the selector yields for the first hit,
            // so the upper-cased string comes back instead of the element.
            Assert.Equal("B", names.ConteinsKey("b", (n, key) => n == key ? n.ToUpper() : null));
        }

        [Fact]
        public void UInt16SplitsIntoUpperAndLowerByte()
        {
            ushort value = 0x1234;
            Assert.Equal(0x12, value.GetUpperByte());
            Assert.Equal(0x34, value.GetLowerByte());
        }
    }
}
