/*
 * Static helpers for spectra held as per-channel double arrays. They provide two moving-average
 * smoothers, a gain rescaling that moves counts to shifted channels, and a valley search that fits
 * a straight baseline under a peak. Two routes give a quadratic calibration from channel to value.
 * EnergyCalibration_Cs137 converts counts to rates, lets PeakFinder locate three peaks and hands
 * them to QuadraticFitting, falling back to the spectrum's stored quadratic.
 * EnergyCalibration3Point instead solves the 3×3 system itself with InverseMatrix followed by
 * MultiMatrix. The only shared state is the static Ch1462Kev list, which none of the methods
 * reads.
 */
using System;
using System.Linq;
using RendaLin.Object;
using System.Collections.Generic;
using RendaLin.Enum;

namespace RendaLin.Anlaysis
{
    public static class AnalysisSpectrum
    {
        /// <summary>
        /// 평활처리 [Average Smoothing]
        /// </summary>
        public static double[] AverageSmoothing(double[] Data, int Window = 14)
        {
            // Returns the input array itself, unsmoothed, when Window is 0 or more than half the
            // data length; for example, 100 channels accept windows up to 50.
            if (Window == 0 | (Data.Length / 2) < Window)
                return Data;

            // Even windows grow by one so the window centres on channel i: the default 14 becomes
            // 15, averaging 7 channels on each side.
            int winSize = Window % 2 == 0 ? Window + 1 : Window;
            var halfWinSize = winSize / 2;

            // The first and last halfWinSize entries are never written and stay 0, so a 15-channel
            // window leaves channels 0–6 and the last 7 at 0.
            var result = new double[Data.Length];

            for (int i = halfWinSize; i < Data.Length - halfWinSize; i++)
            {
                double avg = 0;

                for (int j = i - halfWinSize; j <= i + halfWinSize; j++)
                    avg += Data[j];

                result[i] = avg / winSize;
            }

            return result;
        }

        /// <summary>
        /// Averages each channel over a window that widens with the channel number, ceil(aval*i +
        /// bval), so higher channels are averaged over more neighbours.
        /// </summary>
        public static double[] ft_Smooth(double[] Data, float aval = 0.0625f, float bval = 19.75f)
        {
            // This Window only sets where smoothing stops: channels from Length − Window onward
            // stay 0. For example, 1024 channels give ceil(64 + 19.75) = 84, so the loop stops
            // before channel 940.
            var Window = (int)Math.Ceiling(aval * Data.Length + bval);

            double avg = 0;

            var result = new double[Data.Length];
            // Any exception ends the pass, and the partly filled array is returned as it stands.
            try
            {
                // Channels 0–3 are never written and stay 0; channels 4–9 are copied unchanged.
                int i = 4;

                while (i < Data.Length - Window)
                {
                    if (i < 10)
                        result[i] = Data[i];
                    else
                    {
                        avg = 0;
                        // At channel 100 the defaults give ceil(6.25 + 19.75) = 26, made odd as
                        // 27, which averages Data[87..113].
                        var Window_Size = (int)Math.Ceiling(aval * i + bval);

                        // A window that would reach below channel 0 leaves the channel unsmoothed.
                        if (Window_Size <= 0 || Window_Size / 2 > i)
                            result[i] = Data[i];
                        else
                        {
                            if (Window_Size % 2 == 0)
                                Window_Size += 1;

                            var halfWinSize = Window_Size / 2;

                            for (int j = i - halfWinSize; j <= i + halfWinSize; j++)
                                avg += Data[j];

                            result[i] = avg / Window_Size;
                        }
                    }
                    i += 1;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// 스펙트럼 자동조정기능("-"값만 사용)
        /// </summary>
        public static double[] SpcRange_Adjustment(double[] channel, double Ratio)
        {
            double result;
            // Ratio is a percentage: each channel i is sent to i·(1 − Ratio/100), so Ratio 10
            // moves channel 100 to position 90 before AF turns it into an index.
            double ratio = Ratio * 0.01;

            ratio *= -1;

            // Targets that no source channel reaches keep 0, and when several sources land on one
            // index the later one overwrites the earlier.
            var Gain_Adj_Value = new double[channel.Length];

            for (int i = 0, n = channel.Length; i < n; i++)
            {
                result = i + (i * ratio);

                var tempIndex = DorvaDex.AF(result);

                // The first out-of-range target ends the whole pass instead of skipping that
                // channel. With a negative Ratio, the upper channels stretched past the end are
                // dropped.
                if (tempIndex >= channel.Length | tempIndex < 0)
                {
                    break;
                }
                else
                    Gain_Adj_Value[tempIndex] = channel[i];
            }
            return Gain_Adj_Value;
        }

        /// <summary>
        /// Searches outward from a peak for the nearest valley on each side and returns their
        /// channels, plus a straight line through their counts as the baseline.
        /// </summary>
        public static PeakValley FindVally(double[] arrfloat, int CentroidChannel, int LeftLimitChannel = 0, int RightLimitChannel = 0)
        {
            PeakValley result = new PeakValley();

            // Centroid channel 0 returns a freshly constructed PeakValley with nothing assigned.
            if (CentroidChannel == 0)
            {
                // Calcu Exception,
                return result;
            }

            double findLeftChannel = 0, ftLeftCount = 0, findRightChannel = 0, txtRightCount = 0, Centroid_Channel = 0, Net = 0;

            int Channel = CentroidChannel;

            // A limit of 0 means no limit: the left scan runs down to channel 0 and the right scan
            // to the last channel.
            int FindLeftMinChannel = (LeftLimitChannel == 0) ? 0 : LeftLimitChannel;

            int FindRightMaxChannel = (RightLimitChannel == 0) ? arrfloat.Length - 1 : RightLimitChannel;
            // vCnt is how many extra confirming steps a valley needs. At 1, two consecutive
            // channels whose outer neighbour is not lower are enough, and the first of them is
            // taken as the valley.
            int ValleyCnt = 0, vCnt = 1, F_Found = 0, findValleyChannel = 0;


            // The scan starts 3% of the centroid away (truncated), which skips the peak's own
            // flank: centroid 200 starts the left scan at 194.
            for (int F_Channel = Channel - (int)(Channel * 0.03); F_Channel > FindLeftMinChannel; --F_Channel)
            {
                // Going left, a step where the outer neighbour is at least as high means the
                // decline has stopped; any falling step resets the candidate.
                if ((arrfloat[F_Channel - 1] - arrfloat[F_Channel]) >= 0)
                {
                    if (ValleyCnt == 0)
                    {
                        ValleyCnt = 1;
                        F_Found = 1;
                        findValleyChannel = F_Channel;
                    }
                    else
                    {
                        F_Found += 1;

                        if (F_Found >= vCnt)
                        {
                            findLeftChannel = findValleyChannel;
                            ftLeftCount = arrfloat[findValleyChannel];
                            break;
                        }
                    }
                }
                else
                {
                    ValleyCnt = 0;
                    F_Found = 0;
                    findValleyChannel = 0;
                }
            }
            // findLeftChannel stays 0 unless a valley was confirmed, because candidates are always
            // above the left limit, so this falls back to the limit channel.
            if ((ValleyCnt == 0 || F_Found < vCnt) || (findLeftChannel == 0))
            {
                findLeftChannel = FindLeftMinChannel;
                ftLeftCount = ((arrfloat[FindLeftMinChannel]));
            }

            F_Found = 0;
            ValleyCnt = 0;
            findValleyChannel = 0;
            // Mirrors the left scan using F_Channel + 1 as the outer neighbour; stopping below
            // FindRightMaxChannel keeps that neighbour in range.
            for (int F_Channel = Channel + (int)(Channel * 0.03); F_Channel < FindRightMaxChannel; ++F_Channel)
            {
                if ((arrfloat[F_Channel + 1] - arrfloat[F_Channel]) >= 0)
                {
                    if (ValleyCnt == 0)
                    {
                        ValleyCnt = 1;
                        F_Found = 1;
                        findValleyChannel = F_Channel;
                    }
                    else
                    {
                        F_Found += 1;
                        if (F_Found >= vCnt)
                        {
                            findRightChannel = findValleyChannel;
                            txtRightCount = (arrfloat[findValleyChannel]);
                            break;
                        }
                    }
                }
                else
                {
                    ValleyCnt = 0;
                    F_Found = 0;
                    findValleyChannel = 0;
                }
            }
            if ((ValleyCnt == 0 || F_Found < vCnt) || (findRightChannel == 0))
            {
                findRightChannel = FindRightMaxChannel;
                txtRightCount = (arrfloat[FindRightMaxChannel]);
            }

            Centroid_Channel = (CentroidChannel);
            Net = (arrfloat[CentroidChannel]);
            // Both counts are re-read from the array so found and fallback channels are treated
            // alike.
            ftLeftCount = (arrfloat[(int)findLeftChannel]);
            txtRightCount = (arrfloat[(int)findRightChannel]);

            if ((ftLeftCount == txtRightCount) & (findLeftChannel == findRightChannel))
            {
                result.Left = 0;
                result.Right = 0;
            }
            else if (findLeftChannel == findRightChannel)
            {
                //예외처리
                result.Left = 0;
                result.Right = 0;
            }
            else
            {
                /// 직선의 기울기(가로축)
                double fa = (ftLeftCount - txtRightCount) / (findLeftChannel - findRightChannel);

                /// y 절편 값
                double fb = ftLeftCount - (fa * findLeftChannel);

                // The baseline runs through the two valleys: left (180, 50) and right (220, 30)
                // give slope −0.5 and intercept 140, so the line reads 30 at channel 220. No
                // fitting is set when both valleys share a channel.
                result.Fitting = new FittingData()
                {
                    Coef = new double[] { fa, fb },
                    Equation = RendaLin.Enum.Equation.Linear,
                };
            }

            result.Left = (int)findLeftChannel;
            result.Right = (int)findRightChannel;
            return result;
        }

        /// <summary>
        /// Column 0 of each engCalPointList row becomes the Y value, paired by index with the peak
        /// channel PeakFinder returns as X.
        /// </summary>
        public static FittingData EnergyCalibration_Cs137(Spectrum Spc, int[,] engCalPointList)
        {
            // Counts are divided by acquisition seconds so the peak search sees rates; a zero
            // acquisition time yields Infinity or NaN.
            var normalizedToAcqTime = Spc.Channel.Select(c => c / Spc.AcqTime.TotalSeconds).ToArray();

            var peaks = PeakFinder.Find_Peaks(normalizedToAcqTime, engCalPointList);

            // A peak of 0 counts as not found, and any missing peak returns the spectrum's
            // existing EnCalib_Quadratic unchanged.
            if (!(peaks[0] != 0 && peaks[1] != 0) || peaks[2] == 0)
                return Spc.EnCalib_Quadratic;

            return NcMath.CurveFittingFactory.QuadraticFitting(
              new AxisPoint()
              {
                  Y = engCalPointList[0, 0],
                  X = peaks[0],
              },
              new AxisPoint()
              {
                  Y = engCalPointList[1, 0],
                  X = peaks[1],
              },
              new AxisPoint()
              {
                  Y = engCalPointList[2, 0],
                  X = peaks[2],
              });
        }

        /// <summary>
        /// Solves E = a·ch² + b·ch + c exactly through three pairs; channels 10, 20, 30 with values
        /// 100, 400, 900 give a = 1, b = 0, c = 0. Only the first three entries are read, and
        /// shorter lists throw.
        /// </summary>
        public static FittingData EnergyCalibration3Point(List<double> channelList, List<double> EnergyList)
        {
            //1. FittingData 계산
            double a = 0, b = 0, c = 0;

            double ch0 = channelList[0], ch1 = channelList[1], ch2 = channelList[2];
            double E0 = EnergyList[0], E1 = EnergyList[1], E2 = EnergyList[2];

            double[,] A = new double[3, 3];
            double[,] IA = new double[3, 3];

            double[] B = new double[3];
            double[] F = new double[3];

            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    A[i, j] = 0;
                    IA[i, j] = 0;
                }
                B[i] = 0;
                F[i] = 0;
            }

            // Each row of A is [ch², ch, 1], so A·[a, b, c] = B; the three channels must differ or
            // A is singular.
            A[0, 0] = ch0 * ch0;
            A[0, 1] = ch0;
            A[0, 2] = 1;

            A[1, 0] = ch1 * ch1;
            A[1, 1] = ch1;
            A[1, 2] = 1;

            A[2, 0] = ch2 * ch2;
            A[2, 1] = ch2;
            A[2, 2] = 1;

            B[0] = E0;
            B[1] = E1;
            B[2] = E2;

            // F = A⁻¹·B yields the coefficients in the a, b, c order that Coef expects.
            IA = InverseMatrix(IA, A, 3);
            F = MultiMatrix(F, IA, B, 3);
            a = F[0];
            b = F[1];
            c = F[2];


            return new FittingData { Equation = Equation.Quadratic, Coef = new double[] { a, b, c } };
        }

        /// <summary>
        /// Writes A·B into the first N entries of M and returns M itself.
        /// </summary>
        public static double[] MultiMatrix(double[] M, double[,] A, double[] B, int N)
        {
            double S = 0;
            for (int i = 0; i < N; i++)
            {
                S = 0;
                for (int j = 0; j < N; j++)
                {
                    S += A[i, j] * B[j];
                }
                M[i] = S;
            }
            return M;
        }

        /// <summary>
        /// Inverts by Gauss-Jordan elimination with partial pivoting on the augmented matrix [A |
        /// I]. A is only read; the inverse is written into A1, which is also returned.
        /// </summary>
        public static double[,] InverseMatrix(double[,] A1, double[,] A, int n)
        {
            /* n은 정사각형 행렬의 차수 */
            double[,] M = new double[n, 2 * n];
            int Index;

            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    M[i, j] = A[i, j];
                }
            }

            // The right half starts as the identity, so once the left half is reduced to I, the
            // right half holds A⁻¹.
            for (int i = 0; i < n; i++)
            {
                for (int j = n; j < 2 * n; j++)
                {

                    if (i == (j % n))
                        M[i, j] = 1;
                    else
                        M[i, j] = 0;
                }
            }
            M[0, n] = 1;

            for (int k = 0; k < n; k++)
            {
                Index = k;
                for (int i = k + 1; i < n; i++)
                {
                    // The row with the largest magnitude in column k becomes the pivot.
                    if (Math.Abs(M[i, k]) > Math.Abs(M[Index, k]))
                        Index = i;
                }

                // Whole rows, both halves, are swapped to keep the augmented system consistent.
                if (Index != k)
                {
                    for (int j = 0; j < 2 * n; j++)
                    {
                        double temp = M[k, j];
                        M[k, j] = M[Index, j];
                        M[Index, j] = temp;
                    }
                }

                for (int i = 0; i < n; i++)
                {
                    if (i != k)
                    {
                        // The multiplier is saved first because this loop sets M[i, k] to 0 when j
                        // reaches k.
                        double temp = M[i, k];
                        for (int j = 0; j < 2 * n; j++)
                        {
                            M[i, j] = M[i, j] - (M[k, j] / M[k, k]) * temp;
                        }
                    }
                    else
                    {
                        // The pivot is saved before dividing, because M[k, k] becomes 1 midway and
                        // later columns must still be divided by the old value.
                        double temp = M[i, k];
                        for (int j = 0; j < 2 * n; j++)
                        {
                            M[i, j] = M[i, j] / temp;
                        }
                    }
                }
            }


            for (int i = 0; i < n; i++)
            {
                for (int j = n; j < 2 * n; j++)
                {
                    A1[i, j - n] = M[i, j];
                }
            }

            return A1;
        }
        /// <summary>
        /// Static, so one list is shared by every caller; the setter stores the given reference as
        /// is.
        /// </summary>
        public static List<double> Ch1462Kev
        {
            set
            {
                _ch1462Kev = value;
            }
            get { return _ch1462Kev; }

        }
        static List<double> _ch1462Kev = new List<double>();
    }
}
