/*
 * Integer Left and Right bounds tagged with Class and Isotope strings; nothing checks their order.
 */
using RendaLin.Interface;

namespace RendaLin.Object
{
    public class ROI : IROI
    {
        public int Left { get; set; }
        public int Right { get; set; }

        public string Class { get; set; }
        public string Isotope { get; set; }
    }
}
