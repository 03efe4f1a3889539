/*
 * Plain holder for a row model, a table view, a data source and a delegate, with no behavior of
 * its own.
 */
using QuintusCore.UI;
using AppKit;
namespace QuintusCocoa.UI
{
	public class TableViewRefresher
	{
		public TableViewRefresher ()
		{
		}
		public RowModel RowModl { get; set; }
		public NSTableView TableView { get; set; }
		public DataSource DataSource { get; set; }
		public TableViewDelegate TableViewDelegate { get; set; }

	}
}
