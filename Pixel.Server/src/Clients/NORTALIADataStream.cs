/*
 * Reassembles framed messages from a byte stream and builds outgoing frames. Append adds bytes to
 * a buffer, and ProcessIncData cuts out each span that ends with FragmentEnd. ProcessFragment
 * reads that span's first byte as the fragment type and splits command fragments into a name and
 * arguments for the handler. A frame is FragmentBegin, a type byte, a name, FragmentSplit, a
 * payload, then FragmentEnd, with one byte per char.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pixel.Server.Clients.DogFight;
using Pixel.Server.Utils;

namespace Pixel.Server.Clients
{
	/// <summary>
	/// Stream of command fragments.
	/// Used to handle all in/out of server data.
	/// </summary>
	public class NORTALIADataStream
	{
		/// <summary>
		/// Bytes received but not yet consumed; a frame whose end marker has not arrived stays here
		/// across Append calls.
		/// </summary>
		private List<Byte> data = new List<byte>();

		public static byte[] FragmentBegin = { 0x1B, 0x06 };
		public static byte[] FragmentEnd = { 0x1B, 0x04 };
		public static byte[] FragmentSplit = { 0x1B, 0x03 };
		/// <summary>
		/// Called synchronously for each complete command fragment, with the client given to the
		/// constructor.
		/// </summary>
		private NORTALIADataEventHandler dataHandler;

		private PixelServerNORTALIAClient client;

		public NORTALIADataStream(PixelServerNORTALIAClient serverNortaliaClient, NORTALIADataEventHandler dataEventHandler)
		{
			dataHandler = dataEventHandler;
			client = serverNortaliaClient;
		}


		public enum DataFragmentType : byte
		{
			Command = 1,
			XmlList = 2,
			Data = 0
		}

		public struct Data_Command
		{
			public string Name;
			public string Args;
		}

		private string[] FragmentStringSplit(byte[] fragData)
		{
			// Index 0 holds the fragment type byte, so the text starts at 1.
			int StartIndex = 1;


			List<string> retList = new List<string>();
			int i = FindFragmentIndex(fragData, FragmentSplit, StartIndex);
			int lastEndInd = 0;

			while (i >= 0)
			{
				lastEndInd = i;
				byte[] tmpArr = new byte[i - StartIndex];
				Array.Copy(fragData, StartIndex, tmpArr, 0, tmpArr.Length);
				retList.Add(Conv.ByteArrayToString(tmpArr));
				// The next piece, and the next search, start just after this split.
				StartIndex = i + FragmentSplit.Length;
				i = FindFragmentIndex(fragData, FragmentSplit, StartIndex);
			}

			// The text after the last split becomes the final piece; FragmentEnd.Length equals the
			// split length. Example: [1,'g','o',0x1B,0x03,'x'] gives "go" in the loop and "x"
			// here, while a fragment with no split gives an empty array.
			if (lastEndInd > 0)
			{
				int remainLength = fragData.Length - (lastEndInd + FragmentEnd.Length);
				if (remainLength > 0)
				{
					int startIndReamin = lastEndInd + FragmentEnd.Length;
					byte[] remainArr = new byte[remainLength];
					Array.Copy(fragData, startIndReamin, remainArr, 0, remainLength);
					retList.Add(Conv.ByteArrayToString(remainArr));
				}
			}

			return retList.ToArray();

		}

		private void ProcessFragment(byte[] fragData)
		{
			if (fragData.Length == 0)
			{
				return;
			}

			DataFragmentType fragType = (DataFragmentType) fragData[0];

			// Only Command fragments are handled; XmlList, Data and unknown type bytes are dropped
			// without an event.
			switch (fragType)
			{

				case DataFragmentType.Command:



					string[] dataStrings = FragmentStringSplit(fragData);

					if (dataStrings.Length == 0)
					{
						// A command without any FragmentSplit has no pieces and raises no event.
						break;
					}

					string cmdName = dataStrings[0];
					string cmdArgs = "";

					// Only the first two pieces are used, so text after a second split is ignored.
					if (dataStrings.Length > 1)
					{
						cmdArgs = dataStrings[1];
					}



					Data_Command cmdObject;

					cmdObject.Name = cmdName;
					cmdObject.Args = cmdArgs;

					dataHandler(client, new NORTALIADataEventArgs("cmd", cmdObject.Name, cmdObject.Args));
					break;

			}
		}

		private bool CompFragAtIndex(byte[] src, byte[] frag, int index)
		{
			// The guard requires at least two bytes from index onward, which matches the two-byte
			// markers used here.
			if (src.Length <= index + 1)
			{
				return false;
			}

			int fragIndex = 0;
			for (int i = index; i < index + frag.Length; i++)
			{
				if (frag[fragIndex] != src[i])
				{
					return false;
				}
				fragIndex += 1;
			}
			return true;
		}

		private bool CompFragAtIndex(List<Byte> src, byte[] frag, int index)
		{
			if (src.Count <= index + 1)
			{
				return false;
			}

			int fragIndex = 0;
			for (int i = index; i < index + frag.Length; i++)
			{
				if (frag[fragIndex] != src[i])
				{
					return false;
				}
				fragIndex += 1;
			}
			return true;
		}

		private int FindFragmentIndex(byte[] src, byte[] frag, int startIndex)
		{
			for (int i = startIndex; i < src.Length; i ++)
			{
				if (CompFragAtIndex(src, frag, i))
				{
					return i;
				}

			}

			return -1;
		}

		private int FindFragmentIndex(List<Byte> src, byte[] frag)
		{
			return FindFragmentIndex(src, frag, 0);
		}

		private int FindFragmentIndex(List<Byte> src, byte[] frag, int startIndex)
		{
			for (int i = startIndex; i < src.Count; i++)
			{
				if (CompFragAtIndex(src, frag, i))
				{
					return i;
				}

			}

			return -1;
		}

		private void ProcessIncData()
		{
			int Len = FindFragmentIndex(data, FragmentEnd);

			// The span before the end marker is one frame. Its first FragmentBegin.Length bytes
			// are skipped without being checked, and the frame and its end marker are removed
			// before the next search.
			while (Len > 0)
			{
				byte[] ReadData = Len >= FragmentBegin.Length ? data.GetRange(FragmentBegin.Length, Len - FragmentBegin.Length).ToArray() : new byte[0];
				data.RemoveRange(0, Len + FragmentEnd.Length);
				ProcessFragment(ReadData);
				Len = FindFragmentIndex(data, FragmentEnd);
			}
		}

		public void Append(byte[] data)
		{
			this.data.AddRange(data);
			ProcessIncData();
		}

		public byte[] GetXmlList(string xmlStr, string dataName)
		{
			List<Byte> fragByteList = new List<byte>();
			fragByteList.AddRange(FragmentBegin);

			fragByteList.Add((byte)DataFragmentType.XmlList);
			fragByteList.AddRange(Conv.StringToByteArray(dataName));
			fragByteList.AddRange(FragmentSplit);
			fragByteList.AddRange(Conv.StringToByteArray(xmlStr));

			fragByteList.AddRange(FragmentEnd);

			return fragByteList.ToArray();
		}


		public byte[] GetCommand(string commandName, string commandArgs)
		{
			List<byte> arrStr = new List<byte>(commandName.Length + commandArgs.Length + 6);

			// The markers come from DogFightDataStream's static fields, while the type byte is
			// this class's Command value.
			arrStr.AddRange(DogFightDataStream.FragmentBegin);

			arrStr.Add((byte)DataFragmentType.Command);
			arrStr.AddRange(Conv.StringToByteArray(commandName));

			arrStr.AddRange(DogFightDataStream.FragmentSplit);

			arrStr.AddRange(Conv.StringToByteArray(commandArgs));

			arrStr.AddRange(DogFightDataStream.FragmentEnd);
			return arrStr.ToArray();
		}
	}
}
