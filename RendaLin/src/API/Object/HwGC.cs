/*
 * Carries a gain, a K40_Ch channel, and a Coefficients<int> set that the constructor creates up
 * front.
 */
namespace RendaLin.API.Object
{
    public class HwGC
    {
        public int Gain { get; set; }
        public int K40_Ch { get; set; }
        public RendaLin.Object.Coefficients<int> Primary_Channels { get; set; }
        public HwGC()
        {
            Primary_Channels = new RendaLin.Object.Coefficients<int>();
        }
    }
}
