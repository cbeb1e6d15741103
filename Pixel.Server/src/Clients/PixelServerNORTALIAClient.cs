using System;
using System.Globalization;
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
			// The base constructor has already started the receive thread, which may have made the
			// stream for bytes that came first; only one stream is kept.
			System.Threading.Interlocked.CompareExchange(ref dataStream, new NORTALIADataStream(this, OnNORTALIAData), null);
		}


		public override void Dispose()
		{
			base.Dispose();
		}

		protected internal override void OnDataReceived(byte[] data)
		{
			if (dataStream == null)
				System.Threading.Interlocked.CompareExchange(ref dataStream, new NORTALIADataStream(this, OnNORTALIAData), null);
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
		/// Angles are sent as "F3" text joined by ';'. Example: {1.5, 2} gives "1.500;2.000", with
		/// '.' as the decimal separator and no group separators, whatever the current culture.
		/// </summary>
		public void SendStepperAngles(float[] angles)
		{
			string valStr = "";
			foreach (float val in angles)
			{
				valStr += val.ToString("F3", CultureInfo.InvariantCulture) + ";";
			}
			valStr = valStr.TrimEnd(new char[] {';'});

			Send(dataStream.GetCommand("sang", valStr));
		}

		public void SendPositionChange(float pos)
		{
			// Uses the float ToString of the invariant culture ('.' decimals), not fixed to three
			// decimals as in the angles.
			Send(dataStream.GetCommand("spos", pos.ToString(CultureInfo.InvariantCulture)));
		}

	}
}
