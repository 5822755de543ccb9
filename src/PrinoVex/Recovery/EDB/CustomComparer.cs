/*
 * Orders objects by reading their text as base-16 big integers, so "ff" (255) sorts before "100"
 * (256), the reverse of plain string order.
 */
namespace PrinoVex.Recovery.Edb
{
    using System.Collections;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using Oyster.Math;

    public class CustomComparer : IComparer
    {
        private System.Collections.Comparer _comparer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(object x, object y)
        {
            // Both arguments must be non-null with hexadecimal text, because ToString and Parse
            // run on them directly.
            IntX left = IntX.Parse(x.ToString(), 0x10);
            IntX right = IntX.Parse(y.ToString(), 0x10);
            return this._comparer.Compare(left, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CustomComparer()
        {
            this._comparer = new System.Collections.Comparer(CultureInfo.CurrentCulture);
        }
    }
}
