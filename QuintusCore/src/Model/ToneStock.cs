/*
 * Represents a set of notes and builds the graph of sets that differ by one note. Each stock keeps
 * its distinct notes in Notes and every added note, repeats included, in OriginalNotes;
 * BinaryValue sums the distinct notes' bits into a 12-bit mask. FillUpToRight and FillUpToLeft
 * create copies with one note added or removed, linking parent and child through one shared
 * ToneStockTransistion. Rotating the mask gives MinimalValue, which AllVariants uses to keep one
 * stock per rotation class, and QuintGravity counts notes by a pattern over bit numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace QuintusCore.Model
{
    public class ToneStock
    {
        #region Properties
        public string Name { get; set; }
        public int BinaryValue
        {
            get { return SumBinaryValues(); }
            // Rebuilds both lists from the mask in table order, so 21 (1+4+16) yields C, D, E;
            // Name and the transition lists are left unchanged.
            set { Notes.Clear(); OriginalNotes.Clear(); NotesFromBinaryValue(value); }
        }
        #endregion
        #region Fields
        List<Note> Notes = new List<Note>();
        List<Note> OriginalNotes = new List<Note>();
        /// <summary>
        /// Set when NotesFromNames meets a name that is not in the table.
        /// </summary>
        public bool Erroneous { get; private set; } = false;
        #endregion
        public List<ToneStockTransistion> ForwardTransitions { get;  } = new List<ToneStockTransistion>();
        public List<ToneStockTransistion> BackwardTransitions { get;  } = new List<ToneStockTransistion>();
        public bool Active { get; internal set; } = true;
        public ToneStock() { }

        public ToneStock(string notes) : this()
        {
            NotesFromNames(notes);
            // Replacing OriginalNotes with a copy of Notes drops any repeats the name list had.
            OriginalNotes = new List<Note>(Notes);
        }

        public ToneStock(int binaryValue) : this()
        {
            NotesFromBinaryValue(binaryValue);
            OriginalNotes = new List<Note>(Notes);
        }

        public ToneStock(ToneStock toneStock)
        {
            Notes = new List<Note>(toneStock.Notes);
            OriginalNotes = new List<Note>(toneStock.OriginalNotes);
            Name = toneStock.Name;
        }

        public void Add(Note note)
        {
            OriginalNotes.Add(note);
            // Contains compares references because Note does not override Equals. Table notes
            // therefore deduplicate, but a separate Note object with the same name is added again.
            if (!Notes.Contains(note)) Notes.Add(note);
        }
        public void Remove(Note note)
        {
            while (OriginalNotes.Contains(note)) OriginalNotes.Remove(note);
            Notes.Remove(note);
        }
        public virtual ToneStock newToneStockWithoutNote(Note note)
        {
            ToneStock r = new ToneStock(this);
            r.Remove(note);
            // The edge always runs from the smaller stock (Previous) to the larger (Next);
            // FillUpToLeft also puts this same object into the parent's BackwardTransitions.
            r.ForwardTransitions.Add(new ToneStockTransistion()
            {
                NextToneStock = this,
                PreviousToneStock = r,
                Difference = note
            });
            return r;
        }
        public virtual ToneStock newToneStockWithNote(Note note)
        {
            ToneStock r = new ToneStock(this);
            r.Add(note);
            // Same edge shape as above; FillUpToRight also puts this object into the parent's
            // ForwardTransitions.
            r.BackwardTransitions.Add(new ToneStockTransistion()
            {
                PreviousToneStock = this,
                NextToneStock = r,
                Difference = note
            });
            return r;
        }
        private List<Note> LackingNotes
        {
            get
            {
                List<Note> r = new List<Note>();
                // Table notes absent from Notes, kept in chromatic order.
                foreach (Note n in Octaves.Instance.Diatonic.Notes) if (!Notes.Contains(n)) r.Add(n);
                return r;
            }
        }

        public List<ToneStock> FillUpToRight(int quintGravity = -1)
        {
            List<ToneStock> r = new List<ToneStock>();
            foreach (Note n in LackingNotes)
            {
                ToneStock toneStock = newToneStockWithNote(n);
                // Every child is linked, including those the quintGravity filter then leaves out
                // of the result; -1 disables the filter. Calling this twice links each child
                // twice.
                ForwardTransitions.Add(toneStock.BackwardTransitions[0]);
                if (quintGravity == -1 || quintGravity == toneStock.QuintGravity) r.Add(toneStock);
            }
            return r;
        }
        public List<ToneStock> FillUpToLeft(int quintGravity = -1)
        {
            List<ToneStock> r = new List<ToneStock>();
            foreach (Note n in Notes)
            {
                ToneStock toneStock = newToneStockWithoutNote(n);
                BackwardTransitions.Add(toneStock.ForwardTransitions[0]);
                if (quintGravity == -1 || quintGravity == toneStock.QuintGravity) r.Add(toneStock);
            }
            return r;
        }
        private void NotesFromBinaryValue(int binaryValue)
        {
            foreach (Note n in Octaves.Instance.Diatonic.Notes)
            {
                if (n.isInsideOf(binaryValue)) Add(n);
            }
        }
        string[] splitNames(string names)
        {
            string r = "";
            List<string> l = new List<string>();
            foreach (char c in names)
            {
                if (Char.IsLetter(c))
                {
                    // Each letter starts a new name and each '#' extends the last one; other
                    // characters are dropped, so "C#EG" gives C#, E, G. A '#' before any letter
                    // has no name to extend and throws.
                    r = $"{c}";
                    l.Add(r);
                }
                else
                {
                    if (c == '#')
                    {
                        r += $"{c}";
                        l[l.Count - 1] = r;
                    }
                }
            }
            return l.ToArray();
        }
        private void NotesFromNames(string names)
        {
            // Upper-cases the input, treats commas like dashes and maps B to H. Dashed input is
            // split and trimmed, so "c, e, g" gives C, E, G; anything else goes through
            // splitNames, where "CIS" becomes C, I, S.
            names = names.ToUpper().Replace(',', '-').Replace('B', 'H');
            string[] namesArray = names.Contains("-") ? names.Split('-') : splitNames(names);
            Notes.Clear();
            foreach (string name in namesArray)
            {
                Note n = Octaves.Instance.Diatonic.GetByName(name.Trim());
                if (n == null) Erroneous = true;
                Add(n);
            }
        }
        private int SumBinaryValues()
        {
            int sum = 0;
            foreach (Note n in Notes) sum += n.BinaryValue;
            return sum;
        }
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            bool first = true;
            foreach(Note n in Notes)
            {
                // Names in Notes order, joined by " - ", e.g. "C - E - G".
                stringBuilder.Append(first ? "" : " - ").Append(n.Name);
                first = false;
            }
            return stringBuilder.ToString();
        }
        private bool isNoteWithBitNumber(int bitNumber)
        {
            // Wraps around, so bit 11 plus 1 checks bit 0.
            bitNumber %= 12;
            foreach (Note n in Notes) if (n.BitNumber == bitNumber) return true;
            return false;
        }
        private bool isQuintGravityRelevant(int index)
        {
            // A note counts when the notes one and two bits further on are present and the note
            // seven bits on is absent. For C, D, G: C (bit 0) has G (1) and D (2) and no C# (7),
            // so it counts; G lacks A (3), and D lacks both A and E, so QuintGravity is 1.
            int bitNumber = Notes[index].BitNumber;
            if (!isNoteWithBitNumber(bitNumber + 1)) return false;
            if (!isNoteWithBitNumber(bitNumber + 2)) return false;
            if (isNoteWithBitNumber(bitNumber + 7)) return false;
            return true;
        }
        public int QuintGravity {
            get {
                int r = 0;
                for(int i=0;i< Notes.Count; i++) { if (isQuintGravityRelevant(i)) r++; }
                return r;
            }
        }

        public ToneStock QuintCircleSorted
        {
            get
            {
                ToneStock toneStock = new ToneStock(this);
                // Orders by bit number; quintComparer sorts a null first argument after the other
                // note.
                toneStock.OriginalNotes.Sort(quintComparer);
                toneStock.Notes.Sort(quintComparer);
                return toneStock;
            }
        }

        public ToneStock TonalSorted
        {
            get
            {
                ToneStock toneStock = new ToneStock(this);
                toneStock.OriginalNotes.Sort(tonalComparer);
                toneStock.Notes.Sort(tonalComparer);
                return toneStock;
            }
        }
        bool InsideOf(List<ToneStock> destination)
        {
            // Matches on BinaryValue, so note order and repeats are ignored.
            foreach (ToneStock toneStock in destination) if (toneStock.BinaryValue == BinaryValue) return true;
            return false;
        }
        int quintComparer(Note x, Note y)
        {
            if (x == null) return 1;
            return x.BitNumber.CompareTo(y.BitNumber);
        }
        int tonalComparer(Note x, Note y)
        {
            if (x == null) return 1;
            return x.TonalDistance.CompareTo(y.TonalDistance);
        }
        public void transpose(List<Note> notes, int notesCount)
        {
            // Replaces each entry in place with the new Note that Transpose returns.
            for (int i = 0; i < notes.Count; i++) notes[i] = notes[i].Transpose(notesCount);
        }
        public ToneStock Transpose(int notesCount)
        {
            ToneStock toneStock = new ToneStock(this);
            transpose(toneStock.Notes, notesCount);
            transpose(toneStock.OriginalNotes, notesCount);
			return toneStock;
        }
        int shiftLeft(int value, int positionCount)
        {
            // Rotates a 12-bit mask: 2048 (bit 11) shifted by 1 gives t = 4096, w = 0 and z = 1,
            // so the result is 1.
            int t = value << positionCount;
            int w = t & 4095;// get the 12 least significant bits
            int z = t >> 12; // get the rest after the first 12 bits
            return w + z;
        }

        int MinimalValue
        {
            get
            {
                int b = BinaryValue;
                int r = b;
                // Eleven shifts plus the start cover all twelve rotations.
                for (int i = 0; i < 11; i++)
                {
                    b = shiftLeft(b, 1);
                    // Keeps the smallest of the twelve rotations, so masks that are rotations of
                    // each other share this value; every single-note mask ends at 1.
                    if (r > b) r = b;
                }
                return r;
            }
        }
        public ToneStock TonalNormalized
        {
            // Rebuilt from a bare mask, so the result has no Name and no repeated notes.
            get { return new ToneStock(MinimalValue).TonalSorted; }
        }
        public ToneStock QuintNomalized
        {
            get { return new ToneStock(MinimalValue).QuintCircleSorted; }
        }

        public int NotesCount { get { return Notes.Count; } }
        public int OriginalNotesCount { get { return OriginalNotes.Count; } }
        static void findVariants(List<ToneStock> toneStocks, int startingNote, int notesCount, ToneStock toneStock, bool oneOnly)
        {
            if (notesCount == 0) toneStocks.Add(toneStock);
            else
            {
                // Builds combinations of table positions in increasing order, and oneOnly pins the
                // first pick to startingNote. The bound 13 - notesCount leaves room for the picks
                // still needed: with three notes left to choose, i stops at 9.
                for (int i = startingNote; i < (oneOnly ? startingNote + 1 : 13 - notesCount); i++)
                {
                    ToneStock ts = new ToneStock(toneStock);
                    ts.Add(Octaves.Instance.Diatonic.GetByPosition(i));
                    findVariants(toneStocks, i + 1, notesCount - 1, ts, false);
                }
                toneStock = null;
            }
        }

        public static List<ToneStock> AllVariants(int NotesCount)
        {
            List<ToneStock> toneStocks = new List<ToneStock>();
            // Every generated stock contains C, and any non-empty mask can be rotated to set bit
            // 0, so each rotation class appears. For three notes, C plus two of the other eleven
            // gives 55 candidates; those sharing a MinimalValue are then removed, keeping the
            // earliest of each.
            findVariants(toneStocks, 0, NotesCount, new ToneStock(), true);
            List<ToneStock> toneStocksToRemove = new List<ToneStock>();
            for(int j=0;j<toneStocks.Count;j++)
            {
                int minimalValue = toneStocks[j].MinimalValue;
                for (int i = j + 1; i < toneStocks.Count; i++)
                {
                    if (minimalValue == toneStocks[i].MinimalValue) toneStocksToRemove.Add(toneStocks[i]);
                }
                foreach (var t in toneStocksToRemove) toneStocks.Remove(t);
            }
            return toneStocks;
        }
        public static List<ToneStock> VariantsForQuintGravity(int NotesCount, int QuintGravity)
        {
            List<ToneStock> toneStocks = AllVariants(NotesCount);

            List<ToneStock> variantsForQuintGravity = new List<ToneStock>();
            toneStocks.ForEach((variant) => {
                // Keeps only the variants whose QuintGravity equals the requested count exactly.
                if (variant.QuintGravity == QuintGravity) variantsForQuintGravity.Add(variant);
            });

            return variantsForQuintGravity;
        }

        private static void merge(List<ToneStock> destination, ToneStock source)
        {
            if (!source.InsideOf(destination)) destination.Add(source); ;
        }
        private static void merge(List<ToneStock> destination, List<ToneStock> source)
        {
            foreach (ToneStock toneStock in source) merge(destination, toneStock);
        }

        public static List<ToneStock> Merge(List<ToneStock>[] toneStockListsArray)
        {
            // The first list is extended in place and returned, and an empty array gives null. A
            // stock from a later list is added only when no stock already there has the same
            // BinaryValue; duplicates inside the first list stay.
            List<ToneStock> result = toneStockListsArray.Length == 0 ? null : toneStockListsArray[0];
            for (int i = 1; i < toneStockListsArray.Length; i++) merge(result, toneStockListsArray[i]);
            return result;
        }

    }
}
