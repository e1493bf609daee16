using System;

namespace CaltaFen.Library.Text
{
    /// <summary>
    /// How like a given text other texts are: 1 for the same text, down to 0 for texts that
    /// share nothing, as 1 - (edit distance / length of the longer text).
    /// </summary>
    public class FuzzyComparator
    {
        private readonly string _text;

        public FuzzyComparator(string text)
        {
            _text = text ?? string.Empty;
        }

        public float CompareTo(string other)
        {
            other = other ?? string.Empty;
            int longer = Math.Max(_text.Length, other.Length);
            if (longer == 0)
            {
                return 1.0F;
            }
            return 1.0F - (float)EditDistance(_text, other) / longer;
        }

        /// <summary>The least number of single-character inserts, deletes and changes from a to b.</summary>
        private static int EditDistance(string a, string b)
        {
            var previous = new int[b.Length + 1];
            var current = new int[b.Length + 1];
            for (int j = 0; j <= b.Length; j++)
            {
                previous[j] = j;
            }
            for (int i = 1; i <= a.Length; i++)
            {
                current[0] = i;
                for (int j = 1; j <= b.Length; j++)
                {
                    int change = previous[j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1);
                    current[j] = Math.Min(change, Math.Min(previous[j] + 1, current[j - 1] + 1));
                }
                int[] swap = previous;
                previous = current;
                current = swap;
            }
            return previous[b.Length];
        }
    }
}
