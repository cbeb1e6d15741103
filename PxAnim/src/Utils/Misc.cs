using System;
using System.Windows.Forms;


namespace PxAnim.Utils
{
    public sealed class Misc
    {
        /// <summary>
        /// When there is no dot, the whole path is returned. For example, "a\b.txt" gives "txt".
        /// </summary>
        public static string PathGetExtension(string path)
        {
            string ret = path;
            int dot = ret.LastIndexOf('.');
            if (dot >= 0)
            {
                ret = ret.Substring(dot + 1);
            }
            return ret;
        }

        public static string PathGetFileName(string path)
        {
            string ret = path;
            int bs = ret.LastIndexOfAny(new char[] { '\\', '/' });
            // The test bs > 0 means a separator at index 0 is not treated as one. The dot
            // is searched only after the directory is removed, so "C:\x\f.tar.gz" gives "f.tar".
            if (bs > 0) ret = ret.Substring(bs + 1);

            int dot = ret.LastIndexOf('.');
            if (dot >= 0)
            {
                ret = ret.Substring(0, dot);
            }
            return ret;
        }

        public static string PathRemoveFileName(string path)
        {
            string ret = path;
            int bs = ret.LastIndexOfAny(new char[] { '\\', '/' });
            // Without a separator ('\' or '/') past index 0, the path is returned unchanged.
            if (bs > 0) ret = ret.Substring(0, bs);
            return ret;
        }

        public static string SecondsToString(float seconds)
        {
            float sec = seconds;
            // The result has hours, minutes and seconds to two decimals. For example, 3725.5 gives
            // "01:02:05.50". The "n2" format follows the current culture.
            int hour = (int)Math.Floor(sec / 3600);
            sec -= (hour * 3600);
            int min = (int)Math.Floor(sec / 60);
            sec -= (min * 60);
            return hour.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("n2");
        }

        public static void DisposeObject(object obj)
        {
            if (obj != null)
            {
                if (obj is IDisposable)
                {
                    ((IDisposable)obj).Dispose();
                    obj = null;
                }
            }
        }

    } // Class misc
} // Namespace
