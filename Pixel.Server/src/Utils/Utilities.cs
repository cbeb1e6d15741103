/*
 * Converts between objects and XML, and between values and bytes. XmlData writes an object as an
 * element named after its type, with one child element per public field marked XmlDataSerialize.
 * It reads XML back by building the object through its public parameterless constructor and
 * setting any float, int or string field whose name matches a child element. Conv maps floats,
 * vectors and quaternions to raw bytes, floats to text, and text to bytes one char per byte.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

using System.Collections.Generic;
using Pixel.Server.Clients.DogFight.Data.Requests;


namespace Pixel.Server.Utils
{
	public sealed class XmlData
	{

		public static bool UseNewLine = true;
		public static bool UseIndent = true;

		internal static string nlStr = new string(new Char[] { '\r', '\n' });

		internal static string inStr = "   ";


		static List<FieldInfo> GetSerializeFields(Type t, object data)
		{
			// GetFields returns only public fields, so a private field is never written even when
			// it is marked.
			FieldInfo[] pTypeFields = t.GetFields();

			List<FieldInfo> retList = new List<FieldInfo>();

			foreach (FieldInfo fElm in pTypeFields)
			{
				object[] IfAttrib = fElm.GetCustomAttributes(typeof(XmlDataSerialize), true);

				if (IfAttrib.Length > 0)
				{
					retList.Add(fElm);
				}
			}

			return retList;
		}

		public static string GetMemberXml(Type t, object data, FieldInfo member, int indent)
		{
			string indStr = CreateInd(indent);

			string memberName = member.Name;

			object val = member.GetValue(data);
			string valStr;

			if (val == null)
			{
				// A null value writes an empty element, which reads back as an empty string for
				// string fields and fails to parse for number fields.
				valStr = "";
			}
			else
			{
				// A float written in a culture with ',' decimals, such as "1,5", still reads back
				// as 1.5, because ObjectUpdate parses it with Conv.StringToSingle.
				valStr = val.ToString();
			}

			// Values are XML-escaped, so '<' or '&' in a string reads back as it was. Floats use
			// ToString in the current culture.
			return indStr + "<" + memberName + ">" + System.Security.SecurityElement.Escape(valStr) + "</" + memberName + ">" + nlStr;
		}

		private static string CreateInd(int cnt)
		{
			var retStr = "";
			// Repeats inStr cnt times: a count of zero or less gives an empty string, and 2 gives
			// six spaces.
			for (int i = 0; i < cnt; i ++)
			{
				retStr += inStr;
			}
			return retStr;
		}

		public static string GetObjectXml(object data, int indent)
		{
			string indStr = CreateInd(indent);

			string retStr = indStr + "<";

			Type t = data.GetType();

			// Only the short type name is used, without its namespace. Members go one indent level
			// deeper, and the closing tag has no trailing newline, so callers add one.
			retStr = retStr + t.Name + ">" + nlStr;

			List<FieldInfo> ifs = GetSerializeFields(t, data);

			foreach (FieldInfo fElm in ifs)
			{
				retStr += GetMemberXml(t, data, fElm, indent + 1);
			}

			retStr = retStr + indStr + "</" + t.Name + ">";

			return retStr;
		}

		public static object ObjectFromXml(string dataStr, Type objType)
		{
			// Only a public parameterless constructor is found; without one, null is returned and
			// nothing is parsed.
			ConstructorInfo ci = objType.GetConstructor(new Type[] { });

			if (ci != null)
			{

				object retObj = ci.Invoke(new object[] { });
				ObjectUpdate(ref retObj, dataStr);

				return retObj;

			}
			else
			{
				return null;
			}
		}

		static void ObjectUpdate(ref object obj, string xml)
		{
			Type t = obj.GetType();

			XmlDocument xmldoc = new XmlDocument();
			xmldoc.XmlResolver = null;
			xmldoc.LoadXml(xml);




			// The first child node is taken as the object's element, so the XML must not begin
			// with a declaration or comment.
			XmlNode nd = xmldoc.ChildNodes[0];


			for (int i = 0; i < nd.ChildNodes.Count; i ++)
			{
				XmlNode cnd = nd.ChildNodes[i];
				// Fields are looked up by exact, case-sensitive element name. Elements with no
				// matching public field are skipped, and fields with no element keep their
				// constructor values.
				FieldInfo objField = t.GetField(cnd.Name);
				if (objField != null)
				{
					// The switch is on the field's type name, so only float, int and string fields
					// are set; fields of other types are left unchanged.
					switch (objField.FieldType.Name)
					{
						//basic type SINGLE
						case "Single":

							objField.SetValue(obj, Conv.StringToSingle(cnd.InnerText));
							break;
						//basic type INT
						case "Int32":
							objField.SetValue(obj, Convert.ToInt32(cnd.InnerText));
							break;

						//basic type STRING
						case "String":
							objField.SetValue(obj, cnd.InnerText);
							break;
						default:
							break;
					}
				}
			}

		}


		public static object[] ListFromXml(Type objType, string xml)
		{
			List<object> retList = new List<object>();
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.XmlResolver = null;

			xmldoc.LoadXml(xml);

			ConstructorInfo ci = objType.GetConstructor(new Type[] { });

			// Each child of the root element becomes one object of objType, which must have a
			// public parameterless constructor.
			for (int i = 0; i < xmldoc.FirstChild.ChildNodes.Count; i++)
			{
				XmlNode nd = xmldoc.FirstChild.ChildNodes[i];

				object cObj = ci.Invoke(new object[] { });

				ObjectUpdate(ref cObj, nd.OuterXml);
				retList.Add(cObj);
			}

			return retList.ToArray();
		}

		public static string GetListXml(object[] objs, int indent)
		{
			string curInd = CreateInd(indent);
			string retStr = "";
			foreach (object elm in objs)
			{
				retStr = retStr + curInd + GetObjectXml(elm, indent + 1) + nlStr;
			}
			return retStr;
		}


		public static Vector3 XmlNodeToVector3(XmlNode xn, char decs, char decr)
		{
			// Each attribute has decs replaced by decr before Convert.ToSingle parses it in the
			// current culture; with decs ',' and decr '.', "1,5" becomes "1.5".
			return new Vector3(Convert.ToSingle(xn.Attributes["x"].Value.Replace(decs, decr)), Convert.ToSingle(xn.Attributes["y"].Value.Replace(decs, decr)), Convert.ToSingle(xn.Attributes["z"].Value.Replace(decs, decr)));
		}


		public static Quaternion XmlNodeToQuaternion(XmlNode xn, char decs, char decr)
		{
			return new Quaternion(Convert.ToSingle(xn.Attributes["x"].Value.Replace(decs, decr)), Convert.ToSingle(xn.Attributes["y"].Value.Replace(decs, decr)), Convert.ToSingle(xn.Attributes["z"].Value.Replace(decs, decr)), Convert.ToSingle(xn.Attributes["w"].Value.Replace(decs, decr)));
		}

		public static Vector3 XmlNodeToVector3(XmlNode xn)
		{
			return new Vector3(Conv.StringToSingle(xn.Attributes["x"].Value), Conv.StringToSingle(xn.Attributes["y"].Value), Conv.StringToSingle(xn.Attributes["z"].Value));
		}

		public static Quaternion XmlNodeToQuaternion(XmlNode xn)
		{
			return new Quaternion(Conv.StringToSingle(xn.Attributes["x"].Value), Conv.StringToSingle(xn.Attributes["y"].Value), Conv.StringToSingle(xn.Attributes["z"].Value), Conv.StringToSingle(xn.Attributes["w"].Value));
		}


	}


	[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
	internal sealed class XmlDataSerialize : Attribute
	{
		public XmlDataSerialize()
		{
		}

	}


	public sealed class Conv
	{

		/// <summary>
		/// StringToSingle reads both ',' and '.' as the decimal separator, whatever the current
		/// culture; SingleToStr writes ','.
		/// </summary>
		public static char dec = ',';
		public static char deci = '.';


		public static Quaternion QuaternionFromByteArray(byte[] data, int startIndex)
		{
			// Reads four 4-byte floats at startIndex, +4, +8 and +12 as x, y, z and w, in the
			// machine's byte order; data needs 16 bytes from startIndex.
			return new Quaternion(BitConverter.ToSingle(data, startIndex), BitConverter.ToSingle(data, startIndex + 4), BitConverter.ToSingle(data, startIndex + 8), BitConverter.ToSingle(data, startIndex + 12));
		}

		public static Vector3 Vector3FromByteArray(byte[] data, int startIndex)
		{

			return new Vector3(BitConverter.ToSingle(data, startIndex), BitConverter.ToSingle(data, startIndex + 4), BitConverter.ToSingle(data, startIndex + 8));


		}

		public static byte[] QuaternionToByteArray(Quaternion vec)
		{
			List<byte> retList = new List<byte>();
			retList.AddRange(BitConverter.GetBytes(vec.x));
			retList.AddRange(BitConverter.GetBytes(vec.y));
			retList.AddRange(BitConverter.GetBytes(vec.z));
			retList.AddRange(BitConverter.GetBytes(vec.w));

			return retList.ToArray();
		}

		public static byte[] Vector3ToByteArray(Vector3 vec)
		{
			List<byte> retList = new List<byte>();
			retList.AddRange(BitConverter.GetBytes(vec.x));
			retList.AddRange(BitConverter.GetBytes(vec.y));
			retList.AddRange(BitConverter.GetBytes(vec.z));

			return retList.ToArray();
		}

		public static float StringToSingle(string valStr)
		{
			// Every ',' becomes '.' before an invariant parse, so "1,5" and "1.5" both give 1.5.
			return Convert.ToSingle(valStr.Replace(dec, deci), CultureInfo.InvariantCulture);
		}

		public static string SingleToStr(float val)
		{
			// "F4" has no group separators, so for example 1234.5 becomes "1234,5000", which
			// StringToSingle parses back.
			return val.ToString("F4", CultureInfo.InvariantCulture).Replace('.', ',');
		}

		public static byte[] CharArrayToByteArray(char[] data)
		{
			byte[] b = new byte[data.Length];
			for (int i = 0; i < data.Length; i ++)
			{
				// Keeps only the low 8 bits of each char: chars up to U+00FF round-trip through
				// ByteArrayToCharArray, while U+0100 becomes 0.
				b[i] = (byte) data[i];
			}
			return b;
		}

		public static byte[] StringToByteArray(string data)
		{
			return CharArrayToByteArray(data.ToCharArray());
		}

		public static char[] ByteArrayToCharArray(byte[] data)
		{
			char[] c = new char[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				c[i] = (char) data[i];
			}
			return c;
		}

		public static string ByteArrayToString(byte[] data)
		{
			return new string(ByteArrayToCharArray(data));
		}

		public static string ByteArrayDebug(byte[] data)
		{
			string retVal = "";
			for (int i = 0; i < data.Length; i++)
			{
				byte cb = data[i];
				// Bytes below 28 print as their number in brackets, and other bytes as the
				// character and its code: [27, 65] gives "[27] A(65) ".
				if (cb < 28)
				{
					retVal = retVal + "[" + cb.ToString("0") + "] ";
				}
				else
				{
					retVal = retVal + (char) cb + "(" + cb.ToString("0") + ") ";
				}
			}
			return retVal;
		}
			
	}


}
