/*
 * Holds a single shared Octave, created when the class is first used. Its frequencies are assigned
 * in the table's C-to-H order, so index 9, A, gets 440.
 */
namespace QuintusCore.Model
{
    public class Octaves
    {
        #region Singelton Design Pattern
        private Octaves() {
            Diatonic = new Octave();
            Diatonic.Frequencies = new double[] {
                261.626, 277.183, 293.665, 311.127, 329.528, 349.228, 369.994, 391.995, 415.305, 440, 466.164, 493.883
            };
        }
        private static Octaves instance = new Octaves();
        public static Octaves Instance { get { return instance; } }

        public Octave Diatonic { get;  }
        #endregion
    }
}
