/*
 * Wraps a gamma spectrum channel array and makes a copy of the model through ICloneable.
 */
namespace HHNew.Database.Model
{
    using System;

    public class HHNewDataModel : ICloneable
    {
        double[] _spcChannelData = new double[1];

        public HHNewDataModel()
        { }

        /// <summary>
        /// gamma spectrum data
        /// </summary>
        public double[] SpcChannelData
        {
            get { return _spcChannelData; }
            set { _spcChannelData = value; }
        }

        public object Clone()
        {
            
            // MemberwiseClone is shallow, so the clone shares the same channel array and editing
            // its elements changes both.
            return this.MemberwiseClone();
        }
    }
}
