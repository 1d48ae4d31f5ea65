/*
 * Plain data for one achievement: its unlock threshold, its state, its display text and its
 * reward.
 */
using UnityEngine;


public class Achievement  {
    public int countToUnlock { get; set; }
    public bool isUnlocked { get; set; }
    public string Message { get; set; }
    public int reward { get; set; }
}
