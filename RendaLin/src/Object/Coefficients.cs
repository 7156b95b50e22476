/*
 * Serializable holder for a coefficient array, tagged with a curve type and a measurement date.
 * The array is held by reference, so callers that pass in or read Value share the same array with
 * this object.
 */
using RendaLin.Enum;
using System;

namespace RendaLin.Object
{
    [Serializable]
    public class Coefficients<T>
    {
        T[] m_Coeffcient;
        DateTime m_MeasurementDate = new DateTime();

        public Equation Curve { get; set; }

        public T[] Value
        {
            get
            {
                return this.m_Coeffcient;
            }
            set
            {
                this.m_Coeffcient = value;
            }
        }

        /// <summary>
        /// Throws if Value has been set to null.
        /// </summary>
        public int Length { get { return m_Coeffcient.Length; } }

        public DateTime MeasurementDate
        {
            get
            {
                return m_MeasurementDate;
            }
            set
            {
                m_MeasurementDate = value;
            }
        }

        public virtual T this[int index]
        {
            get
            {
                if (Value.Length > index)
                    return Value[index];
                else
                    return Value[index - 1];
            }
            set
            {
                Value[index] = value;
            }
        }

        /// <summary>
        /// Starts with three zero coefficients. Curve keeps its default enum value and
        /// MeasurementDate stays at DateTime.MinValue.
        /// </summary>
        public Coefficients()
        {
            m_Coeffcient = new T[3];
        }

        public Coefficients( T[] coefficients)
        {
            m_Coeffcient = coefficients;
        }
        public Coefficients(T[] coefficients, Equation curve)
        {
            m_Coeffcient = coefficients;
            Curve = curve;
        }
    }
}
