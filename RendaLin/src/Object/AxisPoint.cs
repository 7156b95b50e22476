/*
 * A mutable X/Y pair over any value type, with AxisPoint as the integer form.
 */
using RendaLin.Interface;
using System;

namespace RendaLin.Object
{
    public class AxisPoint<T> : IAxisPoint<T> where T: struct
    {
        public T X { get; set; }
        public T Y { get; set; }
    }

    public class AxisPoint : AxisPoint<int>
    {
        public AxisPoint()
            :base()
        {

        }
    }
}
