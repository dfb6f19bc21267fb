using UnityEngine;

// A DefaultPlayer that flaps straight up (its prefab has no sideways push); inside the circle zone it can't flap.
public class FlappyPlayer : DefaultPlayer
{
    [HideInInspector]
    public bool isInsideCircle;

    public override void OnTap()
    {
        if (!isInsideCircle)
        {
            base.OnTap();
        }
    }
}
