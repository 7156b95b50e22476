using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace RendaLin.API.Ext
{
    public static class StreamToOservableExtensions
    {
        /// <summary>
        /// Same as the socket version, using CanRead as the loop condition. A read returning 0 at
        /// end of stream does not end the loop while CanRead stays true.
        /// </summary>
        public static IConnectableObservable<byte> ToObservable(this Stream stream)
        {
            IObservable<byte> publishedResult = Observable.Create<byte>(
              el =>
              {
                  try
                  {
                      while (stream.CanRead)
                      {
                          var buffer = new byte[1];
                          if (stream.Read(buffer, 0, buffer.Length) == buffer.Length)
                              el.OnNext(buffer.First());
                      }
                  }
                  catch (Exception ex)
                  {
                      el.OnError(ex);
                      return el as IDisposable;
                  }
                  el.OnCompleted();
                  return el as IDisposable;
              });

            return Observable.Publish(publishedResult);
        }

        /// <summary>
        /// One buffer is shared by every read, but each chunk is copied out with ToArray, so
        /// emitted arrays stay independent. A zero-byte read yields an empty array and keeps
        /// looping while CanRead is true.
        /// </summary>
        public static IObservable<byte[]> ToObservable(this Stream stream, int bufferSize)
        {
            var buffer = new byte[bufferSize];
            var asyncRead = Observable.FromAsyncPattern<byte[], int, int, int>(stream.BeginRead, stream.EndRead);

            return Observable
              .While(() => stream.CanRead,
                     Observable
                        .Defer(() => asyncRead(buffer, 0, bufferSize))
                        .Select(readBytes => buffer.Take(readBytes).ToArray()));
        }
    }
}
