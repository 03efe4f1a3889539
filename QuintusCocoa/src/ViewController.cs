/*
 * Analyzes a tone stock typed into an edit field and fills a table with tone stock variants in two
 * modes. A fill button in a column builds a RowModel from a variant list. The left and right fill
 * actions instead build a ToneStockTree from the edit field, and the expand actions then step
 * toColumn between 3 and 12. Every change goes through refresh, which regenerates the cells using
 * the delegate's drop-down selections and reattaches the data source so the table reloads.
 * Clicking a cell copies its tone stock into the edit field, shows its details and reverts that
 * cell in the model.
 */
using System;

using System.Collections.Generic;
using Foundation;
using AppKit;
using QuintusCore.Model;
using QuintusCore.UI;

namespace QuintusCocoa
{
	[Register ("ViewController")]
	public class ViewController : NSViewController
	{
		// UI Elements
		[Outlet]
		NSTextField BinaryValue { get; set; }

		[Outlet]
		NSTextField BitmapTextField { get; set; }

		[Outlet]
		NSButton ExpandToLeft { get; set; }

		[Outlet]
		NSButton ExpandToRight { get; set; }

		[Outlet]
		NSTextField MusicalNameField { get; set; }

		[Outlet]
		NSTextField QuintGravityTextField { get; set; }

		[Outlet]
		NSTextField QuintNormalizedTextField { get; set; }

		[Outlet]
		NSTextField QuintSortedTextField { get; set; }

		[Outlet]
		NSTableColumn TableColumn3 { get; set; }

		[Outlet]
		NSTableView TableView { get; set; }

		[Outlet]
		NSScrollView TableViewScrollView { get; set; }

		[Outlet]
		NSTextField TonalNormalizedTextField { get; set; }

		[Outlet]
		NSTextField TonalSortedTextField { get; set; }

		[Outlet]
		NSTextField ToneStockTextField { get; set; }

		[Outlet]
		NSTextField TransponeEditField { get; set; }

		[Outlet]
		NSTextField TransponeResultField { get; set; }

		// Data
		ToneStock toneStock;
		/// <summary>
		/// Current table contents; null until a fill button or a fill action runs, which is why the
		/// iterative actions check it first.
		/// </summary>
		RowModel rowModel;
		/// <summary>
		/// Column bound passed to CreateCells in iterative mode; the expand actions keep it within
		/// 3 to 12.
		/// </summary>
		int toColumn;

		public ViewController (IntPtr handle) : base (handle)
		{

		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// A fresh DataSource has no RowModel, so the table first shows only the two control
			// rows.
			TableView.DataSource = new DataSource ();
			TableView.Delegate = new TableViewDelegate ();
			(TableView.Delegate as TableViewDelegate).ButtonPressedHandler += ButtonPushed;
			Resize ();
		}

		public override NSObject RepresentedObject {
			get {
				return base.RepresentedObject;
			}
			set {
				base.RepresentedObject = value;
			}
		}

		internal void Resize (double width = 0)
		{
			// No caller in this code passes a width, so the scroll view's content width is always
			// used.
			if (width == 0) width = this.TableViewScrollView.ContentSize.Width;
			// Splits the width into ten equal columns: a content width of 1000 gives 1000 / 10 -
			// 17 = 83 points per column.
			nfloat h = (nfloat)width / 10 - 17;

			foreach (NSObject c in TableView.AccessibilityColumns) {
				(c as NSTableColumn).Width = h;
			}
		}

		public override void ViewDidDisappear ()
		{
			base.ViewDidDisappear ();
			// Closing the main view quits the application.
			NSApplication.SharedApplication.Terminate (null);
		}
		void ButtonPushed (int column)
		{
			// Reads the drop-down choice before the column is shifted; -1 selects all variants,
			// any other value restricts to that quint gravity.
			int quintGravitiy = (TableView.Delegate as TableViewDelegate).SelectedQuintValues [column];
			// The variant lookups receive the identifier plus 3, so the button with identifier 2
			// asks for 5.
			column += 3;
			Console.WriteLine (column);
			List<ToneStock> stockList = quintGravitiy < 0 ?
				ToneStock.AllVariants (column) :
				ToneStock.VariantsForQuintGravity (column, quintGravitiy);
			rowModel = new RowModel (stockList);

			// Passing fillColumn true makes refresh create cells without the toColumn bound.
			refresh (true);
		}

		// Bei Änderung der Liste an DataSource übergeben
		// eigentlich nur RowModel übergeben genügt, aber Delegat selber darf nicht während spiel wechseln!
		// Bsp.: alle -> 5+5-7 ==> 5 -> 2+5-7 (weniger Zeilen)

		void refresh (Boolean fillColumn = false)
		{
			DataSource ds = (TableView.DataSource as DataSource);
			TableViewDelegate vd = (TableView.Delegate as TableViewDelegate);
			// Hands over the delegate's own selection array, so the model sees the drop-down
			// values as they stand at this refresh.
			rowModel.DesiredQuintValues = vd.SelectedQuintValues;
			rowModel.Clear ();
			if (fillColumn) {
				rowModel.CreateCells ();
			} else {
				rowModel.CreateCells (toColumn);
			}

			// The table's data source and the delegate must share one DataSource so that row
			// counts and GetText's cell lookups agree.
			ds.RowModel = rowModel;
			// force refresh via "new" assignment
			vd.DataSource = ds;
			TableView.DataSource = null;
			TableView.DataSource = ds;

			// Target and Action are installed only here, and every caller sets rowModel first, so
			// TableClicked never runs with a null rowModel.
			TableView.Target = this.Self;
			TableView.Action = new ObjCRuntime.Selector ("TableClicked:");
		}
		[Export ("TableClicked:")]
		void TableClicked (NSObject sender)
		{
			Console.WriteLine (String.Format ("Clicked {0} : {1}", TableView.ClickedRow, TableView.ClickedColumn));
			// Subtracting 2 skips the button and drop-down rows; a click on those rows gives a
			// negative model row.
			CellModel cell = rowModel.Cell ((int)TableView.ClickedRow - 2, (int)TableView.ClickedColumn);
			if (cell != null) {
				ToneStockTextField.StringValue = cell.ToneStock.ToString ();
				// Reuses the info action to fill the analysis fields from the text just written.
				InfoButtonPressed (null);
			}
			rowModel.Revert ((int)TableView.ClickedRow - 2, (int)TableView.ClickedColumn);
			if (rowModel.ToneStockTreePresent) {
				refresh ();
			}
		}

		ToneStock getToneStockFromEditField ()
		{
			ToneStock result;
			String text = ToneStockTextField.StringValue;
			if (text == "") {
				DisplayPopup ("Fehler", "Kein Tonvorrat angegeben!");
				return null;
			}
			if (text.Length < 3) {
				DisplayPopup ("Fehler", "Bitte einen Tonvorrat ab 3 Noten eingeben");
			}
			// A stock flagged Erroneous is turned into a FormatException, so it gets the same
			// popup and null result as a constructor failure.
			try {
				result = new ToneStock (text);
				if (result.Erroneous)
					throw new FormatException ();
			} catch {
				DisplayPopup ("Fehler", "Tonvorrat ungültig \"" + text + "\"");
				return null;
			}
			return result;
		}

		[Action ("ExpandToLeftClicked:")]
		void ExpandToLeftClicked (NSObject sender)
		{
			// Stepping needs a model built from a ToneStockTree; otherwise a popup explains how to
			// start.
			if (rowModel == null || rowModel.ToneStockTree == null) {
				DisplayPopup ("Iterativer Modus noch nicht gestartet", "Bitte Tonvorrat eingeben und auf einer der Auffüllen-Tasten drücken");
				return;
			}
			if (toColumn <= 3)
				return;
			toColumn--;
			// For example, after FillupToTheRight on a 5-note stock, toColumn is 6. One step left
			// makes it 5, and if the model is not Descending, FillupToTheLeft rereads the edit
			// field, builds a descending tree and sets toColumn to 4.
			if (toColumn == rowModel.ToneStockTree.StartingToneStock.NotesCount &&
				!rowModel.Descending) {
				FillupToTheLeft (sender);
			}
			refresh ();
		}
		[Action ("ExpandToRightClicked:")]
		void ExpandToRightClicked (NSObject sender)
		{
			if (rowModel == null || rowModel.ToneStockTree == null) {
				DisplayPopup ("Iterativer Modus noch nicht gestartet", "Bitte Tonvorrat eingeben und auf einer der Auffüllen-Tasten drücken");
				return;
			}
			if (toColumn >= 12)
				return;
			toColumn++;
			// Mirror case: after FillupToTheLeft on a 5-note stock, toColumn is 4. One step right
			// reaches 5 and, for a Descending model, rebuilds through FillupToTheRight with
			// toColumn 6.
			if (toColumn == rowModel.ToneStockTree.StartingToneStock.NotesCount &&
				rowModel.Descending) {
				FillupToTheRight (sender);
			}
			refresh ();
		}

		[Action ("FillupToTheLeft:")]
		void FillupToTheLeft (NSObject sender)
		{
			toneStock = getToneStockFromEditField ();
			if (toneStock == null)
				return;

			// Stocks under 4 notes are ignored, which keeps toColumn = NotesCount - 1 at 3 or
			// more.
			if (toneStock.NotesCount < 4) {
				return;
			}
			var tree = new ToneStockTree {
				StartingToneStock = toneStock,
				Descending = true
			};
			tree.Calculate ();
			this.rowModel = new RowModel {
				ToneStockTree = tree
			};
			this.toColumn = toneStock.NotesCount - 1;
			refresh ();
		}

		[Action ("FillupToTheRight:")]
		void FillupToTheRight (NSObject sender)
		{
			toneStock = getToneStockFromEditField ();
			if (toneStock == null)
				return;

			// Stocks of 12 or more notes are ignored, which keeps toColumn = NotesCount + 1 at 12
			// or less.
			if (toneStock.NotesCount >= 12) {
				return;
			}
			var tree = new ToneStockTree {
				StartingToneStock = toneStock,
				Descending = false
			};
			tree.Calculate ();
			this.rowModel = new RowModel {
				ToneStockTree = tree
			};
			this.toColumn = toneStock.NotesCount + 1;
			refresh ();

		}

		[Action ("InfoButtonPressed:")]
		void InfoButtonPressed (NSObject sender)
		{
			String text = ToneStockTextField.StringValue;
			if (text == "")
				return;
			// Convert to uppercase for Tonstock
			text = text.ToUpper ();
			// Writes the uppercase text back, because getToneStockFromEditField reads the field,
			// not this local.
			ToneStockTextField.StringValue = text;

			ToneStock stock = getToneStockFromEditField ();
			if (stock == null)
				return;
			QuintSortedTextField.StringValue = stock.QuintCircleSorted.ToString ();
			TonalSortedTextField.StringValue = stock.TonalSorted.ToString ();
			BinaryValue.StringValue = stock.BinaryValue.ToString ();
			String bString = Convert.ToString (stock.BinaryValue, 2);
			// Left-pads to 12 binary digits: a BinaryValue of 5 gives "101", and Substring(3)
			// supplies nine zeros.
			bString = ("000000000000").Substring (bString.Length) + bString;
			BitmapTextField.StringValue = bString;
			QuintGravityTextField.StringValue = stock.QuintGravity.ToString ();
			QuintNormalizedTextField.StringValue = stock.QuintNomalized.ToString ();
			TonalNormalizedTextField.StringValue = stock.TonalNormalized.ToString ();
			// Looks up the musical name in References by the same BinaryValue.
			MusicalNameField.StringValue = References.Instance [stock.BinaryValue].Name;
		}

		[Action ("LostFoucs:")]
		void LostFoucs (NSObject sender)
		{
		}

		[Action ("RefreshButtonClicked:")]
		void RefreshButtonClicked (NSObject sender)
		{
			if (rowModel == null || rowModel.ToneStockTree == null) {
				DisplayPopup ("Iterativer Modus noch nicht gestartet", "Bitte Tonvorrat eingeben und auf einer der Auffüllen-Tasten drücken");
				return;
			} else
				refresh ();
		}

		[Action ("TransponeButtonClicked:")]
		void TransponeButtonClicked (NSObject sender)
		{
			ToneStock tone = getToneStockFromEditField ();
			if (tone == null)
				return;
			// A failed parse shows a popup but continues with transp at 0.
			int transp = 0;
			try {
				transp = Int32.Parse (TransponeEditField.StringValue);
			} catch {
				DisplayPopup ("Fehler", "Kein güliger Zahlenwert oder Feld leer "
				+ TransponeEditField.StringValue + " ");
			}
			TransponeResultField.StringValue = tone.Transpose (transp).ToString(); ;

		}
		/// <summary>
		/// Shows a modal warning alert with one OK button; being static, it needs no controller
		/// instance.
		/// </summary>
		public static void DisplayPopup (String title, String text)
		{
			NSAlert alert = new NSAlert ();
			alert.MessageText = text;
			alert.InformativeText = title;
			alert.AlertStyle = NSAlertStyle.Warning;
			alert.AddButton ("OK");
			// Blocks until the user presses OK.
			alert.RunModal ();
		}

		/// <summary>
		/// Disposes each non-null outlet wrapper and clears its reference.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (BinaryValue != null) {
				BinaryValue.Dispose ();
				BinaryValue = null;
			}

			if (BitmapTextField != null) {
				BitmapTextField.Dispose ();
				BitmapTextField = null;
			}

			if (ExpandToLeft != null) {
				ExpandToLeft.Dispose ();
				ExpandToLeft = null;
			}

			if (ExpandToRight != null) {
				ExpandToRight.Dispose ();
				ExpandToRight = null;
			}

			if (QuintGravityTextField != null) {
				QuintGravityTextField.Dispose ();
				QuintGravityTextField = null;
			}

			if (QuintNormalizedTextField != null) {
				QuintNormalizedTextField.Dispose ();
				QuintNormalizedTextField = null;
			}

			if (QuintSortedTextField != null) {
				QuintSortedTextField.Dispose ();
				QuintSortedTextField = null;
			}

			if (TableColumn3 != null) {
				TableColumn3.Dispose ();
				TableColumn3 = null;
			}

			if (TableView != null) {
				TableView.Dispose ();
				TableView = null;
			}

			if (TableViewScrollView != null) {
				TableViewScrollView.Dispose ();
				TableViewScrollView = null;
			}

			if (TonalNormalizedTextField != null) {
				TonalNormalizedTextField.Dispose ();
				TonalNormalizedTextField = null;
			}

			if (TonalSortedTextField != null) {
				TonalSortedTextField.Dispose ();
				TonalSortedTextField = null;
			}

			if (ToneStockTextField != null) {
				ToneStockTextField.Dispose ();
				ToneStockTextField = null;
			}

			if (TransponeEditField != null) {
				TransponeEditField.Dispose ();
				TransponeEditField = null;
			}

			if (TransponeResultField != null) {
				TransponeResultField.Dispose ();
				TransponeResultField = null;
			}

			if (MusicalNameField != null) {
				MusicalNameField.Dispose ();
				MusicalNameField = null;
			}
		}
	}
}
