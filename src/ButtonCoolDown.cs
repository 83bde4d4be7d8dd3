using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ButtonCoolDown : MonoBehaviour
{
    /// <summary>
    /// Its button is not interactable until the seconds pass.
    /// </summary>
    public void SetTimer(float seconds)
    {
        StartCoroutine(CoolDownCoroutine(seconds));
    }

    IEnumerator CoolDownCoroutine(float seconds)
    {
        var button = GetComponent<Button>();
        button.interactable = false;
        yield return new WaitForSeconds(seconds);
        button.interactable = true;
    }
}
