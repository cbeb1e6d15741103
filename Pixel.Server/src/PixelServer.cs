/*
 * Defines event-argument classes that wrap a client and, for data events, a byte array. It also
 * declares their delegate types and PixelServer, which keeps the client list and raises
 * data-received, disconnect and log events. Each Raise method checks for subscribers and then
 * calls them synchronously on the caller's thread. On disconnect, the handlers run before the
 * client is disposed, so they can still use it, but they must not keep it afterwards.
 */
using System.Collections.Generic;

using Pixel.Server.Clients.DogFight;

namespace Pixel.Server
{
    #region Event Args Classes

    public class PixelServerDataEventArgs
    {

        private PixelServerClient pClient;
        /// <summary>
        /// The array is kept by reference, so later changes by the sender show up in the handlers.
        /// </summary>
        private byte[] pData;

        public PixelServerDataEventArgs(PixelServerClient client, byte[] data)
        {
            pClient = client;
            pData = data;
        }

        public PixelServerClient Client
        {
            get { return pClient; }
        }

        public byte[] Data
        {
            get { return pData; }
        }

    }

    public class PixelServerClientEventArgs
    {

        private PixelServerClient pClient;

        public PixelServerClientEventArgs(PixelServerClient serverClient)
        {
            pClient = serverClient;
        }

        public PixelServerClient Client
        {
            get { return pClient; }
        }

    }

    #endregion

    #region Delegates

    public delegate void PixelServerDataEventHandler(PixelServerDataEventArgs e);
    public delegate void PixelServerClientEventHandler(PixelServerClientEventArgs e);

    #endregion

    public class PixelServer
    {

        public List<PixelServerClient> clients = new List<PixelServerClient>();

        public object owner;

        #region ClientEvents
        public event PixelServerDataEventHandler DataReceived;
        public event PixelServerClientEventHandler ClientDisconnected;

        /// <summary>
        /// With no subscribers, the data is dropped without notice. protected internal allows calls
        /// from this assembly or from subclasses.
        /// </summary>
        protected internal void RaiseDataReceived(PixelServerClient serverClient, byte[] data)
        {
            if (DataReceived != null)
                DataReceived(new PixelServerDataEventArgs(serverClient, data));
        }

        internal void RaiseClientDisconnected(PixelServerClient serverClient)
        {
            if (ClientDisconnected != null)
                ClientDisconnected(new PixelServerClientEventArgs(serverClient));
            // Dispose runs even when there are no subscribers. If a handler throws, the exception
            // propagates and Dispose is skipped.
            serverClient.Dispose();
        }

        #endregion

        #region ServerEvents

        #region DogFight.OnLogMessage
        public event DogFightLogEventHandler OnLogMessage;
        internal void RaiseLog(string msg)
        {
            if (OnLogMessage != null)
                OnLogMessage(this, new DogFightLogEventArgs(msg));
        }
        #endregion

        /// <summary>
        /// This is a public entry point, because RaiseLog can only be called from this assembly.
        /// </summary>
        public void Log(string msg)
        {
            RaiseLog(msg);
        }

        #endregion

    }
}
