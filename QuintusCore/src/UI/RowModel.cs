/*
 * Lays stocks out as grid cells keyed by displayed row and column, either one per row from a flat
 * list or as a tree walked from the starting stock. The tree walk reads each stock's Active flag
 * and the per-level DesiredQuintValues filter. Revert flips that flag, so a later Clear and
 * CreateCells hides or reopens that branch.
 */
using System.Collections.Generic;

namespace QuintusCore.UI
{
	public class RowModel
	{
		public Dictionary<int, CellModel> Cells { get; private set; } = new Dictionary<int, CellModel>();
		public Model.ToneStockTree ToneStockTree { get; set; }
		public CellModel Cell(int row, int column)
		{
			int key = row * 16 + column;
			if (Cells.ContainsKey(key)) return Cells[key];
			return null;
		}
		public int FinalLevel { get; set; }
		public int[] DesiredQuintValues { get; set; }
		public bool Descending { get { return ToneStockTree.Descending; } }
		public int RowOffset { get; set; }
		public int MaxRow { get; private set; }
		public List<Model.ToneStock> ToneStocks { get; set; }
		public bool ToneStockTreePresent { get { return FinalLevel >= 0; } }
		CellModel lastCell = null;
		public CellModel.ActiveChanged OnActiveChanged { get; set; }

		public RowModel()
		{
			MaxRow = 0;
		}

		public RowModel(List<Model.ToneStock> toneStocks) : this()
		{
			ToneStocks = toneStocks;
		}

		public void CreateCells()
		{
			int row = 0;
			foreach (Model.ToneStock toneStock in ToneStocks)
			{
				CellModel	cell = new CellModel
				{
					ToneStock = toneStock,
					Row = row
				};
				Cells.Add(cell.GetHashCode(), cell);
				row++;
			}
			// -1 marks that no tree was built, which ToneStockTreePresent reads.
			FinalLevel = -1;
			MaxRow = row;
		}

		public void CreateCells(int finalLevel)
		{
			FinalLevel = finalLevel;
			CreateCells(ToneStockTree.StartingToneStock, 0);
		}

		int CreateCells(Model.ToneStock toneStock, int row)
		{
			if (row >= MaxRow) MaxRow = row + 1;
			CellModel cell = new CellModel
			{
				ToneStock = toneStock,
				Row = row,
				Descending = Descending
			};
			lastCell = cell;
			cell.OnActiveChanged = OnActiveChanged;
			// A stock at the final level takes one row and ends the branch.
			if (cell.ToneStock.NotesCount == FinalLevel)
			{
				Cells.Add(cell.GetHashCode(), cell);
				return 1;
			}
			var rowFrom = row;
			// Filter for the child level, at index child note count - 3: ascending from 4 notes
			// reads index 2 for 5-note children. A value of -1 accepts any gravity.
			var desiredActualQuintValue = DesiredQuintValues[toneStock.NotesCount - (Descending ? 4 : 2)];
			if (toneStock.Active)
			{
				foreach (Model.ToneStockTransistion toneStockTransistion in Descending ? toneStock.BackwardTransitions : toneStock.ForwardTransitions)
				{
					Model.ToneStock selectedToneStock = Descending ? toneStockTransistion.PreviousToneStock :
					toneStockTransistion.NextToneStock;
					if (desiredActualQuintValue == -1 || selectedToneStock.QuintGravity == desiredActualQuintValue)
					{
						// Each child returns how many rows its subtree used, so siblings stack one
						// below another.
						row += CreateCells(selectedToneStock, row);
					}
				}
				// lastCell is the last cell created anywhere below this one. If the branch used
				// rows, that cell is flagged Last and lastCell is cleared so enclosing calls skip
				// this step; otherwise this stock still claims one row.
				if (lastCell != null)
				{
					if (row == rowFrom)
					{
						row++;
					}
					else
					{
						lastCell.Last = true;
						lastCell = null;
					}
				}
			}
			else
			{
				// An inactive stock takes one row and its subtree is not shown.
				row++;
			}
			// RowSpan is set before the add because the key from GetHashCode depends on it; a
			// one-row subtree gets 0. A second cell landing on the same key makes Dictionary.Add
			// throw.
			cell.RowSpan = row - rowFrom - 1;
			Cells.Add(cell.GetHashCode(), cell);
			return row - rowFrom;
		}

		public void Clear()
		{
			Cells = new Dictionary<int, CellModel>();
			MaxRow = 0;
		}

		public void Revert(int clickedRow, int clickedColumn)
		{
			var cell = Cell(clickedRow, clickedColumn);
			// Finds the cell by displayed row and column and toggles its stock's Active flag; the
			// layout changes only when the cells are rebuilt.
			if (cell != null) cell.Active = !cell.Active;
		}
	}
}
