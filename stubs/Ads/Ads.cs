// Stand-in for the ad services MIBEVO_Show and GMHZ_Show: an interstitial prints that it was
// shown; a rewarded ad is always available and counts as watched at once.
using System;

public abstract class AdService<T> where T : AdService<T>, new()
{
    static T instance;

    public static T Instance => instance ?? (instance = new T());

    /// <summary>Raised once each time a rewarded ad has been watched.</summary>
    public static event Action IncentivizedComplited;

    /// <summary>Whether a rewarded ad can be shown (a test may set it false).</summary>
    public static bool IncentivizedAvailable = true;

    public void ShowNow() => Console.WriteLine(typeof(T).Name + ": interstitial shown");

    public void ShowIncentivized()
    {
        Console.WriteLine(typeof(T).Name + ": rewarded ad shown");
        IncentivizedComplited?.Invoke();
    }
}

public class MIBEVO_Show : AdService<MIBEVO_Show> { }

public class GMHZ_Show : AdService<GMHZ_Show> { }
