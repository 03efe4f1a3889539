/*
 * Models one note of the twelve-tone octave: a name, a frequency and a one-bit BinaryValue whose
 * bit position sets its place in quint sorting. Constructors either look the note up in the shared
 * Octaves table or copy another note. Transpose steps through that table's chromatic order and
 * returns a new Note rather than the table's own instance.
 */
namespace QuintusCore.Model
{
    public class Note
    {
        #region Properties
        public string Name { get; set; }
        public char BaseNote {
            get { return Name.Length > 0 ? Name[0] : ' '; }
        }
        public bool IsSharp {
            get { return Name.Length > 1 && Name[1] == '#'; }
        }
        public double AbsoluteFrequency { get; set; }
        public double RelativeFrequency {
            // Ratio to C, the first table frequency at 261.626 Hz: A at 440 gives about 1.682.
            get { return AbsoluteFrequency / 261.626; }
        }
        public int BinaryValue { get; internal set; }
        public int QuintValue {
            get { return BinaryValue; }
        }
        #endregion
        internal bool isInsideOf(int binaryValue)
        {
            // True when this note's bit is set in a combined mask, e.g. G (2) inside 19, which is
            // C (1) + G (2) + E (16).
            return (binaryValue & BinaryValue) > 0;
        }
        public int BitNumber {
            get
            {
                // Only the one-bit values 1..2048 map to 0..11; a mask with several bits, such as
                // 3, falls through the loop to -1.
                if (BinaryValue < 1 || BinaryValue > 4095)
                {
                    return -1;
                }
                for (int i = 0, bitValue = 1; i < 13; i++, bitValue <<= 1)
                {
                    if (bitValue == BinaryValue)
                    {
                        return i;
                    }
                }
                return -1;
            }
            set
            {
                BinaryValue = 1 << value;
            }
        }

        public Note() { }
        public Note(string name) {
            Name = name;
            // GetByName gives null for an unknown name, so this constructor only accepts names in the
            // octave table.
            Note n = Octaves.Instance.Diatonic.GetByName(name);
            BinaryValue = n.BinaryValue;
            AbsoluteFrequency = n.AbsoluteFrequency;
        }
        public Note(Note note)
        {
            Name = note.Name;
            AbsoluteFrequency = note.AbsoluteFrequency;
            BinaryValue = note.BinaryValue;
        }
        internal Note Transpose(int notesCount)
        {
            // Chromatic position (C=0 … H=11) plus the step count, wrapped to 0..11. C#'s % keeps
            // the sign, hence the add on the next line: A (9) + 5 gives 2 (D), and C (0) - 1 gives
            // 11 (H).
            int i = TonalDistance + notesCount;
            i %= 12;
            if (i < 0) i += 12;
            return new Note(Octaves.Instance.Diatonic.GetByPosition(i));
        }

        internal int QuintDistance
        {
            get { return BitNumber; }
        }
        internal int TonalDistance
        {
            get { return Octaves.Instance.Diatonic.GetPositionByName(Name); }
        }
    }
}
