/*
 * Builds the cell views for a table of up to ten columns. Row 0 holds a fill button for each
 * column, row 1 a drop-down of allowed values for each column, and later rows wrapped text for
 * RowModel cells read through DataSource. Column identifiers are parsed as integers 0 to 9 and
 * index both the value lists and the stored selections. The drop-down choices are kept here, so
 * ViewController reads SelectedQuintValues when a fill button fires and hands that same array to
 * the RowModel on refresh.
 */
using System;
using Foundation;
using AppKit;
using QuintusCore.UI;
namespace QuintusCocoa
{
	// https://stackoverflow.com/questions/20014894/cocoa-nstableview-has-nstabviewcolumns-with-button-as-content
	// http://wiki.monobjc.net/mac.nstableview-example-in-c%20section.html

	public class TableViewDelegate : NSTableViewDelegate
	{
		const string ButtonCellIdentifier = "ButtonTableCell";
		const string DropDownCellIdentifier = "DropDownTableCell";

		public delegate void ButtonPressed (int position);

		/// <summary>
		/// Called with the parsed column identifier when a fill button is clicked; it must be set
		/// before any click, because it is invoked without a null check.
		/// </summary>
		public ButtonPressed ButtonPressedHandler { get; set; }

		/// <summary>
		/// Holds one entry per column: -1 stands for "alle", any other value is the chosen number;
		/// the getter exposes this array itself, not a copy.
		/// </summary>
		int[] selectedQsks;
		public int[] SelectedQuintValues {
			get { return selectedQsks; }
		}
		public TableViewDelegate ()
		{
			selectedQsks = new int[10]; // max Spalten
			for (int i = 0; i < 10; i++) {
				selectedQsks [i] = -1; // default: "alle"
			}
		}
		static String[] qsk3 = { "0", "1" };
		static String[] qsk4 = { "0", "1", "2" };
		static String[] qsk5 = { "0", "1", "2", "3" };
		static String[] qsk6 = { "0", "1", "2", "3", "4" };
		static String[] qsk7 = { "0", "1", "2", "3", "4", "5" };
		static String[] qsk8 = { "0", "1", "2", "4" };
		static String[] qsk9 = { "0", "1", "3" };
		static String[] qsk10 = { "0", "2" };
		static String[] qsk11 = { "2" };
		static String[] qsk12 = { "0" };
		/// <summary>
		/// qsks[i] lists the drop-down values for the column with identifier i, so identifier 0
		/// uses qsk3 and identifier 9 uses qsk12.
		/// </summary>
		static String[][] qsks = { qsk3, qsk4, qsk5, qsk6, qsk7, qsk8, qsk9, qsk10, qsk11, qsk12 };

		// - TableView Delegate
		public DataSource DataSource { get; internal set; }
		#region TableView Delegate


		public override nfloat GetRowHeight (NSTableView tableView, nint row)
		{
			// Rows 0 and 1 hold the button and drop-down controls and are 25 points high; every
			// data row is 80.
			return row > 1 ? 80 : 25;
		}

		public override bool ShouldSelectRow (NSTableView tableView, nint row)
		{
			// Row selection is off; clicks on data rows reach ViewController through the table's
			// Action, which refresh installs.
			return false;
		}

		public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			switch (row) {
			case 0:
				return GetButton (tableView, tableColumn);
			case 1:
				return GetDropDown (tableView, tableColumn);
			default:
				return GetText (tableView, tableColumn, row);
			}
		}


		NSView GetButton (NSTableView tableView, NSTableColumn tableColumn)
		{
			// Setup view based on the column selected
			NSButton button = (NSButton)tableView.MakeView (ButtonCellIdentifier, this);
			if (button == null) {
				button = new NSButton ();
				button.Title = "Füllen";
				button.Identifier = tableColumn.Identifier;
				button.Activated += (object sender, EventArgs args) => {
					Console.WriteLine (button.Identifier);
					ButtonPressedHandler (Int32.Parse (button.Identifier));
				};
			}
			return button;
		}

		NSView GetDropDown (NSTableView tableView, NSTableColumn tableColumn)
		{
			// Setup view based on the column selected
			NSPopUpButton button = (NSPopUpButton)tableView.MakeView (DropDownCellIdentifier, this);
			if (button == null) {
				button = new NSPopUpButton ();
				button.PullsDown = false;
			}
			// Items are rebuilt on every call, so a reused pop-up never keeps another column's
			// list; for example, identifier 5 yields alle, 0, 1, 2, 4.
			button.RemoveAllItems ();
			int index = Int32.Parse (tableColumn.Identifier) ;
			String[] quintValues = qsks [index];
			button.AddItem ("alle");
			foreach (String s in quintValues) {
				button.AddItem (s);		
			}
			// Restores the stored choice by matching the item title, with -1 mapped back to
			// "alle".
			String selected = selectedQsks [index] == -1 ? "alle" : "" + selectedQsks [index];
			button.SelectItem (selected);
			// On selection, the title is turned back into a number (or -1 for "alle") and stored
			// under this column's index.
			button.Activated += (object sender, EventArgs args) => {
				Console.WriteLine ((button.SelectedItem.Title));
				// post data to Delegate not Controller
				// for redraw TableView
				selectedQsks [index] =
					button.SelectedItem.Title == "alle" ? -1 : Int32.Parse (button.SelectedItem.Title);
			};

			return button;
		}

		NSView GetText (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			// Table rows from 2 onward map to RowModel rows starting at 0; a null cell leaves an
			// empty, non-editable text field.
			CellModel cell = DataSource.Cell (row - 2, Int32.Parse (tableColumn.Identifier));

			// Setup view based on the column selected
			NSStackView stackView = new NSStackView ();
			stackView.Orientation = NSUserInterfaceLayoutOrientation.Vertical;
			NSTextField textField = new NSTextField ();
			textField.Editable = false;
			if (cell != null) {
				textField.UsesSingleLineMode = false;
				textField.LineBreakMode = NSLineBreakMode.ByWordWrapping;
				textField.Cell.Wraps = true;
				textField.Cell.Scrollable = false;

				textField.Alignment = NSTextAlignment.Center;
				textField.TextColor = cell.Active ? NSColor.Black : NSColor.Gray;
				textField.Bordered = false;
				textField.StringValue = cell.Label1 + "\n" + cell.Label2 + "\n" + cell.Label3;
				// DataSource ignores its table argument, so null is passed. With 7 rows, lastRow
				// is 6, and a Last cell on row 6 gets no separator line.
				var lastRow = DataSource.GetRowCount (null) - 1;
				if (cell.Last && row < lastRow) {
					textField.StringValue = textField.StringValue + "\n===================";
				}
			}
			// put TextField in StackView for "fill" to true
			stackView.AddView (textField, NSStackViewGravity.Center);
			return stackView;
		}
		#endregion
	}
}
