/*
 * Describes a detector crystal: its type name, its FWHM and efficiency coefficient arrays, a
 * window energy value and a surface value. It also maps the type name to a two-byte label. The
 * label is recomputed from Crystal on every read, so changing Crystal changes the label at once.
 */
using System;

namespace RendaLin.Object
{
    public class CrystalInfo
    {
        private double[] _FWHM;
        private double[] _Efficiency_Coefficent;

        public string Crystal { get; set; }
        public int Crystal_Number { get; set; }
        public double Wnd_ROI_En { get; set; }

        public double[] FWHM
        {
            get { return _FWHM; }
            set { _FWHM = value; }
        }

        public double[] Efficiency_Coefficent
        {
            get { return _Efficiency_Coefficent; }
            set { _Efficiency_Coefficent = value; }
        }

        public double Surface { get; set; }

        /// <summary>
        /// The first byte is always 0. The second byte comes from an exact, case-sensitive match on
        /// Crystal, one value per listed name, from 65 for CGN_1.5x1.5 up to 78 for LaBr_3x3. Any
        /// other name, null included, falls back to 67, the same value as NaI_3x3, so the label
        /// alone cannot tell an unknown crystal from that one.
        /// </summary>
        public byte[] Crystal_label
        {
            get
            {
                byte[] result = new byte[2];

                result[0] = 0;

                switch (Crystal)
                {
                    case "CGN_1.5x1.5":
                        result[1] = 65;
                        break;

                    case "LGN_1.5x1.5":
                        result[1] = 66;
                        break;

                    case "NaI_3x3":
                        result[1] = 67;
                        break;

                    case "NaI_2x2":
                        result[1] = 68;
                        break;

                    case "NaI_1.5x1.5":
                        result[1] = 69;
                        break;

                    case "NaI_2x4x16":
                        result[1] = 70;
                        break;

                    case "NaI_3x5x16":
                        result[1] = 71;
                        break;

                    case "CGN_2x2":
                        result[1] = 72;
                        break;

                    case "LGN_2x2":
                        result[1] = 73;
                        break;

                    case "NaI_1x1":
                        result[1] = 74;
                        break;

                    case "NaI_2x3":
                        result[1] = 75;
                        break;

                    case "NaI_4x4x16":
                        result[1] = 76;
                        break;

                    case "CeBr_3x3":
                        result[1] = 77;
                        break;

                    case "LaBr_3x3":
                        result[1] = 78;
                        break;

                    default:
                        result[1] = 67;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Creates a two-element FWHM array and a five-element efficiency array, all zero. The
        /// setters can replace them with arrays of any length.
        /// </summary>
        public CrystalInfo()
        {
            FWHM = new double[2];
            Efficiency_Coefficent = new double[5];
        }
    }
}
