/*
 * Numeric checks of the AnalysisSpectrum routines and FittingData in RendaLin, using synthetic
 * spectra whose answers can be worked by hand: ramps for smoothing and range adjustment, a
 * triangular peak on a V-shaped baseline for finding valleys, three exact points for the quadratic
 * calibration, and a flat spectrum with three spikes for peak-based calibration. Each test builds
 * its own data.
 */
using System.Collections.Generic;
using System.Linq;
using RendaLin.Anlaysis;
using RendaLin.Enum;
using RendaLin.Object;
using Xunit;

namespace Tests.RendaLin
{
    public class AnalysisTests
    {
        /// <summary>
        /// Channel i holds i, so any symmetric average returns the centre value unchanged, and any
        /// other value points to an edge or an unsmoothed channel.
        /// </summary>
        static double[] Ramp(int n)
        {
            return Enumerable.Range(0, n).Select(i => (double)i).ToArray();
        }

        [Fact]
        public void AverageSmoothing_AveragesACentredWindow()
        {
            var data = Ramp(20);
            var result = AnalysisSpectrum.AverageSmoothing(data, 4);

            // Window 4 widens to 5: a ramp keeps its values, the two edge channels stay 0.
            Assert.Equal(0, result[1]);
            Assert.Equal(2, result[2]);
            Assert.Equal(10, result[10]);
            Assert.Equal(0, result[18]);
            // For these 20 channels, a window of 11 returns the input array itself rather than a
            // copy.
            Assert.Same(data, AnalysisSpectrum.AverageSmoothing(data, 11));
        }

        [Fact]
        public void FtSmooth_WidensTheWindowWithTheChannel()
        {
            var data = Ramp(200);
            // With the default parameters, channels near either end are left at 0, while the
            // middle keeps the ramp value.
            var result = AnalysisSpectrum.ft_Smooth(data);

            Assert.Equal(0, result[3]);
            Assert.Equal(7, result[7]);
            Assert.Equal(150, result[150], 9);
            Assert.Equal(0, result[170]);

            // A wider window leaves the first channels unsmoothed and still smooths the rest.
            var wide = AnalysisSpectrum.ft_Smooth(data, 0.0625f, 25f);
            Assert.Equal(11, wide[11]);
            Assert.Equal(100, wide[100], 9);
        }

        [Fact]
        public void SpcRange_Adjustment_CompressesTowardChannelZero()
        {
            var result = AnalysisSpectrum.SpcRange_Adjustment(Ramp(11), 10);

            // Channel i lands on the nearest whole channel to 0.9 i; the later source wins.
            Assert.Equal(10, result[9]);
            // 0.9 × 6 = 5.4 puts channel 6 on 5, overwriting what channel 5 placed there. Nothing
            // maps to channel 10, so it stays 0.
            Assert.Equal(6, result[5]);
            Assert.Equal(0, result[10]);
        }

        [Fact]
        public void FindVally_FitsABaselineThroughBothValleys()
        {
            var data = new double[200];
            for (int i = 0; i < data.Length; i++)
            {
                int d = System.Math.Abs(i - 100);
                // A triangle of height 100 and half-width 20 at channel 100 sits on the baseline
                // d, with 10 more to the right. The minima are 20 at channel 80 and 30 at channel
                // 120, where the triangle's sides reach 0.
                data[i] = System.Math.Max(100 - 5 * d, 0) + d + (i < 100 ? 0 : 10);
            }

            var valley = AnalysisSpectrum.FindVally(data, 100);

            Assert.Equal(80, valley.Left);
            Assert.Equal(120, valley.Right);
            Assert.Equal(Equation.Linear, valley.Fitting.Equation);
            // The line through (80, 20) and (120, 30) gives 25 at channel 100.
            Assert.Equal(25, valley.Fitting.ToFittedValue(100), 9);

            // Starting at channel 0 finds no valley: Fitting stays null and Right stays 0.
            var none = AnalysisSpectrum.FindVally(data, 0);
            Assert.Null(none.Fitting);
            Assert.Equal(0, none.Right);
        }

        [Fact]
        public void EnergyCalibration3Point_SolvesTheQuadratic()
        {
            // The points fit 0.001x² + 2x + 5 exactly; for example, 0.001 × 200² + 2 × 200 + 5 =
            // 445. Coef lists the highest power first.
            var fit = AnalysisSpectrum.EnergyCalibration3Point(
                new List<double> { 100, 200, 300 },
                new List<double> { 215, 445, 695 });

            Assert.Equal(Equation.Quadratic, fit.Equation);
            Assert.Equal(0.001, fit.Coef[0], 9);
            Assert.Equal(2, fit.Coef[1], 9);
            Assert.Equal(5, fit.Coef[2], 9);

            // A zero on the diagonal takes the row with the largest magnitude as pivot.
            var inverse = AnalysisSpectrum.InverseMatrix(new double[3, 3], new double[,] { { 0, 1, 0 }, { -1, 0, 0 }, { 0, 0, 1 } }, 3);
            // The matrix is a quarter-turn rotation, so its inverse is its transpose.
            Assert.Equal(new double[,] { { 0, -1, 0 }, { 1, 0, 0 }, { 0, 0, 1 } }, inverse);
        }

        static Spectrum ThreePeaks()
        {
            // A flat 100 counts per channel over 10 seconds, spikes at channels 30, 300 and 600,
            // and a calibration that maps channel c to 3c.
            var spc = new Spectrum { AcqTime = System.TimeSpan.FromSeconds(10) };
            for (int i = 0; i < spc.ChannelSize; i++)
                spc.Channel[i] = 100;
            spc.Channel[30] = 5000;
            spc.Channel[300] = 8000;
            spc.Channel[600] = 3000;
            spc.EnCalib_Quadratic = new FittingData(0, 3, 0);
            return spc;
        }

        [Fact]
        public void EnergyCalibration_Cs137_FitsThreeFoundPeaks()
        {
            // Each row gives an energy, a channel window around a spike and a minimum counts per
            // second. All three spikes are found, and the fit passes through each one.
            var fit = AnalysisSpectrum.EnergyCalibration_Cs137(ThreePeaks(),
                new int[,] { { 32, 20, 40, 100 }, { 662, 250, 350, 100 }, { 1461, 550, 650, 100 } });

            Assert.Equal(32, fit.ToFittedValue(30), 6);
            Assert.Equal(662, fit.ToFittedValue(300), 6);
            Assert.Equal(1461, fit.ToFittedValue(600), 6);
        }

        [Fact]
        public void EnergyCalibration_Cs137_KeepsItsOwnCalibrationWhenAPeakIsMissing()
        {
            var spc = ThreePeaks();

            // 3000 counts in 10 s is 300 cps, below the third row's minimum.
            var fit = AnalysisSpectrum.EnergyCalibration_Cs137(spc,
                new int[,] { { 32, 20, 40, 100 }, { 662, 250, 350, 100 }, { 1461, 550, 650, 400 } });

            // When the third peak fails its minimum, the spectrum's own calibration object is
            // returned unchanged.
            Assert.Same(spc.EnCalib_Quadratic, fit);
        }

        [Fact]
        public void FittingData_EvaluatesHighestPowerFirst()
        {
            // 1 × 2² + 2 × 2 + 3 = 11 and 2 × 3 + 1 = 7, so coefficients run from the highest
            // power down.
            Assert.Equal(11, new FittingData(1, 2, 3).ToFittedValue(2));
            Assert.Equal(7, new FittingData(2, 1).ToFittedValue(3));
        }
    }
}
