/*
 * Shows one age offer: SetAge writes its description and switches the mannequin to the look whose
 * index equals the age's value.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgesShopItem : MonoBehaviour
{
    public AgesShop shop;
    public Mannequin mannequin;
    public Text descriptionText;

    public void SetAge(AgesShop.AgeItem item)
    {
        descriptionText.text = item.description;
        mannequin.mainCustomize.SetCustom((int)item.age);
    }
}
