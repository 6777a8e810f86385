/*
 * Checks that EOUniqueIntegerList ignores duplicate adds, keeps first-insertion order, reports
 * whether Remove found the value, compares as a set, and clones into a separate list.
 */
using Xunit;

namespace NORDENEX.Tests
{
	public class UniqueIntegerListTests
	{
		[Fact]
		public void EachIndexIsKeptOnceInOrder()
		{
			EOUniqueIntegerList sel = new EOUniqueIntegerList();
			sel.Add(3);
			sel.Add(1);
			sel.Add(3);
			Assert.Equal(new[] { 3, 1 }, sel);
			Assert.True(sel.Remove(3));
			Assert.False(sel.Remove(3));
			Assert.Equal(new[] { 1 }, sel);
		}

		[Fact]
		public void EqualityIgnoresOrderAndClonesAreIndependent()
		{
			EOUniqueIntegerList a = new EOUniqueIntegerList();
			a.Add(1);
			a.Add(2);
			EOUniqueIntegerList b = (EOUniqueIntegerList)a.Clone();
			Assert.True(a.Equals(b));

			// Clearing and refilling the clone must leave a untouched, still holding two items.
			b.Clear();
			b.Add(2);
			Assert.False(a.Equals(b));
			b.Add(1);
			Assert.True(a.Equals(b));
			Assert.Equal(2, a.Count);
		}
	}
}
