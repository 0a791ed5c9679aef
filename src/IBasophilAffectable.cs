/// <summary>
/// A unit that a nearby basophil boosts.
/// </summary>
public interface IBasophilAffectable
{
    void BeBasophilBoosted(BasophilLogic sender);

    void StopBeingBasophilBoosted(BasophilLogic sender);
}
