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
        /// end of stream ends the loop too.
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
                          if (stream.Read(buffer, 0, buffer.Length) != buffer.Length)
                              break;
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
        /// emitted arrays stay independent. A zero-byte read at end of stream ends the sequence.
        /// </summary>
        public static IObservable<byte[]> ToObservable(this Stream stream, int bufferSize)
        {
            var buffer = new byte[bufferSize];
            var ended = false;
            var asyncRead = Observable.FromAsyncPattern<byte[], int, int, int>(stream.BeginRead, stream.EndRead);

            return Observable
              .While(() => !ended && stream.CanRead,
                     Observable
                        .Defer(() => asyncRead(buffer, 0, bufferSize))
                        .Do(readBytes => ended = readBytes == 0)
                        .Where(readBytes => readBytes > 0)
                        .Select(readBytes => buffer.Take(readBytes).ToArray()));
        }
    }
}
