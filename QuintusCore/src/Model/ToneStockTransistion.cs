/*
 * Links two stocks that differ by one note: Previous lacks the note, Next has it, and Difference
 * is that note.
 */
namespace QuintusCore.Model
{
    public class ToneStockTransistion
    {
        #region Properties
        public ToneStock PreviousToneStock { get; set; }
        public ToneStock NextToneStock { get; set; }
        public Note Difference { get; set; }
        #endregion
        public ToneStockTransistion() { }
    }

}
