/*
 * Keeps cash and score in PlayerPrefs, 0 when unset; SetTotalCash adds val rather than replacing.
 */
using UnityEngine;

public static class Constants {
    public static int GetTotalCash() {
        return PlayerPrefs.GetInt("TotalCash", 0);
    }

    public static void SetTotalCash(int val) {
        PlayerPrefs.SetInt("TotalCash", GetTotalCash() + val);
    }

    public static int GetTotalScore() {
        return PlayerPrefs.GetInt("TotalScore", 0);
    }
}
