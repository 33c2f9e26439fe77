using System;
using System.Linq;

namespace BelriDex.Shared
{
    /// <summary>
    /// Builds payment reference numbers with a trailing check digit.
    /// </summary>
    public class ReferenceNumberCalculator
    {
        public static string CreateReferenceNumber(int prefix, int number)
        {

            int Check(string n)
            {
                // Weights 7, 3, 1 repeat from the rightmost digit leftwards.
                int[] weights = { 7, 3, 1 };
                int sum = n.Reverse().Select((p, i) => int.Parse(p.ToString()) * weights[i % 3]).Sum();
                int k = sum % 10;
                // Distance to the next multiple of ten; e.g. prefix 1, number 23 gives "100023",
                // sum 3*7+2*3+0*1+0*7+0*3+1*1 = 28, check digit 2, result "1000232".
                return k == 0 ? 0 : 10 - k;
            }

            // number is zero-padded to at least five digits; a negative prefix or number puts '-'
            // in the string and int.Parse throws.
            string n1 = $"{prefix}{number:D5}";
            return $"{n1}{Check(n1)}";
        }
    }
}
