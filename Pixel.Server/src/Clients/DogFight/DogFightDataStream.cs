/*
 * Frames and unframes messages on a byte stream. GetCommand and GetXmlList build a frame from the
 * begin marker, one type byte, the name bytes, the split marker, the payload bytes and the end
 * marker. Append adds incoming bytes to a buffer that persists between calls, so a frame split
 * across reads is finished later. ProcessIncData then cuts out each frame up to an end marker and
 * passes it to ProcessFragment. ProcessFragment splits commands and recognised XML lists into
 * their parts and calls the handler synchronously, before Append returns. Names and payloads must
 * not contain the marker byte pairs, because the first 27,4 ends the frame and each 27,3 splits
 * it.
 */
using System;
using System.Collections.Generic;

using Pixel.Server.Utils;

namespace Pixel.Server.Clients.DogFight
{
    public class DogFightDataStream
    {
        public static byte[] FragmentBegin = new byte[] { 27, 6 };
        public static byte[] FragmentEnd = new byte[] { 27, 4 };
        public static byte[] FragmentSplit = new byte[] { 27, 3 };

        public enum DataFragmentType : byte
        {
            Data = 0,
            Command = 1,
            XmlList = 2
        }

        public struct Data_Command
        {
            public string Name;
            public string Args;
        }

        private List<byte> data = new List<byte>();

        /// <summary>
        /// Whatever the constructor receives is stored; if it is null, the first dispatched
        /// fragment throws a NullReferenceException.
        /// </summary>
        private DogFightDataEventHandler dataHandler;

        public DogFightDataStream(DogFightDataEventHandler dataEventHandler)
        {
            dataHandler = dataEventHandler;
        }

        #region Procs
        private string[] FragmentStringSplit(byte[] fragData)
        {
            // The search starts at 1 to skip the type byte. For fragData [1,65,27,3,66] the loop
            // adds [65] as the name and the tail adds [66].
            int p = 1;
            List<string> r = new List<string>();
            int si = FindFragmentIndex(fragData, FragmentSplit, p);
            int last = 0;
            while (si >= 0)
            {
                last = si;
                byte[] d = new byte[si - p];
                Array.Copy(fragData, p, d, 0, d.Length);
                r.Add(Conv.ByteArrayToString(d));
                p = si + FragmentSplit.Length;
                si = FindFragmentIndex(fragData, FragmentSplit, p);
            }
            // last stays 0 only when no split marker was found, so a fragment without one returns
            // an empty array. With several markers, the loop adds the middle pieces and this adds
            // the text after the last one.
            if (last > 0)
            {
                // This uses FragmentEnd.Length as the split marker's length; both are 2 bytes. An
                // empty tail adds nothing, so a command with empty args yields only the name.
                int l2 = fragData.Length - (last + FragmentEnd.Length);
                if (l2 > 0)
                {
                    int nst = last + FragmentEnd.Length;
                    byte[] d = new byte[l2];
                    Array.Copy(fragData, nst, d, 0, l2);
                    r.Add(Conv.ByteArrayToString(d));
                }
            }

            return r.ToArray();
        }

        private void ProcessFragment(byte[] fragData)
        {
            if (fragData.Length == 0) return;

            // Process command data

            DataFragmentType fragType = (DataFragmentType)fragData[0];

            switch (fragType)
            {
                case DataFragmentType.Command:
                {
                    // Parse command string and args
                    string[] args = FragmentStringSplit(fragData);
                    // An empty result means there was no split marker. GetCommand always writes
                    // one, even when args are empty.
                    if (args.Length == 0) return;

                    string cmdName = args[0];
                    string cmdArgs = "";

                    if (args.Length > 1)
                        cmdArgs = args[1];

                    // Convert command string to Data_Command structure
                    Data_Command dataStc = new Data_Command() { Name = cmdName, Args = cmdArgs };

                    // Raise Invoke Data Received Event
                    dataHandler(new DogFightDataEventArgs(fragType, null, dataStc));
                }
                break;
                // This needs a name and a body. Only "games" and "GamePlayers" are decoded, into
                // Game and Player objects; other names are dropped.
                case DataFragmentType.XmlList:
                {
                    string[] xmlParams = FragmentStringSplit(fragData);
                    if (xmlParams.Length < 2) return;
                    string dataName = xmlParams[0];

                    if (dataName == "games")
                    {
                        object[] objs = Utils.XmlData.ListFromXml(typeof(Clients.DogFight.Data.Game), xmlParams[1]);
                        dataHandler.Invoke(new DogFightDataEventArgs(fragType, null, objs, typeof(Clients.DogFight.Data.Game)));
                    }
                    else if (dataName == "GamePlayers")
                    {
                        object[] objs = Utils.XmlData.ListFromXml(typeof(Clients.DogFight.Data.Player), xmlParams[1]);
                        dataHandler.Invoke(new DogFightDataEventArgs(fragType, null, objs, typeof(Clients.DogFight.Data.Player)));
                    }
                }
                break;
                // Data fragments (type 0) and unknown type bytes are dropped.
                default:
                    break;
            }
        }

        #endregion

        #region Fragment search

        private bool CompFragAtIndex(byte[] src, byte[] frag, int index)
        {
            // This only ensures two bytes exist from index, which is enough for the two-byte
            // markers used here.
            if (src.Length <= index + 1) return false;
            int j = 0;
            for (int i = index; i < index + frag.Length; i++)
            {
                if (frag[j] != src[i]) return false;
                j++;
            }
            return true;
        }

        private bool CompFragAtIndex(List<byte> src, byte[] frag, int index)
        {
            if (src.Count <= index + 1) return false;
            int j = 0;
            for (int i = index; i < index + frag.Length; i++)
            {
                if (frag[j] != src[i]) return false;
                j++;
            }

            return true;
        }

        private int FindFragmentIndex(byte[] src, byte[] frag, int startIndex)
        {
            for (int i = startIndex; i < src.Length; i++)
            {
                if (CompFragAtIndex(src, frag, i))
                    return i;
            }
            return -1;
        }

        private int FindFragmentIndex(List<byte> src, byte[] frag) { return FindFragmentIndex(src, frag, 0); }

        private int FindFragmentIndex(List<byte> src, byte[] frag, int startIndex)
        {
            for (int i = startIndex; i < src.Count; i++)
            {
                if (CompFragAtIndex(src, frag, i))
                    return i;
            }
            return -1;
        }

        #endregion

        private void ProcessIncData()
        {
            // The buffer is trimmed after each frame, so the search always starts at 0.
            int fragEnd = FindFragmentIndex(data, DogFightDataStream.FragmentEnd);

            while (fragEnd >= 0)
            {

                // An end marker at index 0 or 1 leaves no room for a begin marker. The bytes
                // through it are discarded and the loop searches again.
                if (fragEnd < FragmentBegin.Length)
                {
                    data.RemoveRange(0, Math.Min(data.Count, fragEnd + FragmentEnd.Length));
                    fragEnd = FindFragmentIndex(data, DogFightDataStream.FragmentEnd);
                    continue;
                }

                // The first two buffer bytes are skipped as the begin marker without being
                // compared. For 27,6,1,65,27,3,66,27,4, fragEnd is 7 and fragData is
                // [1,65,27,3,66].
                byte[] fragData = data.GetRange(FragmentBegin.Length, fragEnd - FragmentBegin.Length).ToArray();
                // Everything through the end marker is removed before dispatch, so a handler that
                // calls Append again sees only the later bytes.
                data.RemoveRange(0, Math.Min(data.Count, fragEnd + FragmentEnd.Length));

                ProcessFragment(fragData);

                fragEnd = FindFragmentIndex(data, DogFightDataStream.FragmentEnd);

            }

        }

        public void Append(byte[] data)
        {
            this.data.AddRange(data);
            ProcessIncData();
        }

        public byte[] GetXmlList(string xmlStr, string dataName)
        {

            List<byte> l = new List<byte>();

            l.AddRange(FragmentBegin);
            l.Add((byte)DataFragmentType.XmlList);
            l.AddRange(Conv.StringToByteArray(dataName));
            l.AddRange(FragmentSplit);
            l.AddRange(Conv.StringToByteArray(xmlStr));
            l.AddRange(FragmentEnd);

            return l.ToArray();
        }

        public byte[] GetCommand(string commandName, string commandArgs)
        {
            // The capacity only sets a starting size; it counts characters, not encoded bytes.
            List<byte> l = new List<byte>(commandName.Length + commandArgs.Length + 6);

            l.AddRange(FragmentBegin);
            l.Add((byte)DataFragmentType.Command);
            l.AddRange(Conv.StringToByteArray(commandName));
            l.AddRange(FragmentSplit);
            l.AddRange(Conv.StringToByteArray(commandArgs));
            l.AddRange(FragmentEnd);

            return l.ToArray();
        }

    }
}
