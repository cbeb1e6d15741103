/*
 * Keeps keys sorted by time and derives each key's segment from the key after it. Every insert and
 * remove goes through OnInsertComplete or OnRemoveComplete, which link or unlink the key and then
 * run UpdateKeys. UpdateKeys recomputes all keys and writes the last key's time into the parent
 * animation's duration. Keys report their own edits back through KeyValueChanged and
 * KeyTimeChanged.
 */
using System;
using System.Collections.Generic;

namespace PxAnim
{
    public class ValueKeyCollection : System.Collections.CollectionBase
    {
        internal ValueAnimation pParentAnimation;
        public ValueKeyCollection(ValueAnimation valueAnimation)
        {
            pParentAnimation = valueAnimation;
        }

        public ValueKey this[int index]
        {
            // An index past the end gives null rather than an exception.
            get { return (index < List.Count ? (ValueKey)List[index] : null); }
            set { List[index] = value; }
        }

        /// <summary>
        /// The key goes after every key with a smaller time, so among equal times it comes first;
        /// with keys at 0, 2 and 5, a new key at 2 lands at index 1.
        /// </summary>
        public int Add(ValueKey value)
        {
            int i = FindNextIndexByTime(value.pTime);
            List.Insert(i, value);
            return i;
        }

        public int IndexOf(ValueKey value)
        {
            return List.IndexOf(value);
        }

        private void Insert(int index, ValueKey value)
        {
            List.Insert(index, value);
        }

        public void Remove(ValueKey value)
        {
            List.Remove(value);
        }

        public bool Contains(ValueKey value)
        {
            return List.Contains(value);
        }

        internal void KeyValueChanged(ValueKey vKey)
        {
            int index = IndexOf(vKey);
            // A previous key ends at this key's value; UpdateKeys below recomputes this anyway.
            if (index > 0)
                this[index - 1].pValueEnd = vKey.pValue;
            if (index == Count - 1)
            {
                vKey.pValueEnd = vKey.pValue;
            }
            UpdateKeys();
        }

        internal void KeyTimeChanged(ValueKey vKey)
        {
            // The key is briefly detached here; Remove and Insert each trigger UpdateKeys, and a
            // final UpdateKeys runs after it is back in place.
            Remove(vKey);
            int i = FindNextIndexByTime(vKey.pTime);
            Insert(i, vKey);
            UpdateKeys();
        }

        public int GetIndexByTime(float time)
        {
            // With no keys there is no key to find.
            if (Count == 0)
                return -1;

            // Times before 0 clamp to the first key and times past the duration to the last.
            if (time < 0.0f)
                return 0;

            if (time > pParentAnimation.pDuration)
                return Count - 1;

            for (int i = 0; i < Count; i++)
            {
                ValueKey key = this[i];
                // The first key whose segment holds the time wins, so at a shared boundary the
                // earlier key is chosen; with keys at 0 and 2, time 2 gives index 0.
                if (key.pTime <= time)
                {
                    if (key.pTimeEnd >= time)
                        return i;
                }
            }
            return -1;
        }

        private int FindNextIndexByTime(float time)
        {
            if (Count == 0)
                return 0;

            int ii = -1;
            // Scans every key, tracking the last one whose time is strictly smaller.
            for (int j = 0; j < Count; j++)
            {
                ValueKey key = this[j];
                if (key.pTime < time)
                    ii = j;
            }
            return ii + 1;
        }


        private void UpdateKeys()
        {
            // A lone key is the last key too: the loop below gives it no segment.
            if (Count == 0)
                return;
            float firstKeyTime = this[0].pTime;
            float lastKeyTime = firstKeyTime;

            for (int i = 0; i < Count; i++)
            {
                ValueKey key = this[i];
                ValueKey nextKey = null;
                // The value is reset so a key that is no longer followed by another does not keep
                // its old end value.
                key.pValueEnd = key.pValue;
                if (i < Count - 1)
                {
                    nextKey = this[i + 1];
                    // Two keys at the same time give a zero duration; such a key gets a slope of 0
                    // below, so it holds its own value.
                    key.pDuration = nextKey.pTime - key.pTime;
                    key.pTimeEnd = nextKey.pTime;
                    key.pValueEnd = nextKey.pValue;
                }
                if (i == Count - 1)
                {
                    // The last key collapses to a point: no span, no slope change, and its own
                    // value as its end value.
                    key.pTimeEnd = key.pTime;
                    key.pDuration = 0;
                    key.pValueEnd = key.pValue;
                }
                else
                {
                    key.pValueFactor = key.pDuration > 0 ? (key.pValueEnd - key.pValue) / key.pDuration : 0;
                    if (nextKey != null)
                        lastKeyTime = nextKey.pTime;
                }
            }

            // With keys at 0, 2 and 5 the animation's duration becomes 5.
            pParentAnimation.pDuration = lastKeyTime;
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((ValueKey)value).pParentColl = this;
            base.OnInsertComplete(index, value);
            // Runs for Add and for the re-insert in KeyTimeChanged, so derived fields are current
            // after either.
            UpdateKeys();
        }

        protected override void OnClear()
        {
            // Cleared keys leave the collection as removed ones do.
            foreach (ValueKey key in List)
                key.pParentColl = null;
            base.OnClear();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            ((ValueKey)value).pParentColl = null;
            base.OnRemoveComplete(index, value);
            // Recomputing here re-links the neighbours across the gap left by the removed key.
            UpdateKeys();
        }


    }
}
