/*
 * Holds the twelve notes of one octave in chromatic order C to H, each with a fixed one-bit value,
 * and looks them up by name, position, bit value or bit number. Setting Frequencies pushes each
 * value onto the note at the same index.
 */
using System;
using System.Linq;

namespace QuintusCore.Model
{
    public class Octave
    {
        #region Properties
        public Note[] Notes { get; private set; }

        #endregion
        public double[] Frequencies
        {
            get { return frequencies; }
            set
            {
                frequencies = value;
                // Copies pairwise up to the shorter length, so extra frequencies are ignored and
                // notes past the array's end keep their old value; assigning the public field
                // directly skips this copy.
                for (int i = 0; i < Math.Min(value.Length, Notes.Length); i++) Notes[i].AbsoluteFrequency = value[i];
            }
        }
        #region Fields
        public double[] frequencies;
        const int MAX_NOTES = 12;
        #endregion
        public Octave()
        {
            Notes = new Note[MAX_NOTES];
            prefill();
        }
        void prefill()
        {
            // C, Cis, D, Dis, E, F, Fis, G, Gis, A, Ais, H
            string[] names = new string[] { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "H" };
            // Traced to bit numbers: C=0, G=1, D=2, A=3, E=4, H=5, F#=6, C#=7, G#=8, D#=9, A#=10,
            // F=11, the order that quint sorting follows.
            int[] bitValues = new int[] { 1, 128, 4, 512, 16, 2048, 64, 2, 256, 8, 1024, 32 };
            for (int i = 0; i < MAX_NOTES; i++)
            {
                Notes[i] = new Note();
                Notes[i].Name = names[i];
                Notes[i].BinaryValue = bitValues[i];
            }
        }

        public Note GetByBinaryValue(int binaryValue)
        {
            foreach (Note n in Notes)
            {
                // Matches exactly, so a mask holding several notes returns null.
                if (n.BinaryValue == binaryValue) return n;
            }
            return null;
        }
        public Note GetByName(String name)
        {
            foreach (Note n in Notes)
            {
                if (n.Name == name) return n;
            }
            return null;
        }
        public Note GetByPosition(int position) { return Notes[position]; }
        public Note GetByBitNumer(int bitNumber)
        {
            foreach (Note n in Notes)
            {
                if (n.BitNumber == bitNumber) return n;
            }
            return null;
        }
        internal int GetPositionByName(string name)
        {
            for (int i = 0; i < MAX_NOTES; i++)
            {
                if (Notes[i].Name == name) { return i; }
            }
            // -1 when absent, and Note.TonalDistance passes that on unchanged.
            return -1;
        }
    }
}
