/*
 * Abstract base for a Bluetooth serial link. It discovers nearby devices, connects to one over the
 * Serial Port Profile service UUID, and writes fixed command frames to start or end a measurement
 * or to send MSG_GC. Connect opens the client's stream and then starts the subclass's RecvPacket
 * on a thread-pool task, so subclasses do all reading and decoding of incoming data. CnntStatus
 * and MeasureStatus are plain settable values shared with subclasses and callers. This class
 * changes CnntStatus during search and connect, but it never changes MeasureStatus. Close disposes
 * both the stream and the client.
 */
using InTheHand.Net.Sockets;
using InTheHand.Net.Bluetooth;
using System.Net.Sockets;
using System.Threading.Tasks;
using System;
using RendaLin.API.Interface;
using System.Collections.Generic;

namespace RendaLin.API
{
    public abstract class BluetoothService : ITransferService<BluetoothDeviceInfo,double[]>
    {
        /// <summary>
        /// Command frames are written to the stream exactly as stored. MSG_START and MSG_END differ
        /// only in their second byte.
        /// </summary>
        public static readonly byte[] MSG_START = { 0x55, 0x32, 0x41, 0x41 };
        public static readonly byte[] MSG_END = { 0x55, 0x34, 0x41, 0x41 };
        public static readonly byte[] MSG_GC = { 0x47, 0x53 };

        protected BluetoothClient _bt_clnt;
        protected NetworkStream _bt_stream;

        public BluetoothClient Client { get { return _bt_clnt; } }
        public NetworkStream DataStream
        {
            get { return _bt_stream; }
            protected set
            {
                _bt_stream = value;
            }
        }

        public ConnectStatusEnum CnntStatus { get { return _CnntStatus; } set { _CnntStatus = value; } }

        

        public TransferStatusEnum MeasureStatus { get { return _Measure; } set { _Measure = value; } }


        protected TransferStatusEnum _Measure = TransferStatusEnum.Pause;
        protected ConnectStatusEnum _CnntStatus = ConnectStatusEnum.NotConnected;

        public BluetoothService()
        {
        }

        /// <summary>
        /// Runs a blocking inquiry for at most 10 devices, with authenticated and remembered set to
        /// false and unknown set to true. CnntStatus reads Searching only while the inquiry runs.
        /// SearchBluetoothDevice wraps this getter in a task so the wait happens off the caller's
        /// thread.
        /// </summary>
        public IEnumerable<BluetoothDeviceInfo> GetDeviceList
        {
            get
            {
                CnntStatus = ConnectStatusEnum.Searching;

                using (var bl = new BluetoothClient())
                {
                    var bdiList = bl.DiscoverDevices(10,false,false,true);
                    CnntStatus = ConnectStatusEnum.NotConnected;

                    return bdiList;
                }
            }
        }

        public async Task<IEnumerable<BluetoothDeviceInfo>> SearchBluetoothDevice()
        {
            return await Task.Factory.StartNew(() => GetDeviceList);
        }

        /// <summary>
        /// Writes MSG_START only when connected and paused, and does not await the asynchronous
        /// write. The return value reports only whether a stream exists, not whether the frame was
        /// sent.
        /// </summary>
        public virtual bool StartMeasurement()
        {
            if (_bt_stream != null)
            {
                if (CnntStatus == ConnectStatusEnum.Connected)
                    if (MeasureStatus == TransferStatusEnum.Pause)
                        _bt_stream.WriteAsync(MSG_START, 0, MSG_START.Length);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes MSG_END synchronously, whatever CnntStatus or MeasureStatus holds. Any exception
        /// from the write reaches the caller, because nothing here catches it.
        /// </summary>
        public virtual bool EndMeasurement()
        {
            if (_bt_stream != null)
            {
                _bt_stream.Write(MSG_END, 0, MSG_END.Length);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Relies on _bt_clnt having been assigned before the call. If _bt_clnt is null or the
        /// connect throws, the catch sets NotConnected and returns false. If the client was already
        /// connected, nothing is reopened and the method still reports Connected.
        /// </summary>
        public virtual bool Connect(BluetoothDeviceInfo Address)
        {
            try
            {
                if (!_bt_clnt.Connected)
                {
                    // This is the standard Serial Port Profile service class UUID, so the device
                    // is reached as a virtual serial port.
                    var MyServiceUuid = new Guid("00001101-0000-1000-8000-00805f9b34fb");

                    _bt_clnt.Connect(new InTheHand.Net.BluetoothEndPoint(Address.DeviceAddress, MyServiceUuid));

                    if (_bt_clnt.Connected)
                    {
                        _bt_stream = _bt_clnt.GetStream();
                        
                        // RecvPacket starts only after _bt_stream is set, because the subclass
                        // reads from that stream. The task is neither awaited nor kept.
                        Task.Run(RecvPacket);
                    }
                }
            }
            catch (Exception)
            {
                CnntStatus = ConnectStatusEnum.NotConnected;
                return false;
            }
            CnntStatus = ConnectStatusEnum.Connected;
            return true;
        }

        /// <summary>
        /// Closes the stream before the client that owns it. The fields are not cleared, so
        /// DataStream and Client still return the disposed objects afterward.
        /// </summary>
        public void Close()
        {
            if (DataStream != null)
            {
                DataStream.Close();
                DataStream.Dispose();
            }

            if (Client != null)
            {
                Client.Close();
                Client.Dispose();
            }
        }

        /// <summary>
        /// Returns true only when MSG_GC was written synchronously to a writable stream.
        /// </summary>
        public virtual bool RequestGC()
        {
            if (DataStream != null)
            {
                if (DataStream.CanWrite)
                {
                    DataStream.Write(MSG_GC, 0, MSG_GC.Length);
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public IDisposable Subscribe(IObserver<double[]> obser)
        {
            return null;
        }

        /// <summary>
        /// Reads the first three bytes as a big-endian unsigned 24-bit count. For example, bytes
        /// 0x01, 0x02, 0x03 give 65536 + 512 + 3 = 66051, and the largest possible result is
        /// 16777215. buf must hold at least three bytes.
        /// </summary>
        protected virtual double Decode_PacketToCount(byte[] buf)
        {
            int v1, v2, v3;

            v1 = buf[0] & 0xFF;
            v2 = buf[1] & 0xFF;
            v3 = buf[2] & 0xFF;

            return v1 * Math.Pow(2, 16) + (v2 * Math.Pow(2, 8) + v3);
        }

        /// <summary>
        /// Subclasses implement this to read and decode incoming data from DataStream. It runs on
        /// the background task that Connect starts.
        /// </summary>
        protected abstract void RecvPacket();

    }
}
