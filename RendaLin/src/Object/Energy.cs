/*
 * Stores an energy in keV and derives MeV on each read, so 662 keV reads as 0.662 MeV.
 */
using System;

namespace RendaLin.Object
{
    public class Energy
    {
        private double _kev = 0.0;

        public double Kev 
        {
            get
            {
                return _kev;
            }
            set
            {
                _kev = value;
            }
        }
        public double Mev { get { return Kev * 0.001; } }

        public Energy()
        {
            Kev = 0.0;
        }

    }
}
