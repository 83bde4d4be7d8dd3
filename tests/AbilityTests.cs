/*
 * Checks player and animal abilities by driving a scene through Play's script lines ("wait",
 * "stick", "press", "enter", "exit", "place") and then reading the abilities, UI objects and
 * PlayerPrefs back. Each test starts from a scene rebuilt from an empty save and run for 0.1 s, so
 * values such as 100 endurance or health and 1000 money are the starting state the expected
 * numbers are traced from.
 */
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AbilityTests : SceneTest
{
    [Fact]
    public void EnduranceRegeneratesByHowFarForwardThePlayerMoves()
    {
        var endurance = Ability<Endurance>();
        endurance.Value = 50;
        Play("wait 1");
        Assert.InRange(endurance.Value, 59.9f, 60.1f);

        // Standing still regains about 10 endurance a second, 0.4 forward about 5, and full
        // forward none. The ±0.1 ranges absorb frame timing.
        Play("stick 0 0.4", "wait 1");
        Assert.InRange(endurance.Value, 64.9f, 65.1f);

        Play("stick 0 1", "wait 1");
        Assert.InRange(endurance.Value, 64.9f, 65.1f);
    }

    [Fact]
    public void EnduranceChangeSpendsAndRefusesAtZero()
    {
        var endurance = Ability<Endurance>();
        Assert.True(endurance.Change(-30));
        Assert.Equal(70, endurance.Value);
        // Spending exactly what is left still takes the value to 0 but returns false, so a caller
        // cannot treat reaching zero as a successful spend.
        Assert.False(endurance.Change(-70));
        Assert.Equal(0, endurance.Value);
    }

    [Fact]
    public void StatIsClampedAndLowAndNormalComeInPairs()
    {
        var endurance = Ability<Endurance>();
        var fly = Ability<FlyAbility>();
        endurance.Value = 500;
        Assert.Equal(100, endurance.Value);

        // Each value is set twice so that the change crosses from one state to the other: 10 then
        // -5 clamps to 0 and halves fly speed, and 30 then 90 restores full speed.
        endurance.Value = 10;
        endurance.Value = -5;
        Assert.Equal(0, endurance.Value);
        Assert.Equal(0.5f, fly.speedMultiplyer);

        endurance.Value = 30;
        endurance.Value = 90;
        Assert.Equal(1f, fly.speedMultiplyer);
    }

    [Fact]
    public void HealthDiesOnceOnTheKillingHitAndResurrects()
    {
        var enemy = GameObject.Find("Enemy").GetComponent<Animal>();
        var health = enemy.GetAbility<Health>();
        // ApplyDamage returns true only on the hit that takes health to zero. 100→40 gives false,
        // 40→0 gives true, and another hit on the dead body gives false again.
        Assert.False(health.ApplyDamage(60, true));
        Assert.Equal(40, health.Value);
        Assert.True(health.ApplyDamage(60, true));
        Assert.False(health.ApplyDamage(60, true));

        Assert.False(enemy.GetAbility<AgressiveAbility>().active);
        // Dying switches the rigidbody from rotation-frozen to position-frozen and moves the body
        // to layer 24. Resurrect brings back full health, aggression and rotation freezing.
        Assert.Equal(RigidbodyConstraints.FreezePosition, enemy.rb.constraints);
        Assert.Equal(24, enemy.gameObject.layer);

        health.Resurrect();
        Assert.Equal(100, health.Value);
        Assert.True(enemy.GetAbility<AgressiveAbility>().active);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, enemy.rb.constraints);

        // The player's forced sleep stops game time for 6 of these seconds.
        health.ApplyDamage(100, true);
        Play("wait 128");
        Assert.Null(GameObject.Find("Enemy"));
    }

    [Fact]
    public void ThePlayersDeathLosesAndAHitFlashesTheScreen()
    {
        var fader = UIController.Instance.damageFader;
        Assert.False(Ability<Health>().ApplyDamage(10, false));
        Assert.Equal(1, fader.color.a);
        Play("wait 0.4");
        Assert.Equal(0, fader.color.a);

        // 10 and then 90 brings the player's 100 health to exactly 0, which is expected to open
        // the lose screen.
        Ability<Health>().ApplyDamage(90, false);
        Assert.True(GameManager.Instance.loseScreen.activeSelf);
    }

    [Fact]
    public void AnAllysDeathUpdatesTheAllies()
    {
        var allies = Ability<GetAllysAbility>();
        int count = allies.alliesCount;
        var female = GameObject.Find("Female").GetComponent<Animal>();
        // The female is the only ally at the start, so its death empties the list and saves a
        // count one lower than the one read before.
        female.GetAbility<Health>().ApplyDamage(100, true);

        Assert.Empty(allies.allies);
        Assert.Equal(count - 1, PlayerPrefs.GetInt("alliesCount"));
    }

    [Fact]
    public void MakingChildrenAtHomeAndFeedingThemGrowsThem()
    {
        var makeChild = Ability<MakeChildAbility>();
        Play("enter Home");
        Assert.True(makeChild.active);
        Assert.Equal(1, PlayerPrefs.GetInt("mission_MoveFemaleToHome"));

        Play("press Player/MakeChildAbility Act", "wait 7");
        // Money starts at 1000, so 1100 means making the child paid 100. The female also leaves
        // the allies list.
        Assert.Equal(1100, GameManager.Instance.money);
        Assert.Empty(Ability<GetAllysAbility>().allies);
        Assert.Equal(1, PlayerPrefs.GetInt("mission_MakeAChild"));
        Assert.False(makeChild.active);

        // Three feedings end with two grown children saved and the children's timer bar hidden.
        Play("press Player/MakeChildAbility Fed", "press Player/MakeChildAbility Fed", "press Player/MakeChildAbility Fed");
        Assert.Equal(2, PlayerPrefs.GetInt("grownChildsCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("mission_GrowAChild"));
        Assert.False(makeChild.childsTimerBar.gameObject.activeSelf);
    }

    [Fact]
    public void UnfedChildrenStarve()
    {
        Play("enter Home", "press Player/MakeChildAbility Act", "wait 7");
        // The mission is raised to 5 so that the check below shows starvation resetting it to 0,
        // rather than the key simply never being written.
        PlayerPrefs.SetInt("mission_MakeAChild", 5);

        Play("wait 61");

        Assert.Null(GameObject.Find("Female"));
        Assert.Equal("All your childs starved to death.", GameManager.Instance.infoText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("mission_MakeAChild"));
        Assert.Equal(0, PlayerPrefs.GetInt("grownChildsCount"));
    }

    [Fact]
    public void SavedChildrenComeBackAndRestartClearsTheCounts()
    {
        PlayerPrefs.SetInt("grownChildsCount", 1);
        // The position is stored as Vector3's invariant two-decimal text, so a reload has to read
        // that text back. The string comparison below avoids float equality.
        PlayerPrefs.SetString("grownChild_0", new Vector3(4, 0, -2.5f).ToString());
        Reload();
        Assert.Equal("(4.00, 0.00, -2.50)", GameObject.Find("ChildBot(Clone)").transform.position.ToString());
        Assert.Single(Ability<GetAllysAbility>().allies);

        // With one ungrown child saved and no grown ones, a reload gives two allies, and the
        // second one follows the player's transform.
        PlayerPrefs.SetInt("childsCount", 1);
        PlayerPrefs.SetInt("grownChildsCount", 0);
        Reload();
        var allies = Ability<GetAllysAbility>().allies;
        Assert.Equal(2, allies.Count);
        Assert.True(allies[1].isAlly);
        Assert.Same(Player.Instance.transform, allies[1].GetAbility<PathFindAbility>().target);

        Play("press Player/MakeChildAbility Restart");
        Assert.Equal(0, PlayerPrefs.GetInt("childsCount"));
        Assert.Equal(0, PlayerPrefs.GetInt("grownChildsCount"));
    }

    [Fact]
    public void TheStickMovesAndTurnsTheBody()
    {
        var player = Player.Instance;
        Play("stick 0 1", "wait 1");
        Assert.InRange(player.transform.position.z, 4f, 5f);
        Assert.True(player.animator.GetFloat("moveForward") > 0);
        Assert.True(player.audioSource.isPlaying);

        // The 0.2 s of backward stick comes before the player is put back at the origin, so the
        // following second measures backward travel only, about 1.5 units.
        Play("stick 0 -1", "wait 0.2", "place Player 0 0 0", "wait 1");
        Assert.InRange(player.transform.position.z, -1.55f, -1.45f);

        Play("stick 1 0", "wait 1");
        Assert.InRange(player.transform.eulerAngles.y, 80, 100);
        Assert.Equal(1, player.animator.GetFloat("rotate"));
        Play("stick 1 1", "wait 1");
        float bank = player.animator.transform.eulerAngles.z;
        // eulerAngles wrap into 0..360, so a bank to the negative side reads between 180 and 359.
        Assert.InRange(bank, 180, 359);
        Assert.True(player.animator.transform.localPosition.x < 0);

        Ability<FlyAbility>().AddDeactivator(this);
        // Comparing the two-decimal text accepts tiny float leftovers that a field-by-field Equals
        // would reject.
        Assert.Equal(Vector3.zero.ToString(), player.animator.transform.localPosition.ToString());
        Assert.Equal(Quaternion.identity, player.animator.transform.localRotation);
    }

    [Fact]
    public void TheBodyIsLevelledToTheGround()
    {
        var player = Player.Instance;
        player.transform.eulerAngles = new Vector3(30, 0, 0);
        Play("wait 1");
        // A pitch near zero can read just under 360 after the wrap, so both ends are accepted.
        Assert.True(player.transform.eulerAngles.x < 1 || player.transform.eulerAngles.x > 359);
    }

    [Fact]
    public void ADeadEnemyInRangeIsOfferedAsFood()
    {
        var eat = Ability<EatAbility>();
        Play("enter Enemy");
        Assert.True(Ability<AttackAbility>().active);
        // The enemy is already inside the player's trigger when it dies, which is what leads to it
        // being offered as food. Leaving the trigger withdraws the offer and clears the food
        // reference.
        GameObject.Find("Enemy").GetComponent<Animal>().GetAbility<Health>().ApplyDamage(100, true);
        Play("wait 0.2");

        Assert.True(GameObject.Find("Enemy").CompareTag("food"));
        Assert.True(eat.active);
        Assert.NotNull(eat.food);
        Assert.True(Ability<GrabAbility>().active);

        Play("exit Enemy");
        Assert.False(eat.active);
        Assert.Null(eat.food);
    }

    [Fact]
    public void SleepingAtHomeStopsTimeThenRestores()
    {
        var health = Ability<Health>();
        var fly = Ability<FlyAbility>();
        Play("enter Home");
        Assert.True(Find<Button>("SleepAbilityButton").gameObject.activeSelf);
        health.Value = 40;
        Ability<Sleepinness>().Value = 50;

        Play("press Player/SleepAbility Act", "wait 2");
        Assert.Equal(0, Time.timeScale);
        Assert.False(fly.active);
        Assert.False(Find<Button>("SleepAbilityButton").gameObject.activeSelf);

        // The wait still counts while timeScale is 0, and the sleep ends within these 6 seconds.
        // Health goes from 40 to full and sleepiness from 50 to nearly full.
        Play("wait 6");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(100, health.Value);
        Assert.InRange(Ability<Sleepinness>().Value, 99, 100);
        Assert.True(fly.active);
    }

    [Fact]
    public void SleepIsForcedWhenSleepinessRunsOut()
    {
        Ability<Sleepinness>().Value = 0.05f;
        Play("wait 2");
        Assert.Equal(0, Time.timeScale);
        Play("wait 6");
        Assert.Equal(1, Time.timeScale);
        // A forced sleep leaves sleepiness at about 30, while a sleep started at home restores it
        // to nearly 100.
        Assert.InRange(Ability<Sleepinness>().Value, 29, 30);
    }

    [Fact]
    public void SprintSpeedsUpWhileEnduranceDrains()
    {
        var fly = Ability<FlyAbility>();
        var endurance = Ability<Endurance>();
        Play("stick 0 1", "press Player/SprintAbility Enable", "wait 1");
        Assert.Equal(1.5f, fly.speedMultiplyer);
        // Sprinting at full stick drains about 5 endurance a second, and the range is kept wide
        // for timing.
        Assert.InRange(endurance.Value, 94.4f, 95.6f);

        Play("press Player/SprintAbility Disable");
        Assert.Equal(1f, fly.speedMultiplyer);

        Play("press Player/SprintAbility Enable");
        // At 21 endurance the sprint button stays usable. At 5 the sprint stops itself and the
        // button locks, so the cut-off lies between the two.
        endurance.Value = 21;
        Play("wait 0.02");
        Assert.True(Find<Button>("SprintButton").interactable);
        endurance.Value = 5;
        Play("wait 0.02");
        Assert.False(Ability<SprintAbility>().active);
        Assert.False(Find<Button>("SprintButton").interactable);
    }

    [Fact]
    public void SuperAttackPaysDamagesRewardsAndCoolsDown()
    {
        var endurance = Ability<Endurance>();
        var enemy = GameObject.Find("Enemy").GetComponent<Animal>().GetAbility<Health>();
        var superAttack = Ability<SuperAttackAbility>();
        Assert.False(superAttack.active);
        Play("enter Enemy", "wait 0.02");
        Assert.True(superAttack.active);

        Play("press Player/SuperAttackAbility Act");
        // One Act costs 25 endurance (100→75) and deals 15 damage (100→85), which the enemy bar
        // shows as a fill of 0.85. The button then stays locked while the cooldown runs.
        Assert.Equal(75, endurance.Value);
        Assert.Equal(85, enemy.Value);
        Assert.Equal(0.85f, Find<Image>("EnemyHealthBar").fillAmount, 3);
        Assert.False(Find<Button>("SuperAttackAbilityButton").interactable);

        endurance.Value = 20;
        // With 20 endurance, less than the 25 paid above, and the cooldown still running, Act
        // leaves the enemy untouched.
        superAttack.Act();
        Assert.Equal(85, enemy.Value);

        Play("wait 10");
        Assert.True(Find<Button>("SuperAttackAbilityButton").interactable);
        superAttack.level = 1;
        enemy.Value = 20;
        endurance.Value = 100;
        // At level 1 a single Act takes the enemy from 20 to 0. The kill adds 50 to the starting
        // 1000 and records the predator mission.
        superAttack.Act();
        Assert.Equal(0, enemy.Value);
        Assert.Equal(1050, GameManager.Instance.money);
        Assert.Equal(1, PlayerPrefs.GetInt("mission_KillPredator"));
    }

    [Fact]
    public void BreathDrainsUnderWaterAndSuffocates()
    {
        var water = Ability<WaterStat>();
        var health = Ability<Health>();
        Play("place Player 0 -2 0", "wait 10");
        // Breath starts at 10 and drops about 0.5 a second under water, so 10 s leaves about 5 and
        // 20 s empties it.
        Assert.InRange(water.Value, 4.9f, 5.1f);

        Play("place Player 0 0 0", "wait 0.2");
        Assert.Equal(10, water.Value);

        Play("place Player 0 -2 0", "wait 21");
        Assert.Equal(0, water.Value);
        Assert.Equal(100, health.Value);
        // Health does not fall the moment breath reaches 0, only after some further time under
        // water.
        Play("wait 2");
        Assert.True(health.Value < 100);
    }

    [Fact]
    public void ActivatorsAndDeactivatorsDecideActive()
    {
        var eat = Ability<EatAbility>();
        var button = Find<Button>("EatAbilityButton").gameObject;
        // Adding the same activator twice counts once. One RemoveActivator returns true and turns
        // the ability off, and a second one returns false.
        eat.AddActivator(this);
        eat.AddActivator(this);
        Assert.True(eat.active);
        Assert.True(button.activeSelf);

        // A deactivator outweighs any activator and also hides the ability's button. Removing it
        // restores the active state.
        eat.AddDeactivator(this);
        Assert.False(eat.active);
        Assert.False(button.activeSelf);
        eat.RemoveDeactivator(this);
        Assert.True(eat.active);

        Assert.True(eat.RemoveActivator(this));
        Assert.False(eat.active);
        Assert.False(eat.RemoveActivator(this));
    }
}
