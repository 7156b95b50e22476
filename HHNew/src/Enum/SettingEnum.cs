/*
 * Defines the enumerations for the device settings: alarm feedback, mode and ringtone, energy
 * range, language, on/off, preset type and chart axes. They are nested in one class, and each
 * starts at zero, so stored integers map to members by position.
 */
using System;


namespace HHNew.Enum
{
    #region[Setting]

    public class SettingEnum
    {
        public enum AlarmFeedback
        {
            Vibration = 0,
            Sound,
            All,
        }
        public enum AlarmMode
        {
            FIX = 0,
            VAR,
        }
        public enum AlarmRingtone
        {
            Siren = 0,
            Morningcall,
            Door_Bell,
            Trumpet,
            Telephone_Ring,
            Beep,
        }
        public enum Energy
        {
            /// <summary>
            /// The names start with an underscore because a C# identifier cannot begin with a
            /// digit.
            /// </summary>
            _3MeV = 0,
            _100KeV,          
        }
        public enum Language
        {
            English = 0,
            Korean,          
        }
        public enum OnOFF
        {
            /// <summary>
            /// ON is 0 and OFF is 1, the reverse of a 0-means-off convention, so stored integers
            /// must be read through this enum.
            /// </summary>
            ON = 0,
            OFF,
          
        }
        public enum PresetType
        {
            Time = 0,
            Count,
      
        }
        public enum XAxis
        {
            Linear = 0,
            QCC,
         
        }
        public enum YAxis
        {
            Log = 0,
            Linear,
          
        }       
    }
    #endregion
}
