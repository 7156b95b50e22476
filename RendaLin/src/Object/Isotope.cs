/*
 * Result record for one identified nuclide. It holds peak lists, activity and uncertainty figures,
 * a dose rate, a class code and ROI bounds. Helpers format a dose rate and look up a peak by
 * energy. The copy constructor copies scalar values but shares its lists with the source, while
 * Clone round-trips through DataContractSerializer so the copy gets its own lists. Equals compares
 * IsoName only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace RendaLin.Object
{
    [Serializable]
    public class Isotope : ICloneable
    {
        private bool _isCheck = false;

        //转换单位为nSv/h
        public int DR_UNIT_SV;      //20223
        /// <summary>
        /// Init sets these two codes, and Get_DoseRate compares against them to choose Sv or rem
        /// output. Any other code yields "Unit Error".
        /// </summary>
        public int DR_UNIT_R;       //20224
        /// <summary>
        /// Find_Peak_WithEnergy_InPeaks searches Peaks and Get_OnlyIdEnergy_Cnt counts it.
        /// </summary>
        public List<NcPeak> Peaks;
        public List<NcPeak> Unknown_Peak;
        public List<NcPeak> FoundPeaks;
        public List<double> FoundPeakBR;
        public List<double> IsoPeakEn;
        public List<double> C;
        /// <summary>
        /// Neither constructor assigns ListPeakDrawEn or ListPeakDrawBR, so both start as null.
        /// </summary>
        public List<NcPeak> ListPeakDrawEn;
        public List<double> ListPeakDrawBR;
        public List<double> IsoMinorPeakEn;
        public List<double> IsoMinorPeakBR;

        public bool IsCheck
        {
            get
            {
                return _isCheck;
            }
            set
            {
                _isCheck = value;
            }
        }

        public double Netcount { get; set; }        //net count for all peaks
        public double Activity { get; set; }
        public String Unit { get; set; }
        public double Energy { get; set; }
        public double Index1 { get; set; }
        public double Index2 { get; set; }
        public double IndexMax { get; set; }
        public int Screening_Process { get; set; }
        public double Act { get; set; }
        public double Uncer { get; set; }
        public double RMSE { get; set; }
        public String IsoName { get; set; }          //nucleide name (e.g. Sr-90)
        public double DoseRate { get; set; }        //Doserate in nSv/h
        public String DoseRate_S { get; set; }

        public string Class { get; set; }

        /// <summary>
        /// 핵종 구분
        /// </summary>
        public IsotopeClass IsoClassEnum
        {
            // Matches Class exactly and case-sensitively. A null, lowercase or unlisted string
            // gives UNK.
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

        public int ClassColor { get; set; }

        public String Comment { get; set; }
        public double measure_eff { get; set; }
        public double Confidence_Level { get; set; }
        public int ROI_Left { get; set; }
        public int ROI_Right { get; set; }

        /// <summary>
        /// Returns null when IsoName is null. The default constructor sets IsoName to "Isotope".
        /// </summary>
        public override string ToString()
        {
            return IsoName;
        }

        /// <summary>
        /// Only the default constructor calls this. The copy constructor copies the two unit codes
        /// from the source instead.
        /// </summary>
        private void Init()
        {
            DR_UNIT_SV = 20223;
            DR_UNIT_R = 20224;

            DoseRate = 0;
            DoseRate_S = "";
            measure_eff = 0.0;
            Confidence_Level = 0.0;

            Unit = "urem/h";
        }

        public Isotope()
        {
            Init();
            
            IsoName = "Isotope";
            Peaks = new List<NcPeak>();
            Unknown_Peak = new List<NcPeak>();
            FoundPeaks = new List<NcPeak>();
            FoundPeakBR = new List<double>();
            IsoPeakEn = new List<double>();
            C = new List<double>();
            IsoMinorPeakEn = new List<double>();
            IsoMinorPeakBR = new List<double>();

            Unit = "urem/h";
        }

        /// <summary>
        /// Shallow copy: scalar values are copied, but each list it copies is the same instance as
        /// the source's, so adding a peak to one adds it to both. IsCheck and the two draw lists
        /// are not copied, and Unit is reset to "urem/h" whatever the source held.
        /// </summary>
        public Isotope(Isotope iso)
        {
            Netcount = iso.Netcount;
            Activity = iso.Activity;
            DR_UNIT_SV = iso.DR_UNIT_SV;
            DR_UNIT_R = iso.DR_UNIT_R;
            Energy = iso.Energy;
            Peaks = iso.Peaks;
            Unknown_Peak = iso.Unknown_Peak;
            FoundPeaks = iso.FoundPeaks;
            FoundPeakBR = iso.FoundPeakBR;
            IsoPeakEn = iso.IsoPeakEn;
            C = iso.C;
            Index1 = iso.Index1;
            Index2 = iso.Index2;
            IndexMax = iso.IndexMax;
            Screening_Process = iso.Screening_Process;
            IsoMinorPeakBR = iso.IsoMinorPeakBR;
            IsoMinorPeakEn = iso.IsoMinorPeakEn;
            Act = iso.Act;
            Uncer = iso.Uncer;
            RMSE = iso.RMSE;
            IsoName = iso.IsoName;
            DoseRate = iso.DoseRate;
            DoseRate_S = iso.DoseRate_S;

            Class = iso.Class;
            ClassColor = iso.ClassColor;

            Comment = iso.Comment;
            measure_eff = iso.measure_eff;
            Confidence_Level = iso.Confidence_Level;
            ROI_Left = iso.ROI_Left;
            ROI_Right = iso.ROI_Right;

            Unit = "urem/h";
        }

        public int Get_OnlyIdEnergy_Cnt()
        {
            return Peaks.Count();
        }

        /// <summary>
        /// Calls SvToString with point formatting on; the Sv code selects Sv units and the R code
        /// selects rem units. Inside this method the int parameter Unit hides the Unit string
        /// property.
        /// </summary>
        private string Get_DoseRate(int Unit)
        {
            if (Unit == DR_UNIT_SV) return SvToString(DoseRate, true, true);
            else if (Unit == DR_UNIT_R) return SvToString(DoseRate, true, false);
            else return "Unit Error";
        }

        /// <summary>
        /// Returns the first peak, in list order, whose window contains the given energy;
        /// NcPeak.Energy_InWindow computes the window. When no peak matches, it returns a new empty
        /// NcPeak instead of null, whose Energy is 0. The int parameter hides the Energy property.
        /// </summary>
        private NcPeak Find_Peak_WithEnergy_InPeaks(int Energy)
        {
            for (int i = 0; i < Peaks.Count(); i++)
            {
                if (Peaks[i].Energy_InWindow(Energy))
                {
                    return Peaks[i];
                }
            }
            return new NcPeak();
        }

        /// <summary>
        /// Round-trips this object through DataContractSerializer in memory. The IsSerializable
        /// check passes for Isotope because of its attribute; that attribute is not inherited, so a
        /// subclass without its own attribute gets null.
        /// </summary>
        public object Clone()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                if (this.GetType().IsSerializable)
                {
                    DataContractSerializer serializer = new DataContractSerializer(this.GetType());
                    serializer.WriteObject(stream, this);
                    stream.Position = 0;
                    return serializer.ReadObject(stream);
                }
                return null;
            }
        }

        /// <summary>
        /// Compares IsoName with ordinal string equality, and a null argument throws. This overload
        /// does not override object.Equals, so collections that use default equality ignore it.
        /// </summary>
        public bool Equals(Isotope obj)
        {
            if (IsoName == obj.IsoName)
                return true;
            else return false;
        }

        /// <summary>
        /// Input is in nSv/h. With IsSvUnit false the value is multiplied by 100 and the unit
        /// becomes rem/h with the same prefix; for example 500 nSv/h gives 50000, shown as
        /// "50.00urem/h".
        /// </summary>
        public String SvToString(double nSv, bool point, bool IsSvUnit)
        {
            if (IsSvUnit == false) nSv = nSv * 100.0;
            String doseUnit = "uSv/h";
            double result = 1.0;

            int IsExceed = 0;

            // With point set, values below 1000 are still shown in uSv/h but with three decimals,
            // so 250 nSv/h becomes "0.250uSv/h". Values of 1000 and above use two decimals.
            if (point == true)
            {
                if (nSv < Math.Pow(10, 3))
                {
                    result = nSv * 1E-3;
                    doseUnit = "uSv/h";
                    IsExceed = 1;
                }
                else if (nSv >= Math.Pow(10, 3) && nSv < Math.Pow(10, 6))
                {
                    result = nSv * 1E-3;
                    doseUnit = "uSv/h";
                }
                else if (nSv >= Math.Pow(10, 6) && nSv < Math.Pow(10, 9))
                {
                    // Each band is half-open, so exactly 1000000 falls here and shows as
                    // "1.00mSv/h". Negative input falls into the lowest band.
                    result = nSv * 1E-6;
                    doseUnit = "mSv/h";
                }
                else if (nSv >= Math.Pow(10, 9))
                {
                    result = nSv * 1E-9;
                    doseUnit = "Sv/h";
                }
            }
            else
            {
                // Without point, values below 1000 stay in nSv/h, so 250 gives "250.00nSv/h".
                if (nSv < Math.Pow(10, 3))
                {
                    result = nSv;
                    doseUnit = "nSv/h";
                }
                else if (nSv >= Math.Pow(10, 3) && nSv < Math.Pow(10, 6))
                {
                    result = nSv * 1E-3;
                    doseUnit = "uSv/h";
                }
                else if (nSv >= Math.Pow(10, 6) && nSv < Math.Pow(10, 9))
                {
                    result = nSv * 1E-6;
                    doseUnit = "mSv/h";
                }
                else if (nSv >= Math.Pow(10, 9))
                {
                    result = nSv * 1E-9;
                    doseUnit = "Sv/h";
                }
            }

            if (IsSvUnit == false)
            {
                // The prefix is chosen from the value already multiplied by 100. For example,
                // 20000 nSv/h becomes 2000000, falls in the mSv band as 2.00, and is shown as
                // "2.00mrem/h".
                doseUnit = doseUnit.Replace("Sv", "rem");
            }

            String s;

            // The N formats use the current culture's decimal and group separators.
            if (IsExceed == 1)
                s = String.Format("{0:N3}", result) + doseUnit;
            else
                s = String.Format("{0:N2}", result) + doseUnit;
            return s;
        }
    }
}
