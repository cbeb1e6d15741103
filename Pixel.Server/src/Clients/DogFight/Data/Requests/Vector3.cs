/*
 * A three-float vector with the same three forms as Quaternion: invariant three-decimal XML
 * attribute text, bracketed text in a caller-chosen format, and a 12-byte block of x, y, z.
 */
using System;
using System.Globalization;

namespace Pixel.Server.Clients.DogFight.Data.Requests
{

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float xv, float yv, float zv)
        {
            x = xv;
            y = yv;
            z = zv;
        }

        /// <summary>
        /// Not an override, so it is used only through a Vector3-typed value. (1,2,3) gives
        /// x="1.000" y="2.000" z="3.000" /&gt;.
        /// </summary>
        public string ToString()
        {
            return " x=\"" + x.ToString("F3", CultureInfo.InvariantCulture) + "\" y=\"" + y.ToString("F3", CultureInfo.InvariantCulture) + "\" z=\"" + z.ToString("F3", CultureInfo.InvariantCulture) + "\" />";
        }

        public string ToString(string format)
        {
            return "[" + x.ToString(format) + ", " + y.ToString(format) + ", " + z.ToString(format) + "]";
        }

        public byte[] GetData()
        {
            byte[] c = new byte[12];
            Array.Copy(BitConverter.GetBytes(x), 0, c, 0, 4);
            Array.Copy(BitConverter.GetBytes(y), 0, c, 4, 4);
            Array.Copy(BitConverter.GetBytes(z), 0, c, 8, 4);
            return c;
        }

        public void SetData(byte[] data)
        {
            // An array that isn't exactly 12 bytes leaves the vector unchanged without an error.
            if (data.Length == 12)
            {
                x = BitConverter.ToSingle(data, 0);
                y = BitConverter.ToSingle(data, 4);
                z = BitConverter.ToSingle(data, 8);
            }
        }
    }
}
