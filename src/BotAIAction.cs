/// <summary>
/// UpdateAction ticks a countdown stored in _temp_count; neither method does anything else.
/// </summary>
public class BotAIAction
{
    private float _temp_count;

    public void UpdateAction()
    {
        if (MzU.ManualCountdown(ref _temp_count) == 1)
        {

        }
    }

    public void DoAction()
    {

    }
}
