/*
 * Runs the Cocoa program end to end by feeding it typed commands on standard input and reading
 * what it prints. Run swaps Console.Out for a StringWriter and Console.In for a reader of the
 * joined commands, then invokes the assembly's entry point. The entry point runs until the input
 * ends or the window closes. Each test then checks the alert lines anywhere in the output, or the
 * lines of the window as printed after the last command. Column picks one column's cell texts out
 * of that window's table rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace QuintusTests
{
	/// <summary>
	/// The jobs as a person does them: the program's entry point, fed typed commands, read from what it
	/// prints.
	/// </summary>
	public class CocoaTests
	{
		/// <summary>
		/// Everything printed, and the lines of the window as printed last.
		/// </summary>
		static (string output, string[] window) Run(params string[] commands)
		{
			// Collects every line the program prints, including the "Meldung:" lines that each
			// alert writes.
			var output = new StringWriter();
			var console = Console.Out;
			Console.SetOut(output);
			Console.SetIn(new StringReader(string.Join("\n", commands)));
			try {
				// The entry point gets an empty argument array and returns once input runs out or
				// the window has closed.
				Assembly.Load("QuintusCocoa").EntryPoint.Invoke(null, new object[] { new string[0] });
			} finally {
				// Console.Out is given back even when the program throws, so later output reaches
				// the test runner again.
				Console.SetOut(console);
			}
			var text = output.ToString();
			// Each printout of the window starts with "== " and the title, so the last one is the
			// state after the final command.
			return (text, text.Substring(text.LastIndexOf("== Quintus")).Split('\n'));
		}

		/// <summary>
		/// The texts of the table's data rows in one column.
		/// </summary>
		static string[] Column(string[] window, int column) =>
			window.Where(l => l.Length > 5 && l[4] == '|' && int.Parse(l.Substring(0, 3)) > 1)
				.SelectMany(l => l.Substring(6).Split(" | ")).Where(c => c.StartsWith(column + ": "))
				.Select(c => c.Substring(column.ToString().Length + 2)).ToArray();

		[Fact]
		public void StartsWithTheControlRowsAndClosesForGood()
		{
			// After "close" the window is gone, so the later "type" is never carried out and its
			// text appears nowhere.
			var (output, window) = Run("close", "type ToneStockTextField C-E-G");
			// Row 0 holds one [Füllen] button per column, and row 1 holds a pop-up showing <alle>,
			// across all ten columns.
			Assert.Contains("  0 | " + string.Join(" | ", Enumerable.Range(0, 10).Select(c => c + ": [Füllen]")), window);
			Assert.Contains("  1 | " + string.Join(" | ", Enumerable.Range(0, 10).Select(c => c + ": <alle>")), window);
			Assert.Contains("Spaltenbreiten: 85 85 85 85 85 85 85 85 85 85", window);
			Assert.DoesNotContain("C-E-G", output);
		}

		[Fact]
		public void AnalysesTheSetInTheEditField()
		{
			// Lower-case input is accepted. The bitmap string 000001001100 read as binary is 64 +
			// 8 + 4 = 76.
			var (_, window) = Run("type ToneStockTextField d-f#-a", "click Info");
			foreach (var line in new[] {
				"ToneStockTextField: D-F#-A", "QuintSortedTextField: D - A - F#", "TonalSortedTextField: D - F# - A",
				"BinaryValue: 76", "BitmapTextField: 000001001100", "QuintGravityTextField: 0",
				"QuintNormalizedTextField: C - G - E", "TonalNormalizedTextField: C - E - G", "MusicalNameField: Dur-Dreiklang" })
				Assert.Contains(line, window);
		}

		[Fact]
		public void AnalysisSkipsAnEmptyFieldRejectsAnUnknownNoteAndWarnsOfAShortSet()
		{
			// The first "click Info" with an empty field gives no alert, so only the unknown note
			// raises one, and the value lines stay empty.
			var (output, window) = Run("click Info", "type ToneStockTextField C-X", "click Info");
			Assert.Single(output.Split('\n'), l => l.StartsWith("Meldung: "));
			Assert.Contains("Meldung: Tonvorrat ungültig \"C-X\" (Fehler) [OK]", output);
			Assert.Contains("BinaryValue: ", window);

			(output, window) = Run("type ToneStockTextField CE", "click Info");
			Assert.Contains("Meldung: Bitte einen Tonvorrat ab 3 Noten eingeben (Fehler) [OK]", output);
			Assert.Contains("BinaryValue: 17", window);
		}

		[Fact]
		public void TransposesDownwardsRoundTheOctave()
		{
			// C lowered by 5 semitones wraps round to G, so every note moves the same way.
			var (_, window) = Run("type ToneStockTextField C-E-G", "type TransponeEditField -5", "click Transponieren");
			Assert.Contains("TransponeResultField: G - H - D", window);
		}

		[Fact]
		public void TransposeWantsASetAndANumber()
		{
			var (output, window) = Run("type TransponeEditField 2", "click Transponieren");
			Assert.Contains("Meldung: Kein Tonvorrat angegeben! (Fehler) [OK]", output);
			Assert.Contains("TransponeResultField: ", window);

			(output, window) = Run("type ToneStockTextField C-E-G", "type TransponeEditField zwei", "click Transponieren");
			Assert.Contains("Meldung: Kein güliger Zahlenwert oder Feld leer zwei  (Fehler) [OK]", output);
			Assert.Contains("TransponeResultField: C - E - G", window);
		}

		[Fact]
		public void FillsAColumnWithAllSetsOrThoseOfThePickedGravity()
		{
			// Row 0 column 1 is that column's [Füllen] button. Column c holds sets of c + 3 notes,
			// so column 1 gets all 43 four-note sets.
			var (_, window) = Run("click 0 1");
			Assert.Equal(43, Column(window, 1).Length);
			Assert.Contains("C - D - F - G / Qsk = 2", Column(window, 1));

			(_, window) = Run("choose 1 2", "click 0 1");
			Assert.Contains("  1 | 0: <alle> | 1: <2> | 2: <alle> | 3: <alle> | 4: <alle> | 5: <alle> | 6: <alle> | 7: <alle> | 8: <alle> | 9: <alle>", window);
			Assert.NotEmpty(Column(window, 1));
			Assert.All(Column(window, 1), c => Assert.EndsWith("Qsk = 2", c));
		}

		[Fact]
		public void FillsUpToTheLeft()
		{
			// The set stays in column 1. Column 0 gets one child per note taken away, labelled
			// with that note and its own Qsk.
			var (_, window) = Run("type ToneStockTextField C-D-E-G", "click Auffüllen links");
			Assert.Equal(new[] { "C - D - E - G / Qsk = 1" }, Column(window, 1));
			Assert.Equal(new[] { "-C / D - E - G / Qsk = 0", "-D / C - E - G / Qsk = 0", "-E / C - D - G / Qsk = 1", "-G / C - D - E / Qsk = 0" }, Column(window, 0));
		}

		[Fact]
		public void FillsUpToTheRight()
		{
			// Adding each of the 12 - 4 = 8 missing notes, in chromatic order, puts eight
			// five-note sets into column 2.
			var (_, window) = Run("type ToneStockTextField C-D-E-G", "click Auffüllen rechts");
			Assert.Equal(new[] { "C - D - E - G / Qsk = 1" }, Column(window, 1));
			Assert.Equal(new[] { "+C#", "+D#", "+F", "+F#", "+G#", "+A", "+A#", "+H" }, Column(window, 2).Select(c => c.Split(" / ")[0]));
		}

		[Fact]
		public void ExpandsOneColumnAStepAndTurnsRoundAtTheStart()
		{
			var (output, _) = Run("click Erweitern rechts");
			Assert.Contains("Meldung: Bitte Tonvorrat eingeben und auf einer der Auffüllen-Tasten drücken (Iterativer Modus noch nicht gestartet) [OK]", output);

			(_, var window) = Run("type ToneStockTextField C-D-E-G-A", "click Auffüllen links", "click Erweitern links");
			Assert.Equal(20, Column(window, 0).Length);
			Assert.Equal(5, Column(window, 1).Length);

			(_, window) = Run("type ToneStockTextField C-D-E-G-A", "click Auffüllen links", "click Erweitern rechts");
			Assert.Empty(Column(window, 1));
			Assert.Equal(7, Column(window, 3).Length);
			Assert.All(Column(window, 3), c => Assert.StartsWith("+", c));
		}

		[Fact]
		public void RefreshKeepsTheSetsOfThePickedGravity()
		{
			var (output, _) = Run("click Aktualisieren");
			Assert.Contains("Meldung: Bitte Tonvorrat eingeben und auf einer der Auffüllen-Tasten drücken (Iterativer Modus noch nicht gestartet) [OK]", output);

			(_, var window) = Run("type ToneStockTextField C-D-E-G", "click Auffüllen links", "choose 0 0", "click Aktualisieren");
			Assert.Equal(new[] { "-C / D - E - G / Qsk = 0", "-D / C - E - G / Qsk = 0", "-G / C - D - E / Qsk = 0" }, Column(window, 0));
		}

		[Fact]
		public void AClickedSetIsAnalysedAndInATreeFoldsOrUnfolds()
		{
			var (_, window) = Run("click 0 0", "click 5 0");
			// Table row 5 is the fourth data row, index 3, when rows 2 to 4 all hold column-0
			// cells. The grey mark is stripped to compare with the edit field.
			var clicked = Column(window, 0)[3].Split(" / ")[0].Replace("(grau) ", "");
			Assert.Contains("ToneStockTextField: " + clicked, window);
			Assert.Contains("BinaryValue: " + new QuintusCore.Model.ToneStock(clicked).BinaryValue, window);

			(_, window) = Run("type ToneStockTextField C-D-E-G", "click Auffüllen links", "type ToneStockTextField", "click 3 1");
			Assert.Contains("ToneStockTextField: C - D - E - G", window);
			Assert.Equal(new[] { "(grau) C - D - E - G / Qsk = 1" }, Column(window, 1));
			Assert.Empty(Column(window, 0));

			(_, window) = Run("type ToneStockTextField C-D-E-G", "click Auffüllen links", "click 3 1", "click 2 1");
			Assert.Equal(new[] { "C - D - E - G / Qsk = 1" }, Column(window, 1));
			Assert.Equal(4, Column(window, 0).Length);
		}

		[Fact]
		public void ResizingSharesTheWidthAmongTheColumns()
		{
			var (_, window) = Run("resize 1000");
			// Every column gets the same share of the new width.
			Assert.Contains("Spaltenbreiten: 83 83 83 83 83 83 83 83 83 83", window);
		}
	}
}
