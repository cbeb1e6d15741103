/*
 * Keeps the server's games and players in memory and saves or loads the games as an XML file.
 * WriteXml writes the text from GetDataXml, which wraps each game's XmlData.GetObjectXml output in
 * <data><games>. ReadXml reads the file back, and SetDataXml rebuilds Games from each child of
 * <games> with XmlData.ObjectFromXml. Players are never written or read.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Pixel.Server.Clients.DogFight.Data.Requests;
using Pixel.Server.Utils;


namespace Pixel.Server.Clients.DogFight.Data
{
	public class DogFightData
	{


		public List<Game> Games = new List<Game>();
		public List<Player> Players = new List<Player>();

		public DogFightData()
		{


		}

		public Game FindGameByID(int gameID)
		{
			int searchedIndex = FindIndexGameByID(gameID);
			if (searchedIndex == -1)
			{
				return null;
			}
			else
			{
				return Games[searchedIndex];
			}
		}

		public int FindIndexGameByID(int gameID)
		{
			for (int i = 0; i < Games.Count; i ++)
			{
				if (Games[i].ID == gameID)
				{
					return i;
				}
			}
			return -1;
		}


		/// <summary>
		/// Returns one more than the largest id in use, so gaps are not reused: ids 3 and 7 give 8,
		/// and an empty list gives 1, as do ids that are all below zero, because ind starts at 0.
		/// </summary>
		public int FindFreeGameID()
		{
			int ind = 0;
			foreach (Game gm in Games)
			{
				if (gm.ID >= ind)
				{
					ind = gm.ID;
				}
			}
			return ind + 1;
		}

		public int FindFreePlayerID()
		{
			int ind = 0;
			foreach (Player ply in Players)
			{
				if (ply.ID >= ind)
				{
					ind = ply.ID;
				}
			}
			return ind + 1;
		}

		public void SetDataXml(string xmlStr)
		{
			// Games is emptied before parsing, so XML that fails to load throws with Games left
			// empty rather than holding the old list.
			Games.Clear();

			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;

			doc.LoadXml(xmlStr);

			XmlNode xnGames = doc["data"]["games"];



			foreach (XmlNode xn in xnGames.ChildNodes)
			{
				Game gObj = (Game) XmlData.ObjectFromXml(xn.OuterXml, typeof(Game));
				Games.Add(gObj);
			}

			


		}

		public string GetDataXml()
		{
			string nl = XmlData.nlStr;

			string indStr = XmlData.inStr;
			
			string retStr = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>" + nl;
			retStr += "<data>" + nl;
			retStr += indStr + "<games>" + nl;

			foreach (Game gm in Games)
			{
				retStr += XmlData.GetObjectXml(gm, 2) + nl;
			}

			retStr += indStr + "</games>" + nl;
			retStr+= "</data>";

			return retStr;
		}

		public void WriteXml(string filePath)
		{
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}


			FileStream fileObj = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);

			BinaryWriter binWriter = new BinaryWriter(fileObj);
			// BinaryWriter.Write(char[]) writes the characters in the writer's encoding, UTF-8 by
			// default, with no length prefix, so the file is plain XML text.
			binWriter.Write(GetDataXml().ToCharArray());
			binWriter.Close();
			fileObj.Close();
			fileObj.Dispose();
		}

		public void ReadXml(string filePath)
		{
			if (File.Exists(filePath) == false)
			{
				// A missing file is not an error: Games is left as it was.
				return;
			}

			FileStream fileObj = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None);
			BinaryReader binReader = new BinaryReader(fileObj);

			string readXml = new string(binReader.ReadChars((int)fileObj.Length));

			fileObj.Close();
			fileObj.Dispose();

			SetDataXml(readXml);

		}

	}
}
