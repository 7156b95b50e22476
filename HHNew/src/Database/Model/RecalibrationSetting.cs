/*
 * Pairs a library name with a crystal name, defaulting to "ANSI15_NAI" and "NaI_3x3".
 */
namespace HHNew.Database.Model
{
    public class RecalibrationSetting
    {
        private string _Library = "ANSI15_NAI";
        /// <summary>
        /// The field is public, so it can also be written without going through Crystal.
        /// </summary>
        public string _crystal = "NaI_3x3";

        public RecalibrationSetting()
        {
            
        }

        public RecalibrationSetting(string library, string crystal)
        {
            this.Library = library;
            this.Crystal = crystal;
        }

        public string Library
        {
            get { return this._Library; }
            set { this._Library = value; }
        }

        public string Crystal
        {
            get { return this._crystal; }
            set { this._crystal = value; }
        }
    }
}
