using UnityEngine;

public class Mission
{
    /// <summary>
    /// Adds to the task's saved progress, kept as "mission_" and the task's name.
    /// </summary>
    public static void Progress(TaskType type, int count = 1)
    {
        PlayerPrefs.SetInt("mission_" + type, PlayerPrefs.GetInt("mission_" + type) + count);
    }
}
