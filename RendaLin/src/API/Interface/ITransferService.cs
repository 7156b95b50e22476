using System;

namespace RendaLin.API.Interface
{
    /// <summary>
    /// A link to a device of type TDevice that delivers TData to its observers.
    /// </summary>
    public interface ITransferService<TDevice, TData> : IObservable<TData>
    {
    }
}
