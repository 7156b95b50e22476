namespace RendaLin.Object
{
    /// <summary>
    /// Isotope class, in the same order as HHNew's NcEnumList.IsotopeInfo.
    /// </summary>
    public enum IsotopeClass
    {
        SNM = 0,
        IND,
        MED,
        NORM,
        UNK
    }
}
