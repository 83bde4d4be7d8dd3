/*
 * Clears every task's saved progress and carries a mission-mode flag. Instance finds it on first
 * use and caches it.
 */
using System;
using UnityEngine;

public class MissionManager : MonoBehaviour
{
    private static MissionManager instance;

    public static MissionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MissionManager>();
            }
            return instance;
        }
    }

    public bool missionMode;

    /// <summary>
    /// Every task's progress back to 0.
    /// </summary>
    public void Reset()
    {
        // Uses the same "mission_" keys that Mission.Progress adds to.
        foreach (TaskType type in Enum.GetValues(typeof(TaskType)))
            PlayerPrefs.SetInt("mission_" + type, 0);
    }
}
