/*
 * A four-float rotation value with three text and byte forms. One is XML attribute text with three
 * decimals in the invariant culture. Another is bracketed text in a caller-chosen format. The last
 * is a 16-byte block of x, y, z, w, each 4 bytes in BitConverter order.
 */
using System;
using System.Globalization;

namespace Pixel.Server.Clients.DogFight.Data.Requests
{
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float xv, float yv, float zv, float wv)
        {
            x = xv;
            y = yv;
            z = zv;
            w = wv;
        }

        /// <summary>
        /// This is declared without override, so it runs only on a Quaternion-typed value; through
        /// object, the default ToString is used. For example, (0,0,0,1) gives x="0.000" y="0.000"
        /// z="0.000" w="1.000" /&gt;, meant to follow an element name such as "&lt;r".
        /// </summary>
        public string ToString()
        {
            return " x=\"" + x.ToString("F3", CultureInfo.InvariantCulture) + "\" y=\"" + y.ToString("F3", CultureInfo.InvariantCulture) +
                      "\" z=\"" + z.ToString("F3", CultureInfo.InvariantCulture) + "\" w=\"" + w.ToString("F3", CultureInfo.InvariantCulture) + "\" />";
        }

        /// <summary>
        /// It formats with the current culture, so the decimal separator can differ from the XML
        /// form.
        /// </summary>
        public string ToString(string format)
        {
            return "[" + x.ToString(format) + ", " + y.ToString(format) + ", " +
                z.ToString(format) + ", w: " + w.ToString(format) + "]";
        }

        public byte[] GetData()
        {
            byte[] res = new byte[16];
            // This overload copies the first 4 bytes into offset 0.
            Array.Copy(BitConverter.GetBytes(x), res, 4);
            Array.Copy(BitConverter.GetBytes(y), 0, res, 4, 4);
            Array.Copy(BitConverter.GetBytes(z), 0, res, 8, 4);
            Array.Copy(BitConverter.GetBytes(w), 0, res, 12, 4);
            return res;
        }

        public void SetData(byte[] data)
        {
            // An array that isn't exactly 16 bytes is ignored and the value is kept.
            if (data.Length == 16)
            {
                x = BitConverter.ToSingle(data, 0);
                y = BitConverter.ToSingle(data, 4);
                z = BitConverter.ToSingle(data, 8);
                w = BitConverter.ToSingle(data, 12);
            }
        }
    }
}
