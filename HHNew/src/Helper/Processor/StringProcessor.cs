/*
 * Converts spectrum and peak data to and from delimited strings. Arrays become semicolon- or
 * space-separated text, delimited text is parsed back into doubles, and isotope peaks become
 * Energy;BR; pairs. The class keeps no state, so every method depends only on its arguments.
 */
using HHNew.Database.Model;
using HHNew.Enum;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace HHNew.Helper.Processor
{
    class StringProcessor
    {
        //IsotopePeakList를 RendaLin 원래 형태인 String으로 변환
        public string getIsotopePeakString(ObservableCollection<IsotopePeakInfo> peakList, NcEnumList.IsotopePeakMajority isMajor)
        {
            string resultString = "";
            //isMajor가 0 일택 Major. 1일때 Minor

            if (isMajor == NcEnumList.IsotopePeakMajority.Major)
            {
                foreach (IsotopePeakInfo peak in peakList)
                {
                    if (peak.Majority == NcEnumList.IsotopePeakMajority.Major)
                    {
                        resultString += peak.Energy + ";" + peak.BR + ";";
                    }
                }
            }
            else
            {
                foreach (IsotopePeakInfo peak in peakList)
                {
                    if (peak.Majority == NcEnumList.IsotopePeakMajority.Minor)
                    {
                        resultString += peak.Energy + ";" + peak.BR + ";";
                    }
                }
            }
            return resultString;
        }

        //WinForm NuDAF코드의 Split과 동일
        public string[] SplitString(string data, char every)
        {
            return (data.Split(every));
        }
        
        /// <summary>
        /// Trailing separators are trimmed first, so 1.5;2; gives [1.5, 2]. An empty string or an
        /// empty inner field such as 1;;2 makes double.Parse throw. Parsing follows the current
        /// culture.
        /// </summary>
        public double[] StringToDoubleArrBySplit(string data, char every, int length)
        {
            data = data.TrimEnd(every);

            var list = data.Split(every).ToList<string>();
            return list.ConvertAll(el => double.Parse(el)).ToArray();
        }

        /// <summary>
        /// Same trimming and parsing as the overload above.
        /// </summary>
        public double[] StringToDoubleArrBySplit(string data, char every)
        {
            data = data.TrimEnd(every);
            var list = data.Split(every).ToList<string>();
            return list.ConvertAll(el => double.Parse(el)).ToArray();
        }

        /// <summary>
        /// [1, 2.5] becomes 1;2.5, and an empty array gives an empty string; ArrToSpaceString does
        /// the same with spaces.
        /// </summary>
        public string ArrToSemiColonString(double[] spc)
        {
            string channelData = "";
            spc.ToList().ForEach(t => channelData += t + ";");
            channelData = channelData.TrimEnd(';');
            return channelData;
        }

        public string ArrToSpaceString(double[] spc)
        {
            string channelData = "";
            spc.ToList().ForEach(t => channelData += t + " ");
            channelData = channelData.TrimEnd(' ');
            return channelData;
        }

        /// <summary>
        /// Writes the first length values last to first: [1, 2, 3] with length 3 gives "3 2 1". A
        /// length larger than the array throws.
        /// </summary>
        public string ArrToSpaceStringReverse(double[] spc, int length)
        {
            string channelData = "";
            for (int i = length - 1; i >= 0; i--)
            {
                channelData += spc[i] + " ";
            }
            channelData = channelData.TrimEnd(' ');
            return channelData;
        }

        /// <summary>
        /// Joins the fit coefficients in their stored order with semicolons, with no trailing
        /// separator.
        /// </summary>
        public string GetStrEfficiency(RendaLin.Object.FittingData enCoeff)
        {
            string effi = "";
            enCoeff.Coef.ToList().ForEach(t => effi += t + ";");
            effi = effi.TrimEnd(';');
            return effi;
        }

        /// <summary>
        /// Returns the text after the last backslash: C:\data\a.xml gives a.xml, a path with no
        /// backslash comes back whole, and one ending in a backslash gives an empty string. Forward
        /// slashes are not treated as separators.
        /// </summary>
        public string getFileName(string path)
        {
            int startIndex = path.LastIndexOf('\\');
            if (startIndex == -1) { startIndex = 0; }
            else { startIndex++; }
            int length = path.Length - startIndex;
            return path.Substring(startIndex, length);
        }
    }
}
