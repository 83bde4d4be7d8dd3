/*
 * Drives the scene that Scene.Build makes from standard input. Do parses each line into one of
 * several commands: wait frames through Host, steer the player's FlyAbility, send a message to a
 * named object, fake a trigger event, move an object, or print a member through Show. A line that
 * throws prints its message, and the loop goes on with the next line, so one bad line never ends
 * the run.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host's part: builds the scene and plays it from typed lines until the input ends.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        // The first frame starts the scene's objects before anything is typed.
        Host.Run(0.02f);
        string line;
        // ReadLine returns null only at the end of input, and that ends the loop.
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                string output = Do(line);
                if (output != null)
                    Console.WriteLine(output);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        // Unity saves PlayerPrefs on quit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Carries out one line; returns what it prints, or null.
    /// </summary>
    public static string Do(string line)
    {
        // Runs of spaces count as one separator, so "wait   1" is two words.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return null;
        // "wait 0.5" hands half a second to Host.Run. A wrong word count falls through to the
        // unknown-command reply, because "wait" is not in the list below.
        if (words[0] == "wait" && words.Length == 2)
        {
            Host.Run(Number(words[1]));
            return null;
        }
        if (words[0] == "stick" && words.Length == 3)
        {
            // "stick 1 -1" sets newMoveDirection to (1, 0, -1). FlyAbility copies it into
            // moveDirection on its next Act, so the move shows only after time runs.
            Player.Instance.GetAbility<FlyAbility>().newMoveDirection = new Vector3(Number(words[1]), 0, Number(words[2]));
            return null;
        }
        // Every command left takes an object name as its second word.
        if (words.Length < 2 || !Array.Exists(new[] { "press", "enter", "exit", "place", "show" }, w => w == words[0]))
            return "unknown command: " + line;

        // GameObject.Find sees only active objects, so a hidden one is reported as unknown.
        var go = GameObject.Find(words[1]);
        if (go == null)
            return "unknown object: " + words[1];
        switch (words[0])
        {
            case "press":
                if (words.Length < 3)
                    return "unknown command: " + line;
                // The third word names the method, and an optional fourth word goes to it as a
                // string argument. SendMessage reaches every component on the object.
                go.SendMessage(words[2], words.Length > 3 ? words[3] : null);
                return null;
            case "enter":
            case "exit":
                // The true argument finds the trigger child even while inactive. The named
                // object's Collider goes as the event's argument, as physics would send it.
                var trigger = Player.Instance.GetComponentInChildren<PlayerTriggerCollider>(true);
                trigger.gameObject.SendMessage(words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", go.GetComponent<Collider>());
                return null;
            case "place":
                if (words.Length < 5)
                    return "unknown command: " + line;
                // "place Enemy 1 0 2" puts the enemy at (1, 0, 2) in world space.
                go.transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
                return null;
            default:
                // Only "show" reaches here, and it needs a member name as its third word.
                return words.Length < 3 ? "unknown command: " + line : Show(go, words[2]);
        }
    }

    /// <summary>
    /// A field or property of the object or of its first component that has it.
    /// </summary>
    static string Show(GameObject go, string member)
    {
        // The GameObject itself is searched first, so its own members, such as name, win over its
        // components' members.
        var owners = new ArrayList { go };
        foreach (var component in go.GetComponentsInChildren<Component>(true))
        {
            // GetComponentsInChildren also returns components of descendants, so only those on the
            // object itself are kept.
            if (component.gameObject == go)
                owners.Add(component);
        }
        foreach (var owner in owners)
        {
            // Both lookups find public members only, and a field wins when both exist.
            var field = owner.GetType().GetField(member);
            var property = owner.GetType().GetProperty(member);
            if (field == null && property == null)
                continue;
            var value = field != null ? field.GetValue(owner) : property.GetValue(owner);
            // Collections other than arrays print their size, e.g. "abilities = 3 items".
            if (value is ICollection collection && !(value is Array))
                return member + " = " + collection.Count + " items";
            // The invariant culture prints 0.5 as "0.5" in any locale.
            return member + " = " + Convert.ToString(value, CultureInfo.InvariantCulture);
        }
        return "unknown member: " + member;
    }

    static float Number(string word)
    {
        // float.Parse throws on text that is not a number, and Main's catch prints that as an
        // error line.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
