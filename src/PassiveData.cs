/// <summary>
/// Per-level numbers for a passive: a percent, a raw value and a threshold, all set by the
/// constructor.
/// </summary>
public class PassiveData
{
    public float percent;
    public float value;
    public float threshold;

    public PassiveData(float percent, float value, float threshold)
    {
        this.percent = percent;
        this.value = value;
        this.threshold = threshold;
    }
}
