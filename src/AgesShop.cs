/*
 * Sells an animal's ages in a fixed cycle and keeps bought and selected state in PlayerPrefs under
 * keys built from the AgeAbility type. Initialize finds the player ability whose full type name
 * matches customizeName, loads saved state, builds a mannequin for each shop item at age 0, and
 * applies the saved age. UpgradeAge moves to the next age, paying first if it is not bought, then
 * saves and refreshes through OnOpen. OnOpen lays out the shop items starting at the selected age
 * and shows Buy or Grow for the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AgesShop : ShopPanel
{
    private static AgesShop instance;

    public static AgesShop Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<AgesShop>();
            }
            return instance;
        }
    }

	[HideInInspector]
	public string customizeName;

	public AgeAbility ageAbility;

	void OnValidate()
	{
        if (ageAbility != null)
        {
            // Records the type name in the editor so FindCustomize can pick the same ability type
            // from the player at runtime.
            customizeName = ageAbility.GetType().FullName;
        }
	}

	public AgesShopItem[] ageShopItems;

	public GameObject buttonBuy;

	public Text priceText;

	public GameObject buttonGrow;

	public AgeItem[] ageItems;

	[Serializable]
	public class AgeItem
	{
		public Age age;

		public int price;

		public bool bought;

		public string description;
	}

	[HideInInspector]
	public int selectedAge;

	public override void Initialize()
	{
		if (!initialized)
		{
			instance = this;

			FindCustomize();

			LoadPlayerPrefs();

			for (int i = 0; i < ageShopItems.Length; i++)
			{
				ageShopItems[i].shop = this;

				Mannequin.CreateMannequin(ageShopItems[i]);

				var customizations= ageShopItems[i].GetComponentsInChildren<CustomizeAbillity>(true);

				foreach (var customization in customizations)
				{
					// The type's string form is compared with the stored full name to find this
					// shop's customization on each mannequin.
					if (customization.GetType().ToString().Equals(customizeName))
					{
						ageShopItems[i].mannequin.mainCustomize = customization;
					    customization.SetCustom(0);
					}
				}
			}

			ageAbility.SetCustom(selectedAge);

			initialized = true;
		}
	}

	public void UpgradeAge()
	{
		int index = selectedAge;
		// Wraps after the last age: with 4 ages and selectedAge 3, index becomes 0.
		if (index >= ageItems.Length - 1)
		{
			index = -1;
		}
		index++;

        if (ageItems[index].bought)
        {
            ageAbility.Grow();        
            selectedAge = index;
        }

        else if (BuyCustom(index))
		{
			LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item ", "Ages" + index);
			ageItems[index].bought = true;

			ageAbility.Grow();

			selectedAge = index;
		}

		SavePlayerPrefs();

		OnOpen();
	}

	/// <summary>
	/// Returns true only when the age was not yet bought and GameManager.Buy accepted the price.
	/// </summary>
	public virtual bool BuyCustom(int index)
	{
		var ageItem = ageItems[index];
		if (!ageItem.bought)
		{
			if (LANRIDOR.GameManager.Instance.Buy(ageItem.price))
			{
				ageItem.bought = true;
				return true;
			}
		}

		return false;
	}

	public override void OnOpen()
    {
        base.OnOpen();
        int i;
        for (i = 0; i < ageShopItems.Length; i++)
		{
			// Item i shows the age i steps ahead, wrapping: with 4 ages and selectedAge 2, the
			// items show ages 2, 3, 0, 1.
			var selectedCustomization = selectedAge + i;
			if (selectedCustomization >= ageItems.Length)
			{
				selectedCustomization -= ageItems.Length;
			}
			ageShopItems[i].SetAge(ageItems[selectedCustomization]);
		}

		int j = selectedAge;
		if (j >= ageItems.Length - 1)
		{
			j = -1;
		}
		j++;
        buttonBuy.SetActive(!ageItems[j].bought);
        buttonGrow.SetActive(ageItems[j].bought);
        priceText.text = ageItems[j].price.ToString();
	}

	void SavePlayerPrefs()
	{
		PlayerPrefs.SetInt("Customizable_" + ageAbility.GetType() + "_selected", selectedAge);

		// Starts at 1 because age 0 is marked bought on every load and is not stored.
		for (int i = 1; i < ageItems.Length; i++)
		{
			PlayerPrefs.SetInt("Customizable_" + ageAbility.GetType() + "_" + i + "_bought", ageItems[i].bought ? 1 : 0);
		}
	}

	void LoadPlayerPrefs()
	{
		// GetInt returns 0 when nothing is saved, so a new game starts at age 0.
		ageAbility.selected = PlayerPrefs.GetInt("Customizable_" + ageAbility.GetType() + "_selected");
		selectedAge = ageAbility.selected;

		ageItems[0].bought = true;
		for (int i = 1; i < ageItems.Length; i++)
		{
            ageItems[i].bought = (PlayerPrefs.GetInt("Customizable_" + ageAbility.GetType() + "_" + i + "_bought") != 0);
		}
	}

	void FindCustomize()
	{
		foreach (var ability in Player.Instance.abilities)
		{
			if(string.Equals(ability.GetType().FullName, customizeName))
			{
				ageAbility = ability as AgeAbility;
				break;
			}
		}
	}
}
