/// <summary>
/// The kinds of ad priority configuration: interstitials, banners and rewards.
/// </summary>
public enum PriorityConfigType
{
    Interstitials,
    Banners,
    Rewards,
}
