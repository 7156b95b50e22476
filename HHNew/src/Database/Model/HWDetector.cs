/*
 * Holds per-detector hardware parameters as public fields. The constructor sets mGain_restTime to
 * 30, mGCFactor to 6, mHW_GC to 0x8000 and mHW_K40_FixedCh to 0x407.
 */
namespace HHNew.Database.Model
{
    public class HWDetector
    {
        public string HWName;
        public int mGain_restTime;
        public int mGCFactor = 6;
        public int mHW_GC;
        public int mHW_K40_FixedCh;

        public HWDetector()
        {
            this.mGain_restTime = 30;
            this.mGCFactor = 6;
            this.mHW_GC = 0x8000;
            this.mHW_K40_FixedCh = 0x407;  // 1031
        }
    }
}
