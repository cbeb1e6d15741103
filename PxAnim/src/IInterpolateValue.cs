namespace PxAnim
{
    /// <summary>
    /// Computes a key's value at a time within the key's segment.
    /// </summary>
    public interface IInterpolateValue
    {
        float GetValue(ValueKey key, float time);
    }
}
