using UnityEngine;

/// <summary>
/// One of several looks is shown: customs[selected].
/// </summary>
public class CustomizeAbillity : Ability
{
    public GameObject[] customs;
    public int selected;

    public void SetCustom(int index)
    {
        selected = index;
        for (int i = 0; i < customs.Length; i++)
        {
            customs[i].SetActive(i == index);
        }
    }
}
