/*
 * Describes a detector setup as a detector kind, a crystal kind and a library name. Their defaults
 * are NAI, NaI_2x2_HH300 and "ANSI15_NAI". A static dictionary maps each CrystalKind to its text
 * name. Both constructors rebuild it, so every instance shares the table most recently built.
 * FindCryptalType is static but reads that table, so it works only after some DeviceInfor has been
 * constructed.
 */
namespace HHNew.Database.Model
{
    using System.Collections.Generic;

    public class DeviceInfor
    {
        private DetectorKind _DetectorKind = DetectorKind.NAI;
        private CrystalKind _CryptalKind = CrystalKind.NaI_2x2_HH300;
        private string _Library = "ANSI15_NAI";

        /// <summary>
        /// Static and shared by all instances; it is null until the first constructor runs and is
        /// replaced by each later one.
        /// </summary>
        private static Dictionary<CrystalKind, string> dicCrystalTypes;

        public DeviceInfor()
        {
            // Both constructors fill the same eighteen entries.
            dicCrystalTypes = new Dictionary<CrystalKind, string>();
            dicCrystalTypes.Add(CrystalKind.CeBr_1_5x1_5, "CeBr_1_5x1_5");
            dicCrystalTypes.Add(CrystalKind.CeBr_2x2, "CeBr_2x2");
            dicCrystalTypes.Add(CrystalKind.CeBr_3x3, "CeBr_3x3");
            dicCrystalTypes.Add(CrystalKind.CLLBC_1_5x1_5, "CLLBC_1_5x1_5");
            dicCrystalTypes.Add(CrystalKind.CLLBC_2x2, "CLLBC_2x2");
            dicCrystalTypes.Add(CrystalKind.CLYC_1_5x1_5, "CLYC_1_5x1_5");
            dicCrystalTypes.Add(CrystalKind.CLYC_2x2, "CLYC_2x2");
            dicCrystalTypes.Add(CrystalKind.LaBr_1_5x1_5, "LaBr_1_5x1_5");
            dicCrystalTypes.Add(CrystalKind.LaBr_2x2, "LaBr_2x2");
            dicCrystalTypes.Add(CrystalKind.LaBr_3x3, "LaBr_3x3");
            dicCrystalTypes.Add(CrystalKind.NaI_1x1, "NaI_1x1");
            dicCrystalTypes.Add(CrystalKind.NaI_1_5x1_5, "NaI_1_5x1_5");
            // This is the only entry whose text differs from the enum name: the HH300 suffix is
            // dropped, giving "NaI_2x2".
            dicCrystalTypes.Add(CrystalKind.NaI_2x2_HH300, "NaI_2x2");
            dicCrystalTypes.Add(CrystalKind.NaI_2x3, "NaI_2x3");
            dicCrystalTypes.Add(CrystalKind.NaI_2x4x16, "NaI_2x4x16");
            dicCrystalTypes.Add(CrystalKind.NaI_3x3, "NaI_3x3");
            dicCrystalTypes.Add(CrystalKind.NaI_3x5x16, "NaI_3x5x16");
            dicCrystalTypes.Add(CrystalKind.NaI_4x4x16, "NaI_4x4x16");
        }

        public DeviceInfor(string library, CrystalKind crystal, DetectorKind detectorKind)
        {
            this.Library = library;
            this.ECryptalKind = crystal;
            this.Detector = detectorKind;

            dicCrystalTypes = new Dictionary<CrystalKind, string>();
            dicCrystalTypes.Add(CrystalKind.CeBr_1_5x1_5, "CeBr_1_5x1_5");
            dicCrystalTypes.Add(CrystalKind.CeBr_2x2, "CeBr_2x2");
            dicCrystalTypes.Add(CrystalKind.CeBr_3x3, "CeBr_3x3");
            dicCrystalTypes.Add(CrystalKind.CLLBC_1_5x1_5, "CLLBC_1_5x1_5");
            dicCrystalTypes.Add(CrystalKind.CLLBC_2x2, "CLLBC_2x2");
            dicCrystalTypes.Add(CrystalKind.CLYC_1_5x1_5, "CLYC_1_5x1_5");
            dicCrystalTypes.Add(CrystalKind.CLYC_2x2, "CLYC_2x2");
            dicCrystalTypes.Add(CrystalKind.LaBr_1_5x1_5, "LaBr_1_5x1_5");
            dicCrystalTypes.Add(CrystalKind.LaBr_2x2, "LaBr_2x2");
            dicCrystalTypes.Add(CrystalKind.LaBr_3x3, "LaBr_3x3");
            dicCrystalTypes.Add(CrystalKind.NaI_1x1, "NaI_1x1");
            dicCrystalTypes.Add(CrystalKind.NaI_1_5x1_5, "NaI_1_5x1_5");
            dicCrystalTypes.Add(CrystalKind.NaI_2x2_HH300, "NaI_2x2");
            dicCrystalTypes.Add(CrystalKind.NaI_2x3, "NaI_2x3");
            dicCrystalTypes.Add(CrystalKind.NaI_2x4x16, "NaI_2x4x16");
            dicCrystalTypes.Add(CrystalKind.NaI_3x3, "NaI_3x3");
            dicCrystalTypes.Add(CrystalKind.NaI_3x5x16, "NaI_3x5x16");
            dicCrystalTypes.Add(CrystalKind.NaI_4x4x16, "NaI_4x4x16");
        }

        public DetectorKind Detector
        {
            get { return this._DetectorKind; }
            set { this._DetectorKind = value; }
        }

        public CrystalKind ECryptalKind
        {
            get { return this._CryptalKind; }
            set { this._CryptalKind = value; }
        }

        /// <summary>
        /// Throws NullReferenceException if no instance has been created yet. Throws
        /// KeyNotFoundException for a kind that is not in the table.
        /// </summary>
        public static string FindCryptalType(CrystalKind cryptalKind)
        {
            return dicCrystalTypes[cryptalKind];
        }

        /// <summary>
        /// Looks up the current crystal, for example NaI_2x2_HH300 gives "NaI_2x2". The same
        /// exceptions apply as for FindCryptalType.
        /// </summary>
        public string StrCryptalType()
        {
            return dicCrystalTypes[this.ECryptalKind];
        }

        public string Library
        {
            get { return this._Library; }
            set { this._Library = value; }
        }
    }
}
