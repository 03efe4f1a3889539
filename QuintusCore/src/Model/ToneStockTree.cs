/*
 * Expands a starting stock recursively, adding notes or, when Descending, removing them, and stops
 * below three or above twelve notes. No stock is shared between branches, so ascending from three
 * notes builds 9·8·…·1 = 362,880 twelve-note leaves.
 */
using System.Collections.Generic;

namespace QuintusCore.Model
{
    public class ToneStockTree
    {
        #region Properties
        public ToneStock StartingToneStock { get; set; }
        public bool Descending { get; set; }
        #endregion
        public ToneStockTree() { }
        public void Calculate()
        {
            Calculate(StartingToneStock);
        }

        public void Calculate(ToneStock currentToneStock)
        {
            if (currentToneStock.NotesCount > 12 || currentToneStock.NotesCount < 3) return;
            List<ToneStock> toneStocks = Descending ?
            currentToneStock.FillUpToLeft():
            currentToneStock.FillUpToRight();
            foreach(ToneStock ts in toneStocks) Calculate(ts);
        }
    }
}
