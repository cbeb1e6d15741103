using System;
using System.Net.Sockets;


namespace Pixel.Server.Clients
{
	/// <summary>
	/// Runs NORTALIA framing on incoming bytes in addition to the base client's own processing.
	/// </summary>
	public class PixelServerNORTALIAClient : PixelServerClient
	{

		private NORTALIADataStream dataStream;


		public PixelServerNORTALIAClient(PixelServer pixelServer, TcpClient tcpClient) : base(pixelServer, tcpClient)
		{
			dataStream = new NORTALIADataStream(this, OnNORTALIAData);
		}


		public override void Dispose()
		{
			base.Dispose();
		}

		protected internal override void OnDataReceived(byte[] data)
		{
			dataStream.Append(data);
			base.OnDataReceived(data);
		}

		public event NORTALIADataEventHandler OnData;

		private void RaiseOnData(string name, string data)
		{
			if (this.OnData != null)
			{
				this.OnData(this, new NORTALIADataEventArgs("cmd", name, data));
			}
		}

		private void OnNORTALIAData(PixelServerNORTALIAClient c, NORTALIADataEventArgs e)
		{
			RaiseOnData(e.pName, e.pData);
		}

		public void SendCommand(string name, string data)
		{
			Send(dataStream.GetCommand(name, data));
		}

		public void SendGetConfig()
		{
			SendCommand("get", "config");
		}

		/// <summary>
		/// Angles are sent as "n3" text joined by ';'. Example: {1.5, 2} gives "1.500;2.000". The
		/// current culture sets the decimal and group separators.
		/// </summary>
		public void SendStepperAngles(float[] angles)
		{
			string valStr = "";
			foreach (float val in angles)
			{
				valStr += val.ToString("n3") + ";";
			}
			valStr = valStr.TrimEnd(new char[] {';'});

			Send(dataStream.GetCommand("sang", valStr));
		}

		public void SendPositionChange(float pos)
		{
			// Uses the default float ToString, which is culture-dependent and not fixed to three
			// decimals as in the angles.
			Send(dataStream.GetCommand("spos", pos.ToString()));
		}

	}
}
