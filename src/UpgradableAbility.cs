using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the abilities shop: the Player's ability named abilityTypeName, its prices and bar.
/// </summary>
public class UpgradableAbility : MonoBehaviour
{
    public Ability ability;
    public string abilityTypeName;
    public Text nameText;
    public Text priceText;
    public int[] levelsPrices;
    public AbilitiesShop shop;
    public int index;
    public StatBar bar;
    public GameObject buyButton;

    private bool buttonJoined;

    /// <summary>
    /// Public so that the shop can call it again once it has set shop and index.
    /// </summary>
    public void Awake()
    {
        ability = Player.Instance.abilities.Find(a => a.GetType().FullName == abilityTypeName);

        if (shop != null && !buttonJoined)
        {
            buttonJoined = true;
            buyButton.GetComponent<Button>().onClick.AddListener(() => shop.Upgrade(index));
        }
    }
}
