/*
 * Represents one point of a curve: a value at a start time, plus an end time, end value, duration
 * and slope that the owning collection fills in from the next key. Setting Value or Time first
 * tells the parent collection, which re-sorts and recomputes every key, and then raises the
 * matching event. Evaluation goes to an interpolation object, linear unless it is replaced.
 */
using System;

namespace PxAnim
{
    public class ValueKey
    {
        /// <summary>
        /// Set by the collection when the key is inserted and cleared when it is removed; while
        /// null, changes reach no neighbours.
        /// </summary>
        internal ValueKeyCollection pParentColl = null;
        internal float pValue = 0;
        internal float pValueEnd = 0;
        /// <summary>
        /// Slope per time unit, e.g. value 2 at time 1 followed by value 6 at time 3 gives (6 - 2)
        /// / 2 = 2.
        /// </summary>
        internal float pValueFactor = 0;
        internal float pTime = 0;
        internal float pDuration = 0;
        internal float pTimeEnd = 0;
        internal IInterpolateValue valInterp = new ValueLinearInterpolation();

        public ValueKey()
        { }
        public ValueKey(float value, float time)
        {
            pValue = value;
            pTime = time;
        }

        public IInterpolateValue ValueInterpolation
        {
            get { return valInterp; }
            set { valInterp = value; }
        }

        public float Value
        {
            get { return pValue; }
            set
            {
                // Assigning the current value triggers neither a recompute nor an event.
                if (pValue != value)
                {
                    pValue = value;
                    if (pParentColl != null)
                        pParentColl.KeyValueChanged(this);
                    RaiseValueChanged();
                }
            }
        }
        public float ValueEnd
        {
            get { return pValueEnd; }
        }
        public float ValueFactor
        {
            get { return pValueFactor; }
        }
        public float Time
        {
            get { return pTime; }
            set
            {
                if (pTime != value)
                {
                    pTime = value;
                    // The collection moves the key to its sorted place before TimeChanged fires,
                    // so handlers see the new order.
                    if (pParentColl != null)
                        pParentColl.KeyTimeChanged(this);
                    RaiseTimeChanged();
                }
            }
        }
        public float TimeEnd
        {
            get { return pTimeEnd; }
        }
        public float Duration
        {
            get { return pDuration; }
        }

        public event EventHandler ValueChanged;
        public event EventHandler TimeChanged;

        private void RaiseValueChanged()
        {
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        private void RaiseTimeChanged()
        {
            if (TimeChanged != null)
                TimeChanged(this, EventArgs.Empty);
        }

        public float GetValueAtTime(float time)
        {
            return valInterp.GetValue(this, time);
        }
    }
}
