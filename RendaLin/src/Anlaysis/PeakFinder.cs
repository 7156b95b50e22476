using System;

namespace RendaLin.Anlaysis
{
    public static class PeakFinder
    {
        /// <summary>
        /// One channel per row of points, a row being {energy in keV, first channel, last channel,
        /// minimum count rate}: the channel with the highest rate within [first, last] when that
        /// rate reaches the minimum, else 0.
        /// </summary>
        public static int[] Find_Peaks(double[] rates, int[,] points)
        {
            var peaks = new int[points.GetLength(0)];

            for (int row = 0; row < peaks.Length; row++)
            {
                int top = points[row, 1];
                int last = Math.Min(points[row, 2], rates.Length - 1);

                for (int i = top + 1; i <= last; i++)
                {
                    if (rates[i] > rates[top])
                        top = i;
                }

                if (rates[top] >= points[row, 3])
                    peaks[row] = top;
            }
            return peaks;
        }
    }
}
