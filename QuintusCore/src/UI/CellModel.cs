/*
 * Wraps one stock as a grid cell. Its column comes from the note count, its displayed row from Row
 * and RowSpan, and three labels show how it was reached, its notes and its quint gravity.
 */
using System;

namespace QuintusCore.UI
{
	public class CellModel
	{
		#region Subtypes
		public delegate void ActiveChanged();
		#endregion
		#region Properties
		public Model.ToneStock ToneStock { get; set; }
		public int Column {
			get { return ToneStock.NotesCount - 3; }
		}
		public int Row { get; set; }
		public int RowSpan { get; set; }
		public int ResultingRow {
			// Centres a parent over the rows its subtree used: Row 2 with RowSpan 4 gives 2 + 3/2
			// = 3.
			get { return (RowSpan > 0 ? (RowSpan - 1) / 2 : 0) + Row; }
		}
		#endregion
		public override int GetHashCode()
		{
			// RowModel files cells under this value, and Cell(row, column) rebuilds it, so lookups
			// go by displayed row; columns 0..9 stay below 16.
			return ResultingRow * 16 + Column;
		}
		public bool Descending { get; internal set; }
		public string Label1 {
			get {
				// Shows the note that separates this stock from its parent, marked as removed when
				// Descending and as added otherwise.
				if (Descending ? ToneStock.ForwardTransitions.Count > 0 : ToneStock.BackwardTransitions.Count > 0) {
					return Descending ?
					"-" + ToneStock.ForwardTransitions[0].Difference.Name :
					"+" + ToneStock.BackwardTransitions[0].Difference.Name;
				}
				return "";
			}
		}
		public string Label2 {
			get { return ToneStock.ToString(); }
		}
		public string Label3 {
			get { return String.Format("Qsk = {0}", ToneStock.QuintGravity); }
		}

		public bool Divider { get; }
		public int AlternativColumn { get; }

		public bool Active
		{
			get { return ToneStock.Active; }
			// Writes through to the stock, which RowModel reads to decide whether to expand it.
			set { ToneStock.Active = value; }
		}

		public CellModel.ActiveChanged OnActiveChanged { get; set; }
		public bool Last { get; set; }

		public CellModel(bool divider = false, int alternativeColumn = -1)
		{
			Divider = divider;
			AlternativColumn = alternativeColumn;
		}

		public Object Cell {
			get { return null; }
		}
	}
}
