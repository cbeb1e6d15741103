/*
 * Wraps one TCP connection for the DogFight protocol. The owner calls Update repeatedly. While the
 * socket looks connected, Update reads the bytes already available and appends them to a
 * DogFightDataStream built with OnData as its handler, and OnData re-raises each event as
 * DogFightDataReceived. Once the socket looks closed, Update raises Disconnected a single time and
 * closes the TcpClient. Sends are asynchronous, and Command and GetData frame their text through
 * the same stream object.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace Pixel.Server.Clients.DogFight
{
	public class DogFightClient : IDisposable
	{


		#region "Static"

		/// <summary>
		/// Receives every message passed to Log; while it is null, Log does nothing.
		/// </summary>
		public static DogFightLogEventHandler DogFightLogCallback;

		public static void Log(string msg)
		{
			Log(null, msg);
		}

		public static void Log(object sender, string msg)
		{
			if (DogFightLogCallback != null)
			{
				DogFightLogCallback(sender, new DogFightLogEventArgs(msg));
			}
		}

		#endregion

		internal TcpClient tcpCl;

		private DogFightDataStream dataStr = null;

		private NetworkStream netStr = null;

		private bool isConnected = false;
		private bool isInit = false;
		/// <summary>
		/// Set by Send just before BeginSend and cleared in DataSent when the send completes,
		/// whether or not EndSend succeeded.
		/// </summary>
		private bool pSendingData = false;

		public DogFightClient(TcpClient tcpClient)
		{
			mainThread = Thread.CurrentThread;
			dataHandler = new DogFightDataEventHandler(OnData);
			dataStr = new DogFightDataStream(dataHandler);

			tcpCl = tcpClient;
			Start();

		}

		public virtual void Dispose()
		{
			if (tcpCl != null)
			{
				tcpCl.Close();
			}
		}


		#region Input/Output

		public void Update()
		{
			if (isInit == false)
			{
				return;
			}

			isConnected = IsTcpClientConnected(tcpCl);
			if (isConnected == true)
			{
				if (tcpCl.Available > 0)
				{
					// Reads exactly the bytes the socket has already buffered, so Update never
					// blocks waiting for more.
					byte[] buffer = new byte[tcpCl.Available];
					if (netStr == null)
					{
						netStr = tcpCl.GetStream();
					}
					netStr.Read(buffer, 0, buffer.Length);

					OnDataReceived(buffer);
				}
				// Rechecked after the read, so Connected also reflects a close that shows up once
				// the pending data has been consumed.
				isConnected = IsTcpClientConnected(tcpCl);
			}
			else
			{
				// Disconnected is raised before Dispose, so handlers still see an open TcpClient
				// object. It is raised once: isInit is cleared, so later Updates do nothing.
				isInit = false;
				RaiseDisconnected();
				Dispose();
			}
		}

		public static DogFightClient Connect(string host, int port)
		{
			return Connect(host, port, 4);

		}

		/// <summary>
		/// Waits at most waitSeconds for the connect; on timeout the socket is closed and a
		/// TimeoutException is thrown. The client is built only after EndConnect succeeds, and
		/// EndConnect rethrows any connect failure, after the socket is closed.
		/// </summary>
		public static DogFightClient Connect(string host, int port, int waitSeconds)
		{

			TcpClient tcpCl = new TcpClient();

			IAsyncResult result = tcpCl.BeginConnect(host, port, null, null);
			try
			{

				if (result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(waitSeconds), false) == false)
				{
					tcpCl.Close();
					throw (new System.TimeoutException());
				}

				tcpCl.EndConnect(result);
			}
			catch (SocketException)
			{
				tcpCl.Close();
				throw;
			}
			return new DogFightClient(tcpCl);
		}

		public bool SendingData
		{
			get
			{
				return this.pSendingData;
			}
		}

		private void DataSent(IAsyncResult iar)
		{
			TcpClient tc = (TcpClient)iar.AsyncState;

			try
			{
				// Exceptions from EndSend are swallowed so that the callback always reaches the
				// line that clears the sending flag.
				tc.Client.EndSend(iar);
			}
			catch (Exception)
			{
			}
			this.pSendingData = false;
		}

		public void Send(byte[] data)
		{
			// When the socket does not look connected, the data is dropped without an error.
			if (IsTcpClientConnected(tcpCl))
			{
				this.pSendingData = true;
				tcpCl.Client.BeginSend(data, 0, data.Length, SocketFlags.None, new AsyncCallback(this.DataSent), tcpCl);
			}
		}

		public void Send(char data)
		{
			byte[] tmpArr = new byte[1];
			// The cast keeps only the low 8 bits: 'A' sends 65, while U+0100 sends 0.
			tmpArr[0] = (byte)data;
			Send(tmpArr);
		}

		public void Send(byte data)
		{
			byte[] tmpArr = new byte[1];
			tmpArr[0] = data;
			Send(tmpArr);
		}

		public void Send(string data)
		{

			// Each char becomes one byte through Conv, with the same 8-bit truncation as
			// Send(char).
			Send(Pixel.Server.Utils.Conv.StringToByteArray(data));
		}



		public static bool IsTcpClientConnected(TcpClient tcpClient)
		{
			bool connected = true;

			try
			{
				// Poll with a zero timeout returns at once; it is true when data is readable or
				// the connection has closed or reset, and false means nothing is pending, so the
				// socket counts as connected.
				if (tcpClient.Client.Poll(0, SelectMode.SelectRead))
				{
					if (tcpClient.Connected == false)
					{
						connected = false;
					}
					else
					{
						byte[] my_buffer = new byte[1];

						try
						{
							// A peek that returns 0 bytes after a readable poll means the peer
							// closed the connection; Peek leaves any real data in place for Update
							// to read.
							if (tcpClient.Client.Receive(my_buffer, SocketFlags.Peek) == 0)
							{
								connected = false;
							}
						}
						catch (System.Exception)
						{
							connected = false;
						}


					}
				}
			}
			catch (System.Exception)
			{
				// Any failure in the check, including a null client or socket, counts as
				// disconnected.
				return false;
			}


			return connected;
		}

		#endregion


		#region "Control"
		private Thread mainThread;


		#endregion


		#region "DogFight_Client"


		public void Start()
		{
			isInit = true;
		}

		public void Close()
		{
			tcpCl.Close();

		}


		public bool Connected
		{
			get
			{
				// Holds the result of the last Update, so it stays false until Update has run
				// once.
				return isConnected;
			}
		}

		#endregion


		#region Disconnected

		public event EventHandler Disconnected;
		private void RaiseDisconnected()
		{
			if (this.Disconnected != null)
			{
				this.Disconnected(this, EventArgs.Empty);
			}
		}

		#endregion




		#region Data Processing

		private DogFightDataEventHandler dataHandler;

		/// <summary>
		/// Given to the data stream as its handler in the constructor; it passes each event on to
		/// DogFightDataReceived subscribers.
		/// </summary>
		private void OnData(DogFightDataEventArgs e)
		{
			RaiseDogFightData(e);

		}

		/// <summary>
		/// Subclasses can override this to see the raw bytes; Update calls it with each buffer it
		/// reads.
		/// </summary>
		protected internal virtual void OnDataReceived(byte[] data)
		{
			dataStr.Append(data);
		}


		#endregion


		#region DataEvent

		public event DogFightDataEventHandler DogFightDataReceived;

		private void RaiseDogFightData(DogFightDataEventArgs e)
		{
			if (this.DogFightDataReceived != null)
			{
				this.DogFightDataReceived(e);
			}
		}

		#endregion

		#region Send Command

		public void Command(string name, string args)
		{
			Send(dataStr.GetCommand(name, args));
		}

		public void GetData(string dataName)
		{
			Send(dataStr.GetCommand("get_data", dataName));
		}

		#endregion

	}

	public class DogFightRawDataEventArgs
	{

		private DogFightClient pClient;
		private byte[] pData;


		public DogFightRawDataEventArgs(DogFightClient client, byte[] data)
		{
			pClient = client;
			pData = data;
		}


		public DogFightClient Client
		{
			get
			{
				return pClient;
			}
		}


		public byte[] Data
		{
			get
			{
				return pData;
			}
		}
	}

	public class DogFightDataEventArgs
	{


		public DogFightDataStream.DataFragmentType pFragType;
		public object pDataObj;
		public object pClient;
		public Type pDataType;

		public DogFightDataEventArgs(DogFightDataStream.DataFragmentType fragType, object client, object data)
		{
			pFragType = fragType;
			pDataObj = data;
			// The type comes from data.GetType(), so this overload needs non-null data; the other
			// overload takes the type explicitly.
			pDataType = data.GetType();
			pClient = client;
		}

		public DogFightDataEventArgs(DogFightDataStream.DataFragmentType fragType, object client, object data, Type dataType)
		{
			pFragType = fragType;
			pDataObj = data;
			pDataType = dataType;
			pClient = client;
		}

	}

	public class DogFightLogEventArgs
	{
		internal string pMsg;

		public DogFightLogEventArgs(string msg)
		{
			pMsg = msg;
		}

		public string Message
		{
			get
			{
				return pMsg;
			}
		}


	}

}
