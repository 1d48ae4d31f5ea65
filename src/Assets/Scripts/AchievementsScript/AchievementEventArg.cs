/*
 * Event arguments that carry the unlocked Achievement to subscribers.
 */
using UnityEngine;

public class AchievementEventArg : System.EventArgs {
    public Achievement Data;
    public AchievementEventArg (Achievement e)
    {
        Data = e;
    }
}
