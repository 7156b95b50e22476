/*
 * Groups three mutable peak thresholds with defaults: width 50, height 300, net count 1000.
 */
namespace RendaLin.Anlaysis
{
    public class FindThreshold
    {
        public int PeakMinWidth = 50;
        public float PeakMinHeight = 300F;
        public float PeakMinNetCnt = 1000;
    }
}
