/*
 * Carries one decoded message as three strings, a kind, a name and a payload, readable through
 * properties and, inside the assembly, through the internal fields.
 */
using System;

namespace Pixel.Server.Clients
{
	public class NORTALIADataEventArgs
	{

		internal string pType;

		internal string pName;

		internal string pData;

		public NORTALIADataEventArgs(string type, string name, string data)
		{
			pType = type;
			pName = name;
			pData = data;
		}


		public string Type
		{
			get
			{
				return pType;
			}
		}

		public string Name
		{
			get
			{
				return pName;
			}
		}

		public string Data
		{
			get
			{
				return pData;
			}
		}

	}
}
