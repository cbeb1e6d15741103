using System;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;
using System.Net;

using Pixel.Server.Utils;

namespace Pixel.Server
{
    /// <summary>
    /// Pixel Server Client.
    /// </summary>
    public class PixelServerClient : IDisposable
    {
        #region Private variables.

        internal PixelServer server;
        /// <summary>
        /// TCP Client.
        /// </summary>
        internal TcpClient tcpCl;

        //Thread for client connections.
        private Thread clientThread;

        #endregion

        #region Client's Thread.

        /// <summary>
        /// Creates a client container and starts its thread.
        /// </summary>
        /// <param name="pixelServer">Owning server.</param>
        /// <param name="tcpClient">Connected TCP client.</param>
        public PixelServerClient(PixelServer pixelServer, TcpClient tcpClient)
        {
            server = pixelServer;
            tcpCl = tcpClient;
            Start();
        }

        /// <summary>
        /// Disposes a client container.
        /// </summary>
        public virtual void Dispose()
        {
            //Removes client from server's list.
            lock (server.clients) if (server.clients.Contains(this)) server.clients.Remove(this);

            //Destroys resources.
            if (tcpCl != null)
            {
                tcpCl.Close();
            }  
        }

        /// <summary>
        /// Thread procedure.
        /// </summary>
        private void ClientThreadProc()
        {
            //Thread loop while the client is connected.
            bool connected = IsTcpClientConnected(tcpCl);

            while (connected)
            {
                if (tcpCl.Available > 0)
                {
                    byte[] data = new byte[tcpCl.Available];

                    EndPoint remoteEP = tcpCl.Client.RemoteEndPoint;
                    tcpCl.Client.ReceiveFrom(data, 0, data.Length, SocketFlags.None, ref remoteEP);

                    OnDataReceived(data);
                }

                Thread.Sleep(1);

                //Checks connection state:
                connected = IsTcpClientConnected(tcpCl);
            }

            //Ok, client is disconnected. Now raising disconnect event.
            server.RaiseClientDisconnected(this);
        }

        internal bool pSendingData = false;
        private void DataSent(IAsyncResult iar)
        {

            Socket client = (Socket)iar.AsyncState;
            
           
            try
            {
                client.EndSend(iar);
            }
            catch (Exception)
            {
            }
            
            pSendingData = false;
        }


        /// <summary>
        /// Sends text or binary data to the client (string or byte).
        /// </summary>
        /// <param name="data">Data to send.</param>
        public void Send(byte[] data)
        {
            //Checks connection:
            if (IsTcpClientConnected(tcpCl))
            {
                //Sends data:

                pSendingData = true;
                tcpCl.Client.BeginSend(data, 0, data.Length, SocketFlags.DontRoute, new AsyncCallback(DataSent), tcpCl.Client);
            }
        }

        /// <summary>
        /// Sends text or binary data to the client (char).
        /// </summary>
        /// <param name="data">Data to send.</param>
        public void Send(char data)
        {
            byte[] tmp = new byte[1];
            tmp[0] = (byte)data;

            Send(tmp);
        }

        /// <summary>
        /// Sends text or binary data to the client (byte).
        /// </summary>
        /// <param name="data">Data to send.</param>
        public void Send(byte data)
        {
            byte[] tmp = new byte[1];
            tmp[0] = data;
            Send(tmp);
        }

        /// <summary>
        /// Sends text or binary data to the client (string).
        /// </summary>
        /// <param name="data">Data to send.</param>
        public void Send(string data)
        {
            Send(Conv.StringToByteArray(data));
        }

        #region Client's Connection Checking

        /// <summary>
        /// Checks if the current TCP Client is still connected.
        /// </summary>
        public static bool IsTcpClientConnected(TcpClient tcpClient)
        {
            bool ret = true;

            try
            {
                if (tcpClient.Client.Poll(0, SelectMode.SelectRead))
                {
                    if (!tcpClient.Connected)
                        ret = false;
                    else
                    {
                        byte[] buff = new byte[1];
                        try
                        {
                            if (tcpClient.Client.Receive(buff, SocketFlags.Peek) == 0)
                            {
                                ret = false; // Client disconnected
                            }
                        }
                        catch
                        {
                            ret = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            
            return ret;
        }

        #endregion


        #endregion

        #region Public Members

        /// <summary>
        /// Starts client's thread.
        /// </summary>
        public void Start()
        {
            if (clientThread != null)
            {
                tcpCl.Close();

                if (!clientThread.Join(2000))
                {
                    clientThread.Abort();
                }
                clientThread = null;
            }

            clientThread = new Thread(new ThreadStart(ClientThreadProc));
            clientThread.Start();
        }

        /// <summary>
        /// Closes client's connection.
        /// </summary>
        public void Close()
        {
            tcpCl.Close();
        }

        #endregion

        #region Events

        /// <summary>
        /// Event which will be invoked when there is pending data for receive.
        /// </summary>
        private PixelServerDataEventHandler DataReceivedEvent;
        /// <summary>
        /// Event which will be invoked when there is pending data for receive.
        /// </summary>
        public virtual event PixelServerDataEventHandler DataReceived {
            add
            {
                PixelServerDataEventHandler handler = DataReceivedEvent;
                PixelServerDataEventHandler expected;
                do
                {
                    expected = handler;
                    PixelServerDataEventHandler combined = (PixelServerDataEventHandler)Delegate.Combine(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref DataReceivedEvent, combined, expected);
                }while(handler != expected);
            }
            remove
            {
                PixelServerDataEventHandler handler = DataReceivedEvent;
                PixelServerDataEventHandler expected;
                do
                {
                    expected = handler;
                    PixelServerDataEventHandler combined = (PixelServerDataEventHandler)Delegate.Remove(expected, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref DataReceivedEvent, combined, expected);
                } while (handler != expected);
            
            }
        }

        /// <summary>
        /// Invokes the DataReceived event.
        /// </summary>
        /// <param name="data">Data block.</param>
        protected internal virtual void OnDataReceived(byte[] data)
        {
            //Raising client's event:
            if (DataReceivedEvent != null) DataReceivedEvent(new PixelServerDataEventArgs(this, data));
            //Raising server's event:
            if (server != null) server.RaiseDataReceived(this, data);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Checks if a client container is disposed.
        /// </summary>
        public Boolean ClientIsDisposed
        {
            get { return (tcpCl.Client == null); }
        }

        /// <summary>
        /// Returns client's IP address.
        /// </summary>
        public string ClientIP
        {
            get
            {
                if (tcpCl == null) return "";
                if (tcpCl.Client == null) return "";
                if (tcpCl.Client.Connected)
                {
                    string ret = tcpCl.Client.RemoteEndPoint.ToString();
                    int index = ret.LastIndexOf(":");
                    if (index > 0) ret = ret.Substring(0, index);
                    return ret;
                    
                    
                }
                else return "";
            }
        }

        #endregion
    }
}
