/*
 * Checks the shops against the player's abilities and money: buying upgrades and ages, what is
 * written to PlayerPrefs, how the shop UI changes, and where prices come from. A price sheet is
 * read from the folder named by the BALANCE_SHEETS environment variable. Each test starts from an
 * empty save with 1000 money.
 */
using System;
using System.IO;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : SceneTest
{
    static UpgradableAbility Item(string ability)
    {
        // Items are found by path, so for example "Health" finds "AbilitiesShop/UpgradeHealth".
        return Find<UpgradableAbility>("AbilitiesShop/Upgrade" + ability);
    }

    [Fact]
    public void UpgradePaysRaisesRefillsAndSaves()
    {
        var health = Ability<Health>();
        Assert.Equal("Health", Item("Health").nameText.text);
        Assert.Equal("100", Item("Health").priceText.text);

        // Health is lowered first so the check shows the upgrade refilling it to the new maximum
        // of 110, rather than adding 10 to 30.
        health.Value = 30;
        Item("Health").buyButton.GetComponent<Button>().onClick.Invoke();

        Assert.Equal(900, GameManager.Instance.money);
        Assert.Equal(1, health.level);
        Assert.Equal(110, health.Value);
        Assert.Equal(1, PlayerPrefs.GetInt("Ability_Health_skin0_level"));
        Assert.Equal("200", Item("Health").priceText.text);
    }

    [Fact]
    public void WithoutEnoughMoneyNothingChanges()
    {
        GameManager.Instance.money = 99;
        Play("press AbilitiesShop Upgrade 0");

        Assert.Equal(99, GameManager.Instance.money);
        Assert.Equal(0, Ability<Health>().level);
        // The -1 default shows that the level key was never written, not just that it was saved as
        // 0.
        Assert.Equal(-1, PlayerPrefs.GetInt("Ability_Health_skin0_level", -1));
    }

    [Fact]
    public void AtTheCapTheBuyButtonAndPriceHide()
    {
        GameManager.Instance.money = 2000;
        // Index 2 is the sprint item. Three buys cost 150, 300 and 600 and reach level 3, the cap,
        // after which the buy button and the price are hidden.
        Play("press AbilitiesShop Upgrade 2", "press AbilitiesShop Upgrade 2", "press AbilitiesShop Upgrade 2");

        Assert.Equal(3, Ability<SprintAbility>().level);
        Assert.Equal(2000 - 150 - 300 - 600, GameManager.Instance.money);
        Assert.False(Item("SprintAbility").buyButton.activeSelf);
        Assert.False(Item("SprintAbility").priceText.gameObject.activeSelf);
    }

    [Fact]
    public void OpeningLoadsTheSelectedSkinsLevelsOffsetByItsMinimum()
    {
        var shop = AbilitiesShop.Instance;
        shop.baseUpgrade = true;
        SkinsShop.Instance.selectedSkin = 1;
        PlayerPrefs.SetInt("Ability_Health_skin1_level", 2);
        // An unset ability is resolved again before its saved level is read.
        Item("Health").ability = null;

        // The saved 2 plus the minimum of 1 gives level 3 and a health maximum of 130, at 10 per
        // level over 100. Endurance has nothing saved and stays at the minimum of 1.
        shop.OnOpen();

        Assert.Equal(3, Ability<Health>().level);
        Assert.Equal(1, Ability<Endurance>().level);
        Assert.Equal(130, Ability<Health>().maxValue);
    }

    [Fact]
    public void PricesFallBackWhenTheSheetIsMissingOrShort()
    {
        string folder = Path.Combine(Path.GetTempPath(), "sheets-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("BALANCE_SHEETS", folder);
        try
        {
            Reload();
            // A sheet folder that does not exist gives the fallback prices 50, 100 and 150.
            Assert.Equal(new[] { 50, 100, 150 }, Item("Health").levelsPrices);

            Directory.CreateDirectory(Path.Combine(folder, GameManager.balanceSheetId));
            // The sheet's single data row goes to the first item, renaming Health to Life with the
            // space-separated prices 7 and 8. Endurance has no row and keeps the fallback prices.
            File.WriteAllLines(Path.Combine(folder, GameManager.balanceSheetId, "AbilitiesShop.csv"), new[] { "name,prices", "Life,7 8" });
            Reload();
            Assert.Equal("Life", Item("Health").nameText.text);
            Assert.Equal(new[] { 7, 8 }, Item("Health").levelsPrices);
            Assert.Equal(new[] { 50, 100, 150 }, Item("Endurance").levelsPrices);
        }
        finally
        {
            // Clearing the variable and deleting the folder keeps later tests on the normal
            // prices.
            Environment.SetEnvironmentVariable("BALANCE_SHEETS", null);
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void AgesShopBuysTheNextAgeAndGrowsForFreeWhenOwned()
    {
        var shop = AgesShop.Instance;
        var age = Ability<AgeAbility>();
        Assert.Same(age, shop.ageAbility);
        foreach (var item in shop.ageShopItems)
        {
            Assert.IsType<AgeAbility>(item.mannequin.mainCustomize);
        }
        Assert.Equal("Baby", shop.ageShopItems[0].descriptionText.text);

        Play("press AgesShop UpgradeAge");

        Assert.Equal(900, GameManager.Instance.money);
        Assert.Equal(1, shop.selectedAge);
        Assert.Equal(1, age.selected);
        Assert.True(age.customs[1].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Customizable_AgeAbility_selected"));
        Assert.Equal(1, PlayerPrefs.GetInt("Customizable_AgeAbility_1_bought"));
        Assert.Equal("Young", shop.ageShopItems[0].descriptionText.text);
        Assert.Equal("Old", shop.ageShopItems[2].descriptionText.text);
        Assert.True(shop.buttonBuy.activeSelf);
        Assert.Equal("200", shop.priceText.text);

        // Of the four presses in all, three cost 100, 200 and 300. Afterwards the selection reads
        // 0, the buy button is hidden and the grow button is shown.
        Play("press AgesShop UpgradeAge", "press AgesShop UpgradeAge", "press AgesShop UpgradeAge");

        Assert.Equal(1000 - 100 - 200 - 300, GameManager.Instance.money);
        Assert.Equal(0, age.selected);
        Assert.False(shop.buttonBuy.activeSelf);
        Assert.True(shop.buttonGrow.activeSelf);

        // After a reload the selection is still 0 and the fourth age is still bought, so both are
        // read back from the save.
        Reload();
        Assert.Equal(0, AgesShop.Instance.selectedAge);
        Assert.True(AgesShop.Instance.ageItems[3].bought);
    }
}
