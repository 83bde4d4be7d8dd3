/*
 * Builds a playable copy of the game scene in code: a player with its full set of abilities, bars
 * and buttons, a female ally, a hostile animal, a home spot, the manager objects and two shops.
 * The helpers Child, Add, Bar and Button create each piece as a named child, so GameObject.Find
 * and Program's Show can reach it by name. The root and ui fields are set at the start of Build
 * and read by every helper, so Build must run before any of them.
 */
using System;
using System.Collections.Generic;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the game's scene holds, with blank placeholders for the art. Everything is
/// built under an inactive root and then woken at once, as a loaded scene is.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Parent of everything built, and inactive until the end of Build.
    /// </summary>
    static GameObject root;
    /// <summary>
    /// Default parent for bars and buttons when no other parent is given.
    /// </summary>
    static GameObject ui;

    public static void Build()
    {
        // Any value other than 0 makes Ability.inMenu false for every ability.
        Application.loadedLevel = 1;
        root = new GameObject("Scene");
        // Building under an inactive root delays Animal.Awake until every ability child exists.
        // Woken earlier, it would miss the abilities that Add attaches after the animal.
        root.SetActive(false);
        ui = Child("UI", root);

        var player = BuildPlayer();
        // Side 0 is the player's side, so the player's AttackAbility ignores her.
        var female = BuildAnimal<Animal>("Female", 0, new Vector3(3, 0, 3));
        var ally = Add<AllyAbility>(female);
        ally.isAlly = true;
        Add<PathFindAbility>(female);
        Add<Health>(female);
        // The player's GetAllysAbility lists her AllyAbility directly.
        Add<GetAllysAbility>(player).allies.Add(ally);

        // Side 1 differs from the player's. Together with its Health, this lets the enemy turn the
        // player's AttackAbility active.
        var enemy = BuildAnimal<Animal>("Enemy", 1, new Vector3(0, 0, 5));
        Add<Health>(enemy).canBeFood = true;
        Add<AgressiveAbility>(enemy);

        var home = Child("Home", root);
        home.tag = "Home";
        home.AddComponent<Collider>();
        home.transform.position = new Vector3(0, 0, -5);

        BuildManagers();
        // After the Player, so that it wakes first and the shops find its abilities.
        var shops = Child("Shops", root);
        BuildAbilitiesShop(shops);
        // The true argument finds the player's AgeAbility even though the root is still inactive.
        BuildAgesShop(shops, player.GetComponentInChildren<AgeAbility>(true));
        // Activating the root wakes everything under it at once.
        root.SetActive(true);
    }

    static Player BuildPlayer()
    {
        var player = BuildAnimal<Player>("Player", 0, Vector3.zero);
        player.audioSource = player.gameObject.AddComponent<AudioSource>();
        player.waterLevel = -1;
        // One trigger child is shared by the attack, super attack, water, sleep, make-child and
        // predator abilities.
        var trigger = Child("Trigger", player.gameObject).AddComponent<PlayerTriggerCollider>();

        Add<Health>(player).statBar = Bar("HealthBar");
        Add<Endurance>(player).statBar = Bar("EnduranceBar");
        var fly = Add<FlyAbility>(player);
        fly.rotateToGround = true;
        fly.rotateZ = true;
        fly.moveSpeed = 5;
        fly.moveSound = new AudioClip();

        var sprint = Add<SprintAbility>(player);
        sprint.perLevelSpeedMultipliers = new[] { 1.5f, 1.75f, 2f, 2.25f };
        // The sprint button calls Enable, and unlike the buttons made by AbilityButton it stays
        // visible.
        sprint.button = Button("SprintButton", sprint.Enable);

        var attack = Add<AttackAbility>(player);
        attack.triggerCollider = trigger;
        attack.enemyHealthBar = Bar("EnemyHealthBar");
        AbilityButton(attack);

        var superAttack = Add<SuperAttackAbility>(player);
        superAttack.triggerCollider = trigger;
        AbilityButton(superAttack);
        // ButtonCoolDown looks up the Button on its own object, so it must sit on the button's
        // object.
        superAttack.buttonCoolDown = superAttack.button.gameObject.AddComponent<ButtonCoolDown>();

        var water = Add<WaterStat>(player);
        water.breathCollider = trigger;
        water.maxValue = 10;
        water.statBar = Bar("BreathBar");

        Add<Sleepinness>(player).statBar = Bar("SleepinessBar");
        var sleep = Add<SleepAbility>(player);
        sleep.triggerCollider = trigger;
        AbilityButton(sleep);

        var makeChild = Add<MakeChildAbility>(player);
        makeChild.triggerCollider = trigger;
        // Placed under the root rather than the player, and hidden from the start.
        makeChild.effectCamera = Child("EffectCamera", root);
        makeChild.effectCamera.SetActive(false);
        makeChild.childsTimerBar = Bar("ChildsTimerBar");
        AbilityButton(makeChild);

        Add<PredatorAbility>(player).triggerCollider = trigger;
        AbilityButton(Add<EatAbility>(player));
        AbilityButton(Add<GrabAbility>(player));

        // The player's looks sit under its model object, next to the Animator.
        Looks(Add<AgeAbility>(player), player.animator.gameObject);
        return player;
    }

    /// <summary>
    /// An animal with a model child holding its Animator, and a Rigidbody and Collider on itself.
    /// </summary>
    static T BuildAnimal<T>(string name, int side, Vector3 position) where T : Animal, new()
    {
        // Every animal sits directly under the root, and its abilities are added afterwards as
        // children by Add.
        var go = Child(name, root);
        go.transform.position = position;
        go.AddComponent<Collider>();
        var animal = go.AddComponent<T>();
        animal.side = side;
        animal.rb = go.AddComponent<Rigidbody>();
        // The Animator sits on a "model" child, which is also where Looks puts the player's age
        // looks.
        animal.animator = Child("model", go).AddComponent<Animator>();
        return animal;
    }

    static void BuildManagers()
    {
        var managers = Child("Managers", root);
        var gameManager = managers.AddComponent<GameManager>();
        // GameManager.Awake replaces this value with a saved "money" amount when one exists.
        gameManager.money = 1000;
        gameManager.loseScreen = Child("LoseScreen", ui);
        gameManager.loseScreen.SetActive(false);
        gameManager.infoText = Child("InfoText", ui).AddComponent<Text>();

        var uiController = managers.AddComponent<UIController>();
        uiController.damageFader = Child("DamageFader", ui).AddComponent<Image>();
        uiController.screenFader = Child("ScreenFader", ui).AddComponent<Image>();
        // Transparent black, so the screen starts uncovered.
        uiController.screenFader.color = new Color(0, 0, 0, 0);
        uiController.progressBar = Bar("ProgressBar");

        managers.AddComponent<MissionManager>();
        // Two skins, allowing levels 0 to 4 and 1 to 5.
        managers.AddComponent<SkinsShop>().skins = new[]
        {
            new SkinsShop.Skin { minValue = 0, maxValue = 4 },
            new SkinsShop.Skin { minValue = 1, maxValue = 5 }
        };

        var prefabs = managers.AddComponent<GamePrefabs>();
        // These objects stay under the root and are also passed to Host.Prefab.
        prefabs.DieEffect = Prefab(Child("DieEffect", root));
        prefabs.makeChildParticles = Prefab(Child("MakeChildParticles", root));

        // The child prototype is a full side-0 animal with its own ability children.
        var childBot = BuildAnimal<Animal>("ChildBot", 0, Vector3.zero);
        Add<ChildAbility>(childBot);
        Add<AllyAbility>(childBot);
        Add<Health>(childBot);
        Add<PathFindAbility>(childBot);
        prefabs.childBot = Prefab(childBot.gameObject);

        var mannequin = Child("Mannequin", root);
        // The mannequin gets its own AgeAbility and looks but no Animal.
        Looks(Add<AgeAbility>(mannequin.AddComponent<Mannequin>()), mannequin);
        prefabs.mannequin = Prefab(mannequin);
    }

    static void BuildAbilitiesShop(GameObject shops)
    {
        var shop = Child("AbilitiesShop", shops).AddComponent<AbilitiesShop>();
        shop.useCloudData = true;
        foreach (var type in new[] { typeof(Health), typeof(Endurance), typeof(SprintAbility) })
        {
            // One upgrade item is built for each of the three types, and each stores its type's
            // full name.
            var item = Child("Upgrade" + type.Name, shop.gameObject).AddComponent<UpgradableAbility>();
            item.abilityTypeName = type.FullName;
            item.levelsPrices = new[] { 50, 100, 150 };
            item.nameText = Child("Name", item.gameObject).AddComponent<Text>();
            item.priceText = Child("Price", item.gameObject).AddComponent<Text>();
            // Each item's bar goes under the item, not under ui.
            item.bar = Bar("Bar", item.gameObject);
            item.buyButton = Child("BuyButton", item.gameObject);
            item.buyButton.AddComponent<Button>();
        }
    }

    static void BuildAgesShop(GameObject shops, AgeAbility ageAbility)
    {
        var shop = Child("AgesShop", shops).AddComponent<AgesShop>();
        shop.ageAbility = ageAbility;
        shop.ageItems = new AgesShop.AgeItem[4];
        for (int i = 0; i < shop.ageItems.Length; i++)
        {
            // Age i costs 100 × i: Baby 0, Young 100, Adult 200, Old 300. Each is described by its
            // enum name.
            shop.ageItems[i] = new AgesShop.AgeItem { age = (Age)i, price = 100 * i, description = ((Age)i).ToString() };
        }

        // Three display items, one fewer than the four ages.
        shop.ageShopItems = new AgesShopItem[3];
        for (int i = 0; i < shop.ageShopItems.Length; i++)
        {
            shop.ageShopItems[i] = Child("AgeItem" + i, shop.gameObject).AddComponent<AgesShopItem>();
            shop.ageShopItems[i].descriptionText = Child("Description", shop.ageShopItems[i].gameObject).AddComponent<Text>();
        }
        // Both buttons call UpgradeAge.
        shop.buttonBuy = Button("BuyAgeButton", shop.UpgradeAge, shop.gameObject).gameObject;
        shop.buttonGrow = Button("GrowButton", shop.UpgradeAge, shop.gameObject).gameObject;
        shop.priceText = Child("AgePrice", shop.gameObject).AddComponent<Text>();
    }

    /// <summary>
    /// One blank look a child of parent for each age.
    /// </summary>
    static void Looks(AgeAbility ability, GameObject parent)
    {
        var looks = new List<GameObject>();
        // Enum order keeps each look's index equal to its Age value.
        foreach (Age age in Enum.GetValues(typeof(Age)))
        {
            looks.Add(Child(age.ToString(), parent));
        }
        ability.customs = looks.ToArray();
    }

    static GameObject Prefab(GameObject go)
    {
        Host.Prefab(go);
        return go;
    }

    static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        // Under an inactive parent, the new object stays asleep until the root wakes.
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Each ability on a child of the animal named after its class.
    /// </summary>
    static T Add<T>(Component animal) where T : Ability, new()
    {
        // Animal.Awake collects abilities with GetComponentsInChildren, so an ability on a child
        // object still joins its animal.
        return Child(typeof(T).Name, animal.gameObject).AddComponent<T>();
    }

    static StatBar Bar(string name, GameObject parent = null)
    {
        // Without a parent, the bar goes under ui.
        var bar = Child(name, parent ?? ui);
        bar.AddComponent<Image>();
        return bar.AddComponent<StatBar>();
    }

    /// <summary>
    /// The button that Act is joined to, hidden until the ability turns active.
    /// </summary>
    static void AbilityButton(ActiveAbility ability)
    {
        ability.button = Button(ability.GetType().Name + "Button", ability.Act);
        // ActiveAbility.OnActivate shows the button again once the ability turns active.
        ability.button.gameObject.SetActive(false);
    }

    static Button Button(string name, Action click, GameObject parent = null)
    {
        var button = Child(name, parent ?? ui).AddComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }
}
