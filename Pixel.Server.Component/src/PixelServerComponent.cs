/*
 * Runs a TCP server on a background thread as a Windows Forms component, wrapping each accepted
 * connection in a client object whose class depends on ClientType. The shared PixelServer holds
 * the client list, and its data, disconnect and log events are passed on to this component's own
 * events. When MainThreadParent is set, the Raise methods use Invoke to run handlers on that
 * control's thread; when it is null, they call them directly. Start launches the accept loop, and
 * Stop clears serverActive, waits for the thread to end, then disposes the clients.
 */
namespace Pixel.Server {
	using System;
	using System.ComponentModel;
	using System.Threading;

	using System.Net.Sockets;

	using Pixel.Server.Clients.DogFight;
	using Pixel.Server.Clients.DogFight.Data;

	using System.Windows.Forms;
	using System.Collections.Generic;

	public class PixelServerComponent : System.ComponentModel.Component, IDisposable {
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Read only when the server thread creates its listener, so a new Port value takes effect
		/// at the next Start.
		/// </summary>
		private int pPort = 21478;
		/// <summary>
		/// Loop flag that the server thread reads; SetServerState clears it during Stop, and the
		/// thread clears it when it ends.
		/// </summary>
		private bool serverActive = false;
		/// <summary>
		/// Only the server thread sets this, on entry and on exit; Stop polls it to know when the
		/// listener has been stopped.
		/// </summary>
		private bool serverThreadActive = false;
		private Thread serverThread;
		private TcpListener tcpListener;
		/// <summary>
		/// When null, every event is raised on whichever thread produced it.
		/// </summary>
		private Control pMainThreadParent;
		private PixelServerState pState = PixelServerState.Stopped;
		internal PixelServer pxServer = new PixelServer();
		private PixelServerClientType pClientType = PixelServerClientType.Default;

		public enum PixelServerState {
			Stopped,
			Listening
		}

		public enum PixelServerClientType {
			Default,
			DogFight,
			NORTALIA
		}

		public PixelServerComponent() {
			this.InitializeComponent();

			// Subscribes to the shared server's events so that client activity reaches this
			// component's subscribers; the designer constructor below does the same.
			pxServer.owner = this;
			pxServer.ClientDisconnected += new PixelServerClientEventHandler(pxServer_ClientDisconnected);
			pxServer.DataReceived += new PixelServerDataEventHandler(pxServer_DataReceived);
			pxServer.OnLogMessage += new Pixel.Server.Clients.DogFight.DogFightLogEventHandler(pxServer_OnLogMessage);
		}

		public PixelServerComponent(IContainer container) {
			// Required for Windows.Forms Class Composition Designer support
			container.Add(this);

			this.InitializeComponent();

			pxServer.owner = this;
			pxServer.ClientDisconnected += new PixelServerClientEventHandler(pxServer_ClientDisconnected);
			pxServer.DataReceived += new PixelServerDataEventHandler(pxServer_DataReceived);
			pxServer.OnLogMessage += new Pixel.Server.Clients.DogFight.DogFightLogEventHandler(pxServer_OnLogMessage);
		}

		// Dispose globaler nicht benutzter Ressourcen
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Stops the listener and all clients through Stop, and does nothing if State is already
		/// Stopped.
		/// </summary>
		public void Dispose() {
			this.Stop();
		}

		[Category("Server")]
		public PixelServerClientType ClientType {
			get {
				return this.pClientType;
			}
			set {
				this.pClientType = value;
			}
		}

		[Browsable(false)]
		public Control MainThreadParent {
			get {
				return this.pMainThreadParent;
			}
			set {
				this.pMainThreadParent = value;
			}
		}

		[Category("Server")]
		public int Port {
			get {
				return this.pPort;
			}
			set {
				this.pPort = value;
			}
		}

		[Browsable(false)]
		public PixelServerState State {
			get {
				return this.pState;
			}
		}

		/// <summary>
		/// Returns the live list, not a copy; the server thread adds to it while holding a lock on
		/// the list object itself.
		/// </summary>
		[Browsable(false)]
		public List<PixelServerClient> Clients {
			get {
				return this.pxServer.clients;
			}
		}

		private void ServerThreadProc() {
			this.serverThreadActive = true;

			try {
				// This constructor listens on every local IPv4 address.
				this.tcpListener = new TcpListener(this.pPort);
				this.tcpListener.Start();

				while (this.serverActive) {
					// Pending is polled so that AcceptTcpClient never blocks, and serverActive is
					// checked about every 250 ms; a Stop can therefore wait roughly 250 ms plus
					// any handler running here.
					if (this.tcpListener.Pending()) {
						TcpClient client = this.tcpListener.AcceptTcpClient();

						PixelServerClient clientThread;
						// Default and any unlisted value get the base client class, while DogFight
						// and NORTALIA get their own subclasses.
						switch (this.pClientType) {
							default:
								clientThread = new PixelServerClient(this.pxServer, client);
								break;

							case PixelServerClientType.DogFight:
								clientThread = new Pixel.Server.Clients.PixelServerDogFightClient(this.pxServer, client);
								break;

							case PixelServerClientType.NORTALIA:
								clientThread = new Pixel.Server.Clients.PixelServerNORTALIAClient(this.pxServer, client);
								break;
						}
						lock (this.pxServer.clients) this.pxServer.clients.Add(clientThread);

						// Runs on the server thread; with MainThreadParent set, Invoke blocks this
						// loop until the UI thread has run the handlers.
						this.RaiseClientConnected(clientThread);
					}

					Thread.Sleep(250);
				}
			} catch (Exception e) {
				// A port in use, or an accept or a client that fails, ends the server: the message
				// is logged, and the lines below stop the listener and set State to Stopped.
				this.Log(e.Message);
			}

			this.tcpListener.Stop();
			this.serverActive = false;
			this.pState = PixelServerState.Stopped;

			// Cleared last, so Stop's wait ends only after the listener has stopped and State
			// reads Stopped.
			this.serverThreadActive = false;
		}

		public void Log(string msg) {
			this.RaiseLog(new DogFightLogEventArgs(msg));
		}

		/// <summary>
		/// Returns the static data set of the DogFight client class, whatever ClientType is.
		/// </summary>
		public DogFightData GetData() {
			return Pixel.Server.Clients.PixelServerDogFightClient.dataSet;
		}

		private delegate void PixelServerSetStateHandler(bool servActive, PixelServerState servState);
		private void OnSetServerState(bool servActive, PixelServerState servState) {
			this.pState = servState;
			this.serverActive = servActive;
		}

		/// <summary>
		/// Invoke blocks until the control's thread has applied the values; when called on that
		/// thread, Invoke runs the handler at once.
		/// </summary>
		private void SetServerState(bool servActive, PixelServerState servState) {
			if (this.pMainThreadParent == null) {
				this.OnSetServerState(servActive, servState);
			} else {
				pMainThreadParent.Invoke(new PixelServerSetStateHandler(OnSetServerState), new object[] { servActive, servState });
			}
		}

		/// <summary>
		/// Calling Start while listening restarts the server: Stop waits for the old thread to stop
		/// its listener before the new thread binds the port.
		/// </summary>
		public void Start() {
			if (pState != PixelServerState.Stopped) {
				this.Stop();
			}

			// State becomes Listening before the thread has bound the port; a bind failure happens
			// on the background thread, which logs it and sets State back to Stopped.
			this.pState = PixelServerState.Listening;

			this.serverActive = true;
			this.serverThread = new Thread(new ThreadStart(this.ServerThreadProc));
			this.serverThread.IsBackground = true;
			this.serverThread.Start();

			RaiseServerStateChanged();
		}

		public void Stop() {

			// If a bind failure has already reset State to Stopped, Stop returns here without
			// disposing clients or raising ServerStateChanged.
			if (pState == PixelServerState.Stopped)
				return;
			
            this.SetServerState(false, PixelServerState.Stopped);

			if (this.serverThread != null) {
				// Waits for ServerThreadProc to leave its loop and stop the listener, so the port
				// is released before Stop returns. The loop only ends once serverActive is false,
				// which SetServerState set just above. On the UI thread, messages are handled while
				// waiting, so an Invoke from the server thread (ClientConnected) can finish.
				while (this.serverThreadActive) {
					if (this.pMainThreadParent != null && !this.pMainThreadParent.InvokeRequired) Application.DoEvents();
					Thread.Sleep(50);
				}

				this.serverThread.Abort();
				this.serverThread = null;
			}

			// Always disposes the first entry, so the loop ends only once each client's Dispose
			// has removed it from the list.
			while (this.pxServer.clients.Count > 0) {
				this.pxServer.clients[0].Dispose();
			}

			RaiseServerStateChanged();
		}

		#region Forwarded Events Handlers
		// Forward local Events

		private void pxServer_OnLogMessage(object sender, DogFightLogEventArgs e) {
			RaiseLog(e);
		}

		private void pxServer_DataReceived(PixelServerDataEventArgs e) {
			this.RaiseDataReceived(e);
		}

		private void pxServer_ClientDisconnected(PixelServerClientEventArgs e) {
			// Passes on new event arguments holding the same client, not the received object.
			RaiseClientDisconnected(new PixelServerClientEventArgs(e.Client));
		}
		#endregion

		#region Events
		// Declare Events
		public event PixelServerDataEventHandler			DataReceived;
		public event EventHandler				            ServerStateChanged;
		public event PixelServerClientEventHandler			ClientConnected;
		public event PixelServerClientEventHandler			ClientDisconnected;
		public event DogFightLogEventHandler    	        OnLogMessage;

		#region Raise Methods
		protected internal void RaiseDataReceived(PixelServerDataEventArgs e) {
			if (DataReceived != null) {
				if (this.pMainThreadParent == null) {
					this.DataReceived(e);
				} else {
					// Invoke blocks the raising thread, usually a client thread, until the UI
					// handlers return.
					this.pMainThreadParent.Invoke(this.DataReceived, new object[] { e });
				}
			}
		}

		protected internal void RaiseDataReceived(PixelServerClient serverClient, byte[] data) {
			if (DataReceived != null) {
				if (this.pMainThreadParent == null) {
					this.DataReceived(new PixelServerDataEventArgs(serverClient, data));
				} else {
					this.pMainThreadParent.Invoke(this.DataReceived, new object[] { new PixelServerDataEventArgs(serverClient, data) });
				}
			}
		}

		private void RaiseServerStateChanged() {
			if(ServerStateChanged != null) {
				if(this.pMainThreadParent == null) {
					this.ServerStateChanged(this, EventArgs.Empty);
				} else {
					this.pMainThreadParent.Invoke(this.ServerStateChanged, new object[] { this, EventArgs.Empty });
				}
			}
		}

		private void RaiseClientConnected(PixelServerClient serverClient) {
			if (ClientConnected != null) {
				if (this.pMainThreadParent == null) {
					this.ClientConnected(new PixelServerClientEventArgs(serverClient));
				} else {
					// Skips a client that was disposed between being accepted and this point; only
					// this Invoke branch checks it.
					if (!serverClient.ClientIsDisposed) {
						this.pMainThreadParent.Invoke(this.ClientConnected, new object[] { new PixelServerClientEventArgs(serverClient) });
					}
				}
			}
		}

		internal void RaiseClientDisconnected(PixelServerClientEventArgs e) {
			if (this.ClientDisconnected != null) {
				if (this.pMainThreadParent == null) {
					this.ClientDisconnected(e);
				} else {
					// Skipped when the control has no window handle yet, because Invoke would fail
					// then; any exception from Invoke or from the handlers is discarded.
					if (pMainThreadParent.IsHandleCreated) {
						try {
							this.pMainThreadParent.Invoke(this.ClientDisconnected, new object[] { e });
						} catch (Exception) { }
					}
				}
			}
		}

		internal void RaiseClientDisconnected(PixelServerClient serverClient) {
			if (this.ClientDisconnected != null) {
				if (this.pMainThreadParent == null) {
					this.ClientDisconnected(new PixelServerClientEventArgs(serverClient));
				} else {
					this.pMainThreadParent.Invoke(this.ClientDisconnected, new object[] { new PixelServerClientEventArgs(serverClient) });
				}
			}
		}

		/// <summary>
		/// Unlike the other Raise methods, this one never marshals, so log handlers run on the
		/// server or client thread that logged.
		/// </summary>
		internal void RaiseLog(DogFightLogEventArgs e) {
			if(OnLogMessage != null) {
				OnLogMessage(this, e);
			}
		}
		#endregion

		#endregion
	}
}
