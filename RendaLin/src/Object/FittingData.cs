/*
 * Calibration fit record holding a curve type and its coefficients. Its constructors build
 * quadratic fits (three coefficients) or linear fits (two) from numbers or strings. ToFittedValue
 * passes the coefficient array to CurveFittingFactory to evaluate the fit at a given input.
 */
using RendaLin.Anlaysis.NcMath;
using RendaLin.Interface;
using RendaLin.Enum;
using System;

namespace RendaLin.Object
{
    public class FittingData : IFittingData,ICurveFitting
    {
        public Equation Equation { get; set; }
        public double[] Coef { get; set; }
        public DateTime CreateTime { get; set; }

        public FittingData()
        {
            Equation = Equation.Quadratic;

            Coef = new double[3];
            CreateTime = new DateTime();

            Coef[0] = 0;
            Coef[1] = 0;
            Coef[2] = 0;
        }

        /// <summary>
        /// Only this constructor stamps CreateTime with the current time; the others leave it at
        /// DateTime.MinValue.
        /// </summary>
        public FittingData(double a, double b, double c)
        {
            Equation = Equation.Quadratic;

            Coef = new double[3];
            CreateTime = DateTime.Now;

            Coef[0] = a;
            Coef[1] = b;
            Coef[2] = c;
        }

        public FittingData(double a, double b)
        {
            Equation = Equation.Linear;

            Coef = new double[2];
            CreateTime = new DateTime();

            Coef[0] = a;
            Coef[1] = b;
        }

        public FittingData(string a, string b, string c)
        {
            Equation = Equation.Quadratic;

            Coef = new double[3];
            CreateTime = new DateTime();

            Coef[0] = Convert.ToDouble(a);
            Coef[1] = Convert.ToDouble(b);
            Coef[2] = Convert.ToDouble(c);
        }

        public FittingData(string a, string b)
        {
            Equation = Equation.Linear;

            Coef = new double[2];
            CreateTime = new DateTime();

            Coef[0] = Convert.ToDouble(a);
            Coef[1] = Convert.ToDouble(b);
        }

        /// <summary>
        /// Only Coef is passed on; Equation is not consulted here.
        /// </summary>
        public double ToFittedValue(double target)
        {
            return CurveFittingFactory.ToFittedAxisY_Value_Equation(target, Coef);
        }
    }
}
