// Stand-ins for small plug-ins the scripts name: NativeShare (a field type only), iOSHapticFeedback
// (prints the haptic it would play), UnbiasedTime (the current time: the clock at start plus the game
// time since, so that the host's waits move it) and DeadMosquito.AndroidGoodies (its namespace only).
using System;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
}

public class iOSHapticFeedback
{
    public enum iOSFeedbackType { SelectionChange, ImpactLight, ImpactMedium, ImpactHeavy, Success, Warning, Failure, None }

    public static iOSHapticFeedback Instance { get; } = new iOSHapticFeedback();

    public void Trigger(iOSFeedbackType feedbackType)
    {
        Runtime.Print("haptic", feedbackType.ToString());
    }
}

public class UnbiasedTime
{
    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    public DateTime Now()
    {
        return Runtime.StartedAt.AddSeconds(Time.realtimeSinceStartup);
    }
}

namespace DeadMosquito.AndroidGoodies
{
    internal static class AndroidGoodies
    {
    }
}
