using System;

namespace RendaLin.Anlaysis
{
    public static class DorvaDex
    {
        /// <summary>
        /// The nearest whole channel index for a computed channel position, e.g. 9.5 gives 10.
        /// </summary>
        public static int AF(double channel)
        {
            return (int)Math.Round(channel, MidpointRounding.AwayFromZero);
        }
    }
}
