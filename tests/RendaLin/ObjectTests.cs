/*
 * Unit tests that pin down the behaviour of the RendaLin object types: spectrum arithmetic and
 * range queries, isotope dose formatting, class parsing and cloning, peak windows, crystal labels
 * and the coefficient indexer. Each fact builds its own objects, so the tests share no state and
 * can run in any order.
 */
using System;
using RendaLin.Object;
using Xunit;

namespace Tests.RendaLin
{
    public class ObjectTests
    {
        [Fact]
        public void Spectrum_AddsAndSubtractsCountsAndTimes()
        {
            // The operators work channel by channel and also combine acquisition times, so 10 s
            // and 4 s give 14 s and 6 s.
            var a = new Spectrum(3) { AcqTime = TimeSpan.FromSeconds(10) };
            var b = new Spectrum(3) { AcqTime = TimeSpan.FromSeconds(4) };
            a.Channel = new double[] { 5, 6, 7 };
            b.Channel = new double[] { 1, 2, 3 };

            var sum = a + b;
            var diff = a - b;

            Assert.Equal(new double[] { 6, 8, 10 }, sum.Channel);
            Assert.Equal(TimeSpan.FromSeconds(14), sum.AcqTime);
            Assert.Equal(new double[] { 4, 4, 4 }, diff.Channel);
            Assert.Equal(TimeSpan.FromSeconds(6), diff.AcqTime);
            // The operators return new spectra and leave the left operand unchanged.
            Assert.Equal(new double[] { 5, 6, 7 }, a.Channel);
            // When the channel counts differ (3 against 4), both operators return null instead of
            // throwing.
            Assert.Null(a + new Spectrum(4));
            Assert.Null(a - new Spectrum(4));
        }

        [Fact]
        public void Spectrum_CountsAndCopiesARange()
        {
            var spc = new Spectrum { Channel = Spectrum.StringToDoubleArray("1;2.5;3;4", ';') };

            Assert.Equal(new double[] { 1, 2.5, 3, 4 }, spc.Channel);
            // The range includes both ends: channels 1 and 2 hold 2.5 and 3, which sum to 5.5.
            Assert.Equal(5.5, spc.NetCount(1, 2));
            // A range that runs past the last index, 3, yields 0 rather than a partial sum.
            Assert.Equal(0, spc.NetCount(1, 4));
            Assert.Equal(new double[] { 2.5, 3 }, spc.NetChannel(1, 2));
            Assert.Empty(Spectrum.StringToDoubleArray("", ';'));
        }

        [Fact]
        public void Isotope_FormatsDoseAndReadsClass()
        {
            var iso = new Isotope { Class = "MED" };

            Assert.Equal("0.250uSv/h", iso.SvToString(250, true, true));
            Assert.Equal("50.00urem/h", iso.SvToString(500, false, false));
            Assert.Equal("1.00Sv/h", iso.SvToString(1e9, true, true));
            // At 1e9 the output is the same whether the second flag is true or false.
            Assert.Equal("1.00Sv/h", iso.SvToString(1e9, false, true));
            Assert.Equal(IsotopeClass.MED, iso.IsoClassEnum);
            iso.Class = "med";
            // Class parsing is case-sensitive, so a lowercase name falls back to UNK.
            Assert.Equal(IsotopeClass.UNK, iso.IsoClassEnum);

            var co = new Isotope { IsoName = "Co-60", DoseRate = 12.5, Class = "IND" };
            co.Peaks.Add(new NcPeak(1173.2, 99.85));
            var copy = (Isotope)co.Clone();
            Assert.Equal(("Co-60", 12.5, IsotopeClass.IND), (copy.IsoName, copy.DoseRate, copy.IsoClassEnum));
            // Clone copies the list and each peak in it, so changes to the copy cannot reach the
            // original.
            Assert.NotSame(co.Peaks, copy.Peaks);
            Assert.NotSame(co.Peaks[0], copy.Peaks[0]);
            Assert.Equal(1173.2, Assert.Single(copy.Peaks).Energy);
        }

        [Fact]
        public void NcPeak_AcceptsEnergiesInsideItsWindow()
        {
            var peak = new NcPeak(662, 85.1);

            // 640 lies inside the window around 662, and 700 lies outside it.
            Assert.True(peak.Energy_InWindow(640));
            Assert.False(peak.Energy_InWindow(700));
        }

        [Fact]
        public void CrystalInfo_LabelFollowsTheCrystalName()
        {
            Assert.Equal(new byte[] { 0, 78 }, new CrystalInfo { Crystal = "LaBr_3x3" }.Crystal_label);
            Assert.Equal(new byte[] { 0, 67 }, new CrystalInfo { Crystal = "unknown" }.Crystal_label);
        }

        [Fact]
        public void Coefficients_IndexOnePastTheEndGivesTheLast()
        {
            var coef = new Coefficients<int>(new[] { 1, 2, 3 });

            Assert.Equal(2, coef[1]);
            Assert.Equal(3, coef[3]);
            // With three elements, index 3 still returns the last value; only higher indexes
            // throw.
            Assert.Throws<IndexOutOfRangeException>(() => coef[4]);
        }
    }
}
