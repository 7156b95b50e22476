/*
 * Defines the enumerations for isotope peak majority, isotope category and measurement mode as
 * types nested in one class. The first member of each is set to zero, and the rest follow in
 * order.
 */
using System;


namespace HHNew.Enum 
{
    public class NcEnumList
    {
        #region[isotope]
        public enum IsotopePeakMajority
        { 
            Major = 0, 
            Minor
        }

        public enum IsotopeInfo
        {
            SNM = 0,
            IND,
            MED,
            NORM,
            UNK
        }
        #endregion

        //measurement
        public enum MeasureType
        {
            Manual = 0,
            Sequential
        }
    }
}
