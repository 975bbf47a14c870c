/*
 * String-search helpers for StringBuilder that read characters through its indexer without calling
 * ToString.
 */
using System.Linq;
using System.Text;

namespace BraroTec
{
    public static class StringBuilderExtension
    {
        public static int IndexOf(this StringBuilder sb ,string s)
        {
            char[] cs = new char[s.Length];
            int j = 0;
            foreach (char c in s)
            {
                cs[j++] = c;
            }

            // Start positions stop where s still fits, so an s longer than sb returns -1. For sb
            // "abcabc" and s "ca", i=2 matches both characters and returns 2.
            for (int i = 0; i < sb.Length - s.Length + 1; i++)
            {
                if (sb[i] == cs[0])
                {
                    for (int k = 0; k < s.Length; k++)
                    {
                        if (sb[i + k] != cs[k])
                        {
                            break;
                        }
                        if (k == s.Length - 1)
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }


        /// <summary>
        /// Copies length characters from start: (2, 3) copies characters 2..4.
        /// </summary>
        public static string Substring(this StringBuilder sb, int start, int length)
        {
            StringBuilder tmp = new StringBuilder();
            // Reads only the requested range, one character at a time through the indexer.
            for (int i = start; i < start + length; i++)
            {
                tmp.Append(sb[i]);
            }
            return tmp.ToString();
        }
    }
}
