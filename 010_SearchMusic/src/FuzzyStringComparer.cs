using System;
using System.Text;

namespace BelsaTra.ArtistBrowser
{
    /// <summary>
    /// Compares artist and track names loosely: case, punctuation, diacritics and a leading "the"
    /// make no difference. 0 means the same name.
    /// </summary>
    public class FuzzyStringComparer
    {
        public int Compare(string x, string y)
        {
            return String.CompareOrdinal(Simplify(x), Simplify(y));
        }

        /// <summary>
        /// Lower case without diacritics and punctuation, single spaces, no leading "the": "The
        /// Beatles!" and "beatles" both give "beatles", "AC/DC" gives "acdc".
        /// </summary>
        private static string Simplify(string name)
        {
            StringBuilder result = new StringBuilder();
            foreach (char c in (name ?? "").Normalize(NormalizationForm.FormD).ToLowerInvariant())
            {
                if (char.IsLetterOrDigit(c))
                    result.Append(c);
                else if (char.IsWhiteSpace(c) && result.Length > 0 && result[result.Length - 1] != ' ')
                    result.Append(' ');
            }
            string simple = result.ToString().Trim();
            return simple.StartsWith("the ") ? simple.Substring(4) : simple;
        }
    }
}
