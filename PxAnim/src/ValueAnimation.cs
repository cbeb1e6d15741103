/*
 * Holds one named, coloured value curve as a time-sorted collection of keys and gives the curve's
 * value at any time. Both constructors seed a key with value 0 at time 0. The key collection keeps
 * each key's end time, end value and slope current, and it writes the last key's time into
 * pDuration. GetValueAtTime can wrap the time by that duration when looping, then finds the key
 * whose segment holds it and lets that key interpolate. The keys can be loaded from or saved to
 * XML through a typed DataSet.
 */
using System.Drawing.Design;
using System.Drawing;
using System.IO;

namespace PxAnim
{
    public class ValueAnimation
    {
        ValueKeyCollection keys;
        private string pName = "";
        internal float pDuration;
        internal bool pLoop = false;
        internal Color pColor = Color.DodgerBlue;

        internal object pTag;


        public ValueAnimation()
        {
            keys = new ValueKeyCollection(this);
            keys.Add( new ValueKey(0, 0));
        }
        public ValueAnimation(string name, Color col)
        {
            keys = new ValueKeyCollection(this);
            keys.Add(new ValueKey(0, 0));
            pName = name;
            pColor = col;
        }

        
        public void ReadFromXml(string fileName)
        {
            if (!File.Exists(fileName)) return;
            // Clearing leaves no keys; if the file has no rows, the animation stays empty and
            // GetValueAtTime gives 0.
            keys.Clear();

            // Each row goes through keys.Add, which places it by time, so the keys end up sorted
            // whatever order the rows have in the file.
            using (Data.ValueAnimationDataSet ds = new PxAnim.Data.ValueAnimationDataSet())
            {
                ds.ReadXml(fileName, System.Data.XmlReadMode.IgnoreSchema);

                foreach (PxAnim.Data.ValueAnimationDataSet.KeysRow row in ds.Keys)
                {
                    keys.Add(new ValueKey(row.Value, row.Time));
                }
            }

        }

        public void SaveToXml(string fileName)
        {
            if (File.Exists(fileName))
                File.Delete(fileName);

            // Rows are written in collection order, which is ascending time.
            using (Data.ValueAnimationDataSet ds = new PxAnim.Data.ValueAnimationDataSet())
            {
                foreach (ValueKey k in keys)
                    ds.Keys.AddKeysRow(k.Time, k.Value);

                ds.WriteXml(fileName, System.Data.XmlWriteMode.IgnoreSchema);
            }
        }

        public float GetValueAtTime(float time)
        {
            float t = time;
            if (pLoop)
            {
                // Looping wraps the time into the curve's length, e.g. duration 4 and time 9 give
                // t = 1.
                t %= pDuration;
            }
            int i = keys.GetIndexByTime(t);
            // -1 means no key's segment holds t.
            if (i == -1)
                return 0;
            ValueKey key = keys[i];

            // The key's own interpolation gives the result, linear by default.
            return key.GetValueAtTime(t);
        }

        public object Tag
        {
            get { return pTag; }
            set { pTag = value; }
        }

        public string Name
        {
            get { return pName; }
            set { pName = value; }
        }
        public Color Color
        {
            get { return pColor; }
            set { pColor = value; }
        }

        public ValueKeyCollection Keys
        {
            get { return keys; }
        }
        public float Duration
        {
            // Read-only here because the key collection sets it to the last key's time after every
            // change.
            get { return pDuration; }
        }
        public bool Loop
        {
            get { return pLoop; }
            set { pLoop = value; }
        }
    }
}
