/*
 * Checks DataComparer.AreTheSame on pairs of data. Equal arrays match, but the same items in
 * another order do not. Dictionaries that differ in one value do not match, nor does null against
 * an empty array, while two nulls do.
 */
using System.Collections.Generic;
using Bellalix.Utils.Droid.Tools;
using Xunit;

namespace SelvaVik.Tests.Droid
{
    public class DataComparerTests
    {
        public static IEnumerable<object[]> Pairs()
        {
            yield return new object[] { new[] { "a", "b" }, new[] { "a", "b" }, true };
            yield return new object[] { new[] { "a", "b" }, new[] { "b", "a" }, false };
            yield return new object[] { new Dictionary<string, int> { { "likes", 3 } }, new Dictionary<string, int> { { "likes", 4 } }, false };
            yield return new object[] { null, new string[0], false };
            yield return new object[] { null, null, true };
        }

        [Theory]
        [MemberData(nameof(Pairs))]
        public void DataIsTheSameWhenItsJsonIs(object oldData, object newData, bool same)
        {
            Assert.Equal(same, new DataComparer().AreTheSame(oldData, newData));
        }
    }
}
