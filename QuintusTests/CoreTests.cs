/*
 * Tests the core directly: parsing and analysing a ToneStock, transposing it, and enumerating the
 * sets per note count. Tree builds a descending or ascending ToneStockTree from one set,
 * calculates it and lays it out in a RowModel, filtered by the gravity wanted per column. The last
 * test reads the named kinds from References by binary value.
 */
using System.Linq;
using QuintusCore.Model;
using QuintusCore.UI;
using Xunit;

namespace QuintusTests
{
	/// <summary>
	/// The rules that the jobs rest on, through the core's classes as ViewController calls them.
	/// </summary>
	public class CoreTests
	{
		[Fact]
		public void ReadsDashCommaAndPlainNotationAlikeAndBAsH()
		{
			// Notes may be split by dashes, commas or nothing, and lower case and B (read as H)
			// give the same set.
			Assert.Equal("C - E - G", new ToneStock("C-E-G").ToString());
			Assert.Equal("C - E - G", new ToneStock("C,E,G").ToString());
			Assert.Equal("C - E - G", new ToneStock("CEG").ToString());
			Assert.Equal("G - H - D", new ToneStock("G-B-D").ToString());
			Assert.Equal("G - H - D", new ToneStock("g-b-d").ToString());
			// An unknown note does not throw; it marks the stock as Erroneous.
			Assert.True(new ToneStock("C-X-G").Erroneous);
		}

		[Fact]
		public void AnalysesOneSet()
		{
			var stock = new ToneStock("A-E-D");
			// Circle-of-fifths order is D-A-E and chromatic order D-E-A. 28 is 11100 in binary.
			// Normalising moves D to C, so A becomes G and E becomes D.
			Assert.Equal("D - A - E", stock.QuintCircleSorted.ToString());
			Assert.Equal("D - E - A", stock.TonalSorted.ToString());
			Assert.Equal(28, stock.BinaryValue);
			Assert.Equal(1, stock.QuintGravity);
			Assert.Equal("C - G - D", stock.QuintNomalized.ToString());
			Assert.Equal("C - D - G", stock.TonalNormalized.ToString());
			// G-D-A is a transposition of A-E-D, so it normalises to the same form.
			Assert.Equal("C - G - D", new ToneStock("G-D-A").QuintNomalized.ToString());
		}

		[Fact]
		public void TransposesDownwardsRoundTheOctave()
		{
			Assert.Equal("G - H - D", new ToneStock("C-E-G").Transpose(-5).ToString());
		}

		[Fact]
		public void ListsOneSetPerTranspositionClassAndFiltersByGravity()
		{
			// Counts for 3 to 12 notes, one set per transposition class. They mirror round six
			// notes (19/19, 43/43, 66/66), and 11 and 12 notes have one set each.
			int[] counts = { 19, 43, 66, 80, 66, 43, 19, 6, 1, 1 };
			for (int notes = 3; notes <= 12; notes++)
				Assert.Equal(counts[notes - 3], ToneStock.AllVariants(notes).Count);
			var withTwo = ToneStock.VariantsForQuintGravity(4, 2);
			// Filtering by gravity must match filtering all four-note variants by hand.
			Assert.Equal(ToneStock.AllVariants(4).Count(s => s.QuintGravity == 2), withTwo.Count);
			Assert.NotEmpty(withTwo);
			Assert.All(withTwo, s => Assert.Equal(2, s.QuintGravity));
		}

		/// <summary>
		/// The tree has to be calculated before CreateCells lays out its cells.
		/// </summary>
		static RowModel Tree(string notes, bool descending, int finalLevel, int[] desired)
		{
			var tree = new ToneStockTree { StartingToneStock = new ToneStock(notes), Descending = descending };
			tree.Calculate();
			var rowModel = new RowModel { ToneStockTree = tree, DesiredQuintValues = desired };
			rowModel.CreateCells(finalLevel);
			return rowModel;
		}

		/// <summary>
		/// A value of -1 in each of the ten columns filters nothing.
		/// </summary>
		static int[] AllGravities() => Enumerable.Repeat(-1, 10).ToArray();

		[Fact]
		public void LaysOutADescendingTreeFilteredAndFolded()
		{
			// The start set sits at row 1 of column 1. Its four children fill rows 0 to 3 of
			// column 0, and only the bottom one is marked Last.
			var rowModel = Tree("C-D-E-G", true, 3, AllGravities());
			Assert.Equal(4, rowModel.MaxRow);
			Assert.Equal("C - D - E - G", rowModel.Cell(1, 1).Label2);
			Assert.Equal(new[] { "-C", "-D", "-E", "-G" }, Enumerable.Range(0, 4).Select(r => rowModel.Cell(r, 0).Label1));
			Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(0, 4).Select(r => rowModel.Cell(r, 0).Last));

			var desired = AllGravities();
			desired[0] = 0;
			// Wanting gravity 0 in column 0 drops "-E", which has gravity 1, so three rows stay
			// and row 3 is null.
			rowModel = Tree("C-D-E-G", true, 3, desired);
			Assert.Equal(new[] { "D - E - G", "C - E - G", "C - D - E" }, Enumerable.Range(0, 3).Select(r => rowModel.Cell(r, 0).Label2));
			Assert.Null(rowModel.Cell(3, 0));

			// After folding, clearing and laying out again, one row remains: the start set is
			// inactive and has no children.
			rowModel.Revert(0, 1);
			rowModel.Clear();
			rowModel.CreateCells(3);
			Assert.Equal(1, rowModel.MaxRow);
			Assert.False(rowModel.Cell(0, 1).Active);
			Assert.Null(rowModel.Cell(0, 0));
		}

		[Fact]
		public void LaysOutAnAscendingTree()
		{
			// Nine chromatic notes leave A, A# and H missing, so column 7 gets three ten-note
			// children.
			var rowModel = Tree("C-C#-D-D#-E-F-F#-G-G#", false, 10, AllGravities());
			Assert.Equal(3, rowModel.MaxRow);
			Assert.Equal(new[] { "+A", "+A#", "+H" }, Enumerable.Range(0, 3).Select(r => rowModel.Cell(r, 7).Label1));
			Assert.True(rowModel.Cell(2, 7).Last);
		}

		[Fact]
		public void NamesEveryTranspositionOfAKindAndNoOtherSet()
		{
			// References is indexed by binary value and holds the name, bitmap string and notes of
			// the kind.
			var major = References.Instance[new ToneStock("D-F#-A").BinaryValue];
			Assert.Equal("Dur-Dreiklang", major.Name);
			Assert.Equal("000001001100", major.BinaryValue);
			Assert.Equal("D-F#-A", major.Notes);
			// A set of no known kind gives an empty name rather than failing.
			Assert.Equal("", References.Instance[new ToneStock("C-C#-D").BinaryValue].Name);
		}
	}
}
