/*
 * Carries only a static remove_ads flag, shared by every instance.
 */
using UnityEngine;

public class LevelCompleteUI : MonoBehaviour {
    public static bool remove_ads;
}
