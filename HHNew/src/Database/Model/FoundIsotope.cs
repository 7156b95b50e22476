/*
 * Holds one identified isotope with name, class text, dose rate, activity and confidence. It
 * converts from and to the library's Isotope type, and IsoClassEnum maps the class text to
 * IsotopeClass.
 */
namespace HHNew.Database.Model
{
    using RendaLin.Object;

    public class FoundIsotope
    {
        public FoundIsotope()
        {
        }

        /// <summary>
        /// activity is text whose first space-separated token must be a number. That number is
        /// divided by acqTime, so "500 x" with acqTime 10 gives 50. An acqTime of 0 gives Infinity,
        /// or NaN for zero activity, rather than an exception.
        /// </summary>
        public FoundIsotope(string name, string type, double dose, string activity, double confidence, double acqTime)
        {
            FullName = name;
            Class = type;
            Doserate = dose;
            string[] tempAct = activity.Split(' ');
            Activity = (System.Convert.ToDouble(tempAct[0]) / acqTime);
            ConfidenceLevel = confidence;
        }

        /// <summary>
        /// Copies the five shared fields; Doserate_S and the Isotope property stay unset.
        /// </summary>
        public FoundIsotope(Isotope iso)
        {
            this.FullName = iso.IsoName;
            this.Class = iso.Class;
            this.Doserate = iso.DoseRate;
            this.Activity = iso.Activity;
            this.ConfidenceLevel = iso.Confidence_Level;
        }

        public string Class { get; set; }

        /// <summary>
        /// The match is exact and case-sensitive, so "ind" or null maps to UNK.
        /// </summary>
        public IsotopeClass IsoClassEnum
        {
            get
            {
                switch (Class)
                {
                    case "IND":
                        return IsotopeClass.IND;
                    case "MED":
                        return IsotopeClass.MED;
                    case "NORM":
                        return IsotopeClass.NORM;
                    case "SNM":
                        return IsotopeClass.SNM;
                    default:
                        return IsotopeClass.UNK;
                }
                
            }
        }

        public double ConfidenceLevel { get; set; }

        public string FullName { get; set; }

        public double Activity { get; set; }

        public double Doserate { get; set; }

        public double Doserate_S { get; set; }

        public Isotope Isotope { get; set; }

        /// <summary>
        /// Builds a new Isotope from the current fields each call. Doserate_S and the Isotope
        /// property are not carried over.
        /// </summary>
        public Isotope getIsotope()
        {
            return new Isotope
            {
                IsoName = FullName,
                Class = Class,
                DoseRate = Doserate,
                Activity = Activity,
                Confidence_Level = ConfidenceLevel,
                
            };
        }
    }
}
