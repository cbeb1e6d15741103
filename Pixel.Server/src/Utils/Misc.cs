/*
 * Static helpers: fixed-width string padding, converting DataSets to and from schema-less XML
 * strings, and byte-by-byte array comparison.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;

namespace Pixel.Server.Utils
{
    public sealed class Misc
    {

        /// <summary>
        /// Returns exactly len characters, padding with spaces or truncating; for example, "abc"
        /// with len 5 gives "abc  ".
        /// </summary>
        public static string FitString(string val, int len)
        {
            string x = val;
            if (x.Length < len)
            {
                x += new string(' ', len - x.Length);
            }
            else if (x.Length > len)
            {
                x = x.Substring(0, len);
            }
            return x;
        }

        public static DataSet DataSetFromXmlString(Type dataSetType, string data)
        {
            DataSet ds;
            // Create instance of given Type

            ConstructorInfo ci = dataSetType.GetConstructor(new Type[] { });
            // dataSetType must derive from DataSet and have a public parameterless constructor.
            ds = (DataSet)ci.Invoke(new object[] { });

            // Read data
            StringReader reader = new StringReader(data);
            // IgnoreSchema loads only data that fits the tables already defined by the instance's
            // type.
            ds.ReadXml(reader, XmlReadMode.IgnoreSchema);
            reader.Dispose();

            return ds;
        }

        public static string DataSetToXmlString(DataSet dataSet)
        {
            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            dataSet.WriteXml(sw, XmlWriteMode.IgnoreSchema);
            sw.Dispose();

            return sb.ToString();
        }

        public static bool CompareByteArrays(byte[] d1, byte[] d2)
        {
            // Arrays are equal only with the same length and every byte matching, so two empty
            // arrays are equal.
            if (d1.Length != d2.Length) return false;
            for (int i = 0; i < d1.Length; i++)
                if (d1[i] != d2[i]) return false;

            return true;
        }

    }
}
