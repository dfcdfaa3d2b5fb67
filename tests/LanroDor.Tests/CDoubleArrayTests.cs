/*
 * Checks that CDoubleArray treats its da array as a fixed-size list: reading past the end yields
 * NaN instead of throwing, and every member that would change the length throws
 * NotSupportedException.
 */
using System;
using IXRIRIO.LanroDor;
using Xunit;

namespace LanroDor.Tests
{
    public class CDoubleArrayTests
    {
        [Fact]
        public void readsNaNPastTheEnd()
        {
            var array = new CDoubleArray { da = new[] { 1.0, 2.0 } };

            Assert.Equal(2.0, array[1]);
            Assert.True(double.IsNaN(array[2]));
        }

        [Fact]
        public void refusesSizeChanges()
        {
            var array = new CDoubleArray { da = new[] { 1.0 } };

            Assert.Throws<NotSupportedException>(() => array.Add(2));
            Assert.Throws<NotSupportedException>(() => array.Remove(1));
            Assert.Throws<NotSupportedException>(() => array.RemoveAt(0));
            Assert.Throws<NotSupportedException>(() => array.Clear());
            Assert.Throws<NotSupportedException>(() => array.Insert(0, 2));
            // After all five refused calls, the single element is still there.
            Assert.Single(array);
        }
    }
}
