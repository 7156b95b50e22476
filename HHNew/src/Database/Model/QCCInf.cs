/*
 * Holds a zero-filled spectrum of chsize channels, three-element current and previous calibration
 * arrays, and a two-element CalibABC_3MeV array.
 */
namespace HHNew.Database.Model
{
    public class QCCInf
    {
        public double[] SPC;
        public double[] CalibABC;
        public double[] CalibABC_3MeV;
        public double[] OldCaliABC;


        public QCCInf(int chsize)
        {
            this.SPC = new double[chsize];
            this.CalibABC = new double[3];
            this.CalibABC_3MeV = new double[2];
            this.OldCaliABC = new double[3];
            
        }
    }
}
