/*
 * Runs a shop panel of upgradable abilities whose levels are saved per skin in PlayerPrefs.
 * Initialize gathers the UpgradableAbility children once. It can overwrite their names and price
 * lists from a cloud sheet named after the GameObject, links each one to this shop by index, then
 * loads the saved levels. OnOpen does nothing until Initialize has run; after that it reloads the
 * selected skin and its levels. Upgrade spends money on one level and saves it, and UpdateScreen,
 * called every frame, redraws the bars and buttons.
 */
using UnityEngine;
using LANRIDOR;

public class AbilitiesShop : ShopPanel
{
	private static AbilitiesShop instance;

    /// <summary>
    /// When true, levels are offset by the skin's minValue and capped by its maxValue; when false,
    /// they run from 0 up to the length of each ability's price list.
    /// </summary>
    public bool baseUpgrade = false;

    [Header("Подгружать значения из облака (лист по имени gameObject'а")]
    public bool useCloudData = false;

    public static AbilitiesShop Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<AbilitiesShop>();
            }
            return instance;
        }
    }

	BuyableAbility[] buyableAbilities;

	UpgradableAbility[] upgradableAbilities;

	/// <summary>
	/// Skin chosen in SkinsShop, read on Initialize and on every OnOpen so levels are loaded and
	/// saved under the current skin's keys.
	/// </summary>
	SkinsShop.Skin skin;
	int selectedSkin;

    public override void OnOpen()
    {
        if (!initialized)
        {
            return;
        }

        // skin
        var skinsShop = SkinsShop.Instance;
		if (skinsShop == null)
		{
            Debug.LogError("Магазин скинов не инициализировался!");
        }
        selectedSkin = skinsShop.selectedSkin;
        skin = skinsShop.skins[selectedSkin];

        LoadPlayerPrefs();

        UpdateScreen();
    }

    public override void Initialize()
    {
        if (!initialized)
        {
            initialized = true;
            upgradableAbilities = GetComponentsInChildren<UpgradableAbility>(true);

            // Stays null unless useCloudData is set, in which case the loop keeps the names and
            // prices already set on the components.
            UpgradableCloudData[] cloudValues = null;
            if (useCloudData)
            {
                cloudValues = LANRIDORCloud.ReadSheet<UpgradableCloudData>(GameManager.balanceSheetId, this.name);
            }

            for (int i = 0; i < upgradableAbilities.Length; i++)
            {
                if (cloudValues != null)
                {
                    // Rows are matched to abilities by position: with 3 abilities and 2 rows, the
                    // third ability keeps its own name and prices and an error is logged.
                    if (cloudValues.Length > i)
                    {
                        upgradableAbilities[i].nameText.text = cloudValues[i].name;
                        upgradableAbilities[i].levelsPrices = cloudValues[i].Prices();
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("Не хватает цен в облаке! Магазин " + name + " абилка " + upgradableAbilities[i].abilityTypeName);
                    }
                }

                upgradableAbilities[i].shop = this;
                upgradableAbilities[i].index = i;
                upgradableAbilities[i].Awake();
            }

            // buyable
            buyableAbilities = GetComponentsInChildren<BuyableAbility>(true);


            // skin
            var skinsShop = SkinsShop.Instance;
            selectedSkin = skinsShop.selectedSkin;
            skin = skinsShop.skins[selectedSkin];

            // playerPrefs
            LoadPlayerPrefs();

            if (upgradableAbilities != null)
            {
                // Passing true also fills each StatAbility to its max value once its saved level
                // is restored.
                CheckUpgradableAbilities(true);
            }
        }
    }

	/// <summary>
	/// Builds the PlayerPrefs key prefix from the ability's full type name and the skin index, e.g.
	/// Ability_Health_skin2 for a Health ability with skin 2, so each skin keeps separate progress.
	/// </summary>
	string AbilityName(Ability ability, int skin)
    {
        if (ability == null)
        {
            Debug.LogError("В магазине лишняя абилка!");
        }
        return "Ability_" + ability.GetType().FullName + "_skin" + skin;
	}

	void LoadPlayerPrefs()
	{
        if (upgradableAbilities == null)
        {
            upgradableAbilities = GetComponentsInChildren<UpgradableAbility>(true);               
        }

        if (upgradableAbilities != null)
        {
            CheckUpgradableAbilities(false);
        }
    }

    void CheckUpgradableAbilities(bool isInit)
    {
        // Saved levels are relative: with baseUpgrade and minValue 3, a stored 2 becomes level 5,
        // and no saved data (default 0) gives level 3.
        int minLevel = baseUpgrade ? skin.minValue : 0;

        foreach (var abilityItem in upgradableAbilities)
        {
            // Awake is called here when the ability reference is not set yet, before it is used to
            // build the key.
            if (abilityItem.ability == null)
            {
                abilityItem.Awake();
            }

            int saveLevel = PlayerPrefs.GetInt(AbilityName(abilityItem.ability, selectedSkin) + "_level", 0);

            if (abilityItem.ability)
            {
                abilityItem.ability.level = saveLevel + minLevel;
                abilityItem.ability.UpdateLevel();
            }

            if (isInit)
            {
                StatAbility statAbility = abilityItem.ability as StatAbility;
                if (statAbility != null)
                {
                    statAbility.UpdateToMaxValue();
                }
            }
		}
	}

	void SavePlayerPrefs()
    {
        // Subtracting minValue mirrors the load, so level 5 with minValue 3 is written as 2.
        int minLevel = baseUpgrade ? skin.minValue : 0;
        foreach (var abilityItem in upgradableAbilities)
		{
            PlayerPrefs.SetInt(AbilityName(abilityItem.ability, selectedSkin) + "_level", abilityItem.ability.level - minLevel);
		}

		foreach (var abilityItem in buyableAbilities)
		{
			PlayerPrefs.SetInt(AbilityName(abilityItem.ability, selectedSkin) + "_bought", abilityItem.bought ? 1 : 0);
		}
	}

	public void Upgrade(int index)
	{
		UpgradableAbility upAbility = upgradableAbilities[index];
		Ability ability = upAbility.ability;
		// The cap is the skin's maxValue with baseUpgrade, else the price count; the current level
		// indexes the price of the next one, so going from level 2 costs levelsPrices[2].
		if (ability.level < (baseUpgrade ? skin.maxValue : upAbility.levelsPrices.Length))
		{
			int currentLevel = ability.level;

			// Level, effects and save change only when GameManager.Buy succeeds; the screen is
			// redrawn either way.
			if (GameManager.Instance.Buy(upAbility.levelsPrices[currentLevel]))
			{
				GBNHZshow.Instance.Show("upgrade");
				LANRIDORFlurry.Instance.pSetEventKeyVal("Upgrade", ability.name + index);
				ability.level++;
				ability.UpdateLevel();


				StatAbility statAbility = ability as StatAbility;
				if (statAbility != null)
				{
					statAbility.UpdateToMaxValue();
				}

				SavePlayerPrefs();
			}
		}

		UpdateScreen();
	}

	/// <summary>
	/// Redrawing every frame keeps the bars in step with level changes made outside Upgrade.
	/// </summary>
	void Update()
	{
		UpdateScreen();
	}

	void UpdateScreen()
	{
		foreach (var abilityItem in upgradableAbilities)
		{
			Ability ability = abilityItem.ability;
			abilityItem.bar.Fill = ability.level;
            abilityItem.bar.MaxValue = baseUpgrade ? skin.maxValue : abilityItem.levelsPrices.Length;

			// At the cap the buy button and price are hidden; otherwise the price of the next
			// level is shown, read at the current level's index.
			if (ability.level >= (baseUpgrade ? skin.maxValue : abilityItem.levelsPrices.Length))
			{
				abilityItem.buyButton.SetActive(false);
                abilityItem.priceText.gameObject.SetActive(false);
			}
			else
			{
				abilityItem.buyButton.SetActive(true);
				abilityItem.priceText.gameObject.SetActive(true);
				abilityItem.priceText.text = abilityItem.levelsPrices[ability.level].ToString();
			}
		}
	}
}
