// Stand-in for IntX of the Oyster.Math big-integer library, which is not served: parsing and the
// ordering that CustomComparer needs, with the number held in System.Numerics.BigInteger.
using System;
using System.Numerics;

namespace Oyster.Math
{
    /// <summary>
    /// A non-negative whole number of any length.
    /// </summary>
    public sealed class IntX : IComparable
    {
        private const string DIGITS = "0123456789ABCDEF";

        private BigInteger m_objValue;

        private IntX(BigInteger p_objValue)
        {
            this.m_objValue = p_objValue;
        }

        /// <summary>
        /// Reads the digits of p_strValue in the base (2 to 16). Text that is empty or holds a
        /// character that is no digit of the base throws a FormatException.
        /// </summary>
        public static IntX Parse(string p_strValue, uint p_uintBase)
        {
            if (p_strValue.Length == 0)
            {
                throw new FormatException("No digits to parse.");
            }
            BigInteger objValue = BigInteger.Zero;
            foreach (char chrDigit in p_strValue)
            {
                int intDigit = DIGITS.IndexOf(char.ToUpperInvariant(chrDigit));
                if (intDigit < 0 || intDigit >= p_uintBase)
                {
                    throw new FormatException("'" + chrDigit + "' is not a digit of base " + p_uintBase + ".");
                }
                objValue = objValue * p_uintBase + intDigit;
            }
            return new IntX(objValue);
        }

        public int CompareTo(object p_objOther)
        {
            return this.m_objValue.CompareTo(((IntX)p_objOther).m_objValue);
        }
    }
}
