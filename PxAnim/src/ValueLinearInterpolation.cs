/*
 * Interpolates linearly within one key's segment, holding its start value before it and its end
 * value after it.
 */
namespace PxAnim
{
    public class ValueLinearInterpolation : IInterpolateValue
    {

        #region IInterpolateValue Members

        public float GetValue(ValueKey key, float time)
        {
            if (time < key.pTime)
                return key.pValue;
            if (time > key.pTimeEnd)
                return key.pValueEnd;
            return (time - key.pTime) * key.pValueFactor + key.pValue;
        }

        #endregion
    }
}
