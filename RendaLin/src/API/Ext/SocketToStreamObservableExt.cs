using System;
using System.Linq;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace RendaLin.API.Ext
{
    public static class SocketToStreamObservableExt
    {
        /// <summary>
        /// Reads one byte per blocking Receive until the socket reports disconnected or the peer
        /// closes the connection. Nothing runs until Connect is called, and the reading loop runs
        /// on the subscribing thread.
        /// </summary>
        public static IConnectableObservable<byte> ToObservable(this Socket stream)
        {
            IObservable<byte> publishedResult = Observable.Create<byte>(
              el =>
              {
                  try
                  {
                      while (stream.Connected)
                      {
                          var buffer = new byte[1];
                          // A zero-byte receive means the peer closed the connection.
                          if (stream.Receive(buffer) != buffer.Length)
                              break;
                          el.OnNext(buffer.First());
                      }
                  }
                  catch (Exception ex)
                  {
                      el.OnError(ex);
                      // Returns the observer as the disposable; disposing it does not stop the
                      // loop.
                      return el as IDisposable;
                  }
                  el.OnCompleted();
                  return el as IDisposable;
              });

            return Observable.Publish(publishedResult);
        }
    }
}
