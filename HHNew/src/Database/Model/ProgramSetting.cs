/*
 * Holds application settings: acquisition preset type with time and count increments, a password,
 * a language index, the dose-rate unit choice, and nested Radresponder, spectrum preset and
 * recalibration settings. The set...ByString methods turn text choices into stored values, falling
 * back to a default for unknown text. Unit turns the stored unit flag back into text.
 */
namespace HHNew.Database.Model
{
    using System;
    using HHNew;
    using HHNew.Enum;

    public class ProgramSetting
    {
        private SettingEnum.PresetType _presetType;
        private int _incrementTime = 10;
        private int _incrementCount = 10;

        private string _password = "1234";
        /// <summary>
        /// 0 stands for English and 1 for any other language, as assigned by
        /// setLanguageTypeByString.
        /// </summary>
        private int _language;

        /// <summary>
        /// True selects "urem/h" and false selects "uSv/h"; the default is false.
        /// </summary>
        private bool _isUnitUrem;

        /// <summary>
        /// The nested settings objects are created up front, so they are non-null until a setter
        /// assigns null.
        /// </summary>
        private Radresponder _Radresponder = new Radresponder();
        private SpectrumPresetInfo _SpectrumPreset = new SpectrumPresetInfo();

        private RecalibrationSetting _recalibrationSettingInfo = new RecalibrationSetting();

        public ProgramSetting()
        {
            
        }

        public SettingEnum.PresetType PresetType
        {
            get { return this._presetType; }
            set { this._presetType = value; }
        }

        public int IncrementTime
        {
            get { return this._incrementTime; }
            set { this._incrementTime = value; }
        }

        public int IncrementCount
        {
            get { return this._incrementCount; }
            set { this._incrementCount = value; }
        }

        public string Password
        {
            get { return this._password; }
            set { this._password = value; }
        }

        public int Language
        {
            get { return this._language; }
            set { this._language = value; }
        }
        
        public bool isUnitUrem
        {
            get { return this._isUnitUrem; }
            set { this._isUnitUrem = value; }
        }

        public void setPresetTypeByString(string preset)
        {
            // Matching is exact and case-sensitive. "Count" selects Count; everything else,
            // including "time", selects Time. A null argument throws NullReferenceException.
            if (preset.Equals("Time"))
            {
                this.PresetType = SettingEnum.PresetType.Time;
            }
            else if (preset.Equals("Count"))
            {
                this.PresetType = SettingEnum.PresetType.Count;
            }
            else
            {
                this.PresetType = SettingEnum.PresetType.Time;
            }
        }

        public void setLanguageTypeByString(string language)
        {
            // Only the exact text "English" gives 0; every other string gives 1.
            if (language.Equals("English"))
            {
                this.Language = 0;
            }
            else
            {
                this.Language = 1;
            }
        }

        public void setUnitTypeByString(string unit)
        {
            // Only the exact text "urem/h" sets the flag, so "uSv/h" and "urem/hr" both clear it.
            if (unit.Equals("urem/h"))
            {
                isUnitUrem = true;
            }
            else
            {
                isUnitUrem = false;
            }
        }

        public Radresponder Radresponder
        {
            get { return this._Radresponder; }
            set { this._Radresponder = value; }
        }

        public string Unit
        {
            get
            {
                // Mirrors setUnitTypeByString: "urem/h" round-trips unchanged, and any other input
                // comes back as "uSv/h".
                if (this.isUnitUrem)
                {
                    return "urem/h";
                }
                else
                {
                    return "uSv/h";
                }
            }
        }

        public SpectrumPresetInfo SpectrumPreset
        {
            get { return this._SpectrumPreset; }
            set { this._SpectrumPreset = value; }
        }

        public RecalibrationSetting RecalibrationSettingInfo
        {
            get { return this._recalibrationSettingInfo; }
            set { this._recalibrationSettingInfo = value; }
        }
    }

    /// <summary>
    /// Holds acquisition limits for a spectrum, defaulting to 60 for time and 3000 for count.
    /// </summary>
    public class SpectrumPresetInfo
    {
        private int _AcqTime = 60;
        private int _AcqCount = 3000;

        public SpectrumPresetInfo()
        {
            
        }

        public SpectrumPresetInfo(int sec, int count)
        {
            AcqTime = sec;
            AcqCount = count;
        }

        public int AcqTime
        {
            get { return this._AcqTime; }
            set { this._AcqTime = value; }
        }

        public int AcqCount
        {
            get { return this._AcqCount; }
            set { this._AcqCount = value; }
        }
    }
}
