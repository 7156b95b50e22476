/*
 * An empty class with only a parameterless constructor and no state.
 */
using System;
using RendaLin.Interface;

namespace RendaLin.Object
{
    public class Surface
    {
        public Surface()
        {
        }
    }
}
