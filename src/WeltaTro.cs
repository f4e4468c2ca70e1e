/// <summary>
/// Holds ValueObject where its users name it; the helpers themselves live in MzU.
/// </summary>
public static class WeltaTro
{
    /// <summary>
    /// A min/max pair; GetValue gives a random value between them.
    /// </summary>
    [System.Serializable]
    public class ValueObject
    {
        public float min;
        public float max;

        public ValueObject(float min, float max)
        {
            this.min = min;
            this.max = max;
        }

        public float GetValue()
        {
            return UnityEngine.Random.Range(min, max);
        }
    }
}
