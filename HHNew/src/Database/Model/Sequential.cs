/*
 * Holds repeated-run settings: a measurement time, a pause time, a repeat count and an on/off flag
 * stored as an int. The setters accept any value, with no range check, and replace the defaults of
 * 60, 10, 5 and 0.
 */
namespace HHNew.Database.Model
{
    public class Sequential
    {
        private int _MeasurementTime = 60;
        private int _PauseTime = 10;
        private int _RepeatCount = 5;
        private int _isOnOff = 0;

        public int RepeatCount
        {
            get { return _RepeatCount; }
            set { _RepeatCount = value; }
        }
        public int PauseTime
        {
            get { return _PauseTime; }
            set { _PauseTime = value; }
        }
        public int MeasurementTime
        {
            get { return _MeasurementTime; }
            set { _MeasurementTime = value; }
        }
        public int IsOnOff
        {
            get { return _isOnOff; }
            set { _isOnOff = value; }
        }
    }
}
