/*
 * Counts table rows as two control rows plus the RowModel's MaxRow, or just two when no model is
 * set, and forwards cell lookups to that model.
 */
using System;
using Foundation;
using AppKit;
using QuintusCore.UI;

namespace QuintusCocoa
{
	public class DataSource : NSTableViewDataSource
	{
		public RowModel RowModel { get; internal set; }

		public DataSource ()
		{
		}

		// - TableView Data Source
		public override nint GetRowCount (NSTableView tableView)
		{
			return (RowModel == null) ? 2 : 2+RowModel.MaxRow;
						
		}

		internal CellModel Cell(nint row, int column) => RowModel.Cell ((int)row, column);

	}
}
