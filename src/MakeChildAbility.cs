/*
 * Breeding ability. When the player's trigger touches a Home while an eligible ally female exists,
 * Home becomes an activator, and acting runs a coroutine that fades the screen, spawns child bots,
 * consumes the female and pays money. Young children sit in the childs list and act as
 * deactivators of this ability until feeding grows them up or starvation kills them. Grown
 * children are saved in PlayerPrefs as a count plus per-index position strings, then reloaded and
 * regrown on start. AbilityStart must run first, because it creates the lists and caches
 * GetAllysAbility and MoveAbility.
 */
using System.Collections.Generic;
using UnityEngine;

public class MakeChildAbility : ActiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public GameObject effectCamera;
    private GetAllysAbility getAllysAbility;
    private MoveAbility moveAbility;
    private Transform home;

    private List<ChildAbility> childs;
    private List<GrownChild> grownChilds;
    public int childsPerBirth = 1;
    private int feedTimes;
    public int childsCount;

    public StatBar childsTimerBar;

    /// <summary>
    /// Pairs a grown child with a position copied when it was recorded, so the saved position does
    /// not follow the child as it moves.
    /// </summary>
    public class GrownChild
    {
        public ChildAbility child;
        public Vector3 position;
        public GrownChild(ChildAbility _child, Vector3 _position)
        {
            child = _child;
            position = _position;
        }
    }


    #region create a child
    public override void AbilityStart()
    {
        base.AbilityStart();
        // Scene index 0 skips all setup, leaving the lists and cached abilities unset.
        if (Application.loadedLevel == 0)
            return;

        childs = new List<ChildAbility>();
        grownChilds = new List<GrownChild>();

        triggerCollider.itemCheckers.Add(this);
        getAllysAbility = GetAbility<GetAllysAbility>();
        moveAbility = GetAbility<MoveAbility>();

        childsCount = PlayerPrefs.GetInt("childsCount");
        // Saved young children are recreated without a mother and scattered on XZ. ForceStart is
        // called only after all of them have spawned.
        for (int i = 0; i < childsCount; i++)
        {
            ChildAbility child = MakeChild(null);
            child.animal.transform.position = child.animal.transform.position.RandomizeXZ(1f);

        }
        foreach (var c in childs)
            c.ForceStart();

        LoadGrownsChilds();
        // Children restored from a save are grown up immediately instead of waiting for feeding.
        if (childs.Count > 0)
        {
            StartGrowUp();
        }
    }

    public override void Act()
    {
        base.Act();

        // Home is read from the first activator, which CheckItem adds as the Home GameObject.
        home = (activators[0] as GameObject).transform;

        // Flagged allies and allies that are children are dropped first. One of the remaining
        // active allies is then picked at random as the mother.
        getAllysAbility.allies.RemoveAll(o => o.iFuckedWithYou || o.GetAbility<ChildAbility>() != null);
        var item = getAllysAbility.allies.FindAll(o => o.gameObject.activeSelf).RandomItem();

        if (item == null || home == null)
        {
            ClearActivators();
            return;
        }

        // The mother is moved onto Home. Adding this ability as an activator keeps it active
        // during the coroutine, which clears all activators when it finishes.
        item.animal.transform.position = home.position;

        AddActivator(this);
        StartCoroutine(MakeChildCoroutine(item));
    }
    #endregion

    public override bool CheckItem(GameObject item)
    {
        // Home becomes an activator only if at least one ally is present, active, unflagged and
        // not a child. Mission progress is counted each time that happens, and the method always
        // returns false.
        if (item.CompareTag("Home") && getAllysAbility.allies.Count > 0)
        {
            bool activateHome = false;
            foreach (var ally in getAllysAbility.allies)
            {
                var allyA = ally.GetAbility<AllyAbility>();
                var childA = ally.GetAbility<ChildAbility>();

                if (allyA == null || allyA.iFuckedWithYou || !allyA.gameObject.activeSelf || childA != null)
                    continue;

                activateHome = true;
                break;
            }
            if (activateHome)
            {
                Mission.Progress(TaskType.MoveFemaleToHome, 1);
                AddActivator(item);
            }
        }
        return false;
    }

    public void Restart()
    {
        // Only the saved counts are zeroed. Any leftover grownChild_ strings are not read, because
        // LoadGrownsChilds stops at the saved count.
        PlayerPrefs.SetInt("alliesCount", 0);
        PlayerPrefs.SetInt("childsCount", 0);
        PlayerPrefs.SetInt("grownChildsCount", 0);
    }

    public override void UncheckItem(GameObject item)
    {
        base.UncheckItem(item);
        if (item.CompareTag("Home"))
        {
            RemoveActivator(item);
        }
    }

    private System.Collections.IEnumerator MakeChildCoroutine(AllyAbility female)
    {
        // The player turns to face the mother on the XZ plane. Player movement and the mother are
        // frozen, and her pathfinding targets the player for the scene.
        animal.transform.LookAt(female.transform.position.XZ(animal.transform.position));
        moveAbility.AddDeactivator(this);
        button.gameObject.SetActive(false);
        female.GetAbility<PathFindAbility>().target = animal.transform;
        female.AddDeactivator(this);
        effectCamera.SetActive(true);

        Instantiate(GamePrefabs.Instance.makeChildParticles, female.animal.transform.position, Quaternion.identity);

        // Sequence: two seconds of particles, a one-second fade to black, four seconds under the
        // fade, then a fade back in.
        float time = Time.time + 2;
        while (time > Time.time)
            yield return 0;
        UIController.Instance.FadeTo(Color.black, 1f, true);

        yield return new WaitForSeconds(4);

        UIController.Instance.FadeTo(new Color(0, 0, 0, 0), 1f, false);


        int childsCount = Random.Range(1, childsPerBirth);
        for (int i = 0; i < childsCount + 1; i++)
            MakeChild(female);

        // The mother is consumed: she is removed from the ally list, and the persisted allies
        // count is decremented and saved.
        if (female != null)
        {
            getAllysAbility.allies.Remove(female);
            getAllysAbility.alliesCount--;
            PlayerPrefs.SetInt("alliesCount", getAllysAbility.alliesCount);
        }

        LANRIDOR.GameManager.Instance.AddMoney(100);

        moveAbility.RemoveDeactivator(this);

        // Removing activators until none remain releases both Home and the self-activator added in
        // Act.
        while (activators.Count > 0)
            RemoveActivator(activators[0]);

        effectCamera.SetActive(false);

        childsTimerBar.gameObject.SetActive(true);

        Mission.Progress(TaskType.MakeAChild, 1);
    }

    public void LoadGrownsChilds()
    {
        // Each saved string is parsed back from the Vector3 ToString form written by AddGrownChild
        // and RemoveGrownChild. The restored child is tracked in both childs and grownChilds.
        int count = PlayerPrefs.GetInt("grownChildsCount");
        for (int i = 0; i < count; i++)
        {
            string pos = PlayerPrefs.GetString("grownChild_" + i);
            Vector3 position = VectorExtensions.Vector3FromString(pos);
            ChildAbility child = MakeChild(null);
            child.ForceStart();
            child.animal.transform.position = position;

            GrownChild grown = new GrownChild(child, position);
            grownChilds.Add(grown);

            child.GrowUp();
        }
    }

    public void AddGrownChild(ChildAbility grownChild)
    {
        int count = PlayerPrefs.GetInt("grownChildsCount");
        GrownChild grown = new GrownChild(grownChild, grownChild.animal.transform.position);
        grownChilds.Add(grown);
        PlayerPrefs.SetInt("grownChildsCount", count + 1);
        // The whole position list is rewritten, so saved indices run contiguously from 0.
        for (int i = 0; i < grownChilds.Count; i++)
        {
            PlayerPrefs.SetString("grownChild_" + i, grownChilds[i].position.ToString());
        }
    }

    public void RemoveGrownChild(ChildAbility grownChild)
    {
        for (int i = 0; i < grownChilds.Count; i++)
        {
            if (grownChilds[i].child == grownChild)
            {
                grownChilds.RemoveAt(i);
                break;
            }
        }

        // The saved count follows the list after removal. Entries shift down by one, and the old
        // last index falls outside the count, so it is not read back.
        PlayerPrefs.SetInt("grownChildsCount", grownChilds.Count);
        for (int i = 0; i < grownChilds.Count; i++)
        {
            PlayerPrefs.SetString("grownChild_" + i, grownChilds[i].position.ToString());
        }
    }

    private ChildAbility MakeChild(AllyAbility female)
    {
        // Spawns a child bot within 1 unit of the player on XZ, raised 0.1 above the ground, and
        // links it to home, the optional mother and this parent. Each child becomes a deactivator,
        // so this ability stays inactive while young children exist.
        var gameObject = Instantiate(
            GamePrefabs.Instance.childBot,
            animal.transform.position.RandomizeXZ(1f) + Vector3.up * 0.1f,
            Quaternion.identity);

        Animal childAnimal = gameObject.GetComponent<Animal>();
        ChildAbility childAbility = childAnimal.GetAbility<ChildAbility>();
        childs.Add(childAbility);
        childAbility.home = home;

        if (female != null)
            childAbility.parentFemale = female.animal;

        childAbility.parent = this;
        AddDeactivator(childAbility);
        return childAbility;
    }

    public void Fed()
    {
        // Every feeding resets each child's birth time. On the third feeding, feedTimes goes from
        // 2 to 3, so all children grow up and the counter resets to 0.
        feedTimes++;
        foreach (var c in childs)
            c.childsBirthTime = Time.time;

        if (feedTimes > 2)
        {
            feedTimes = 0;
            AllGrowUp();
        }
    }

    public void AllGrowUp()
    {
        // Each child is saved as grown at its current position before the young list is cleared.
        foreach (var c in childs)
        {
            c.GrowUp();
            AddGrownChild(c);
        }
        childs.Clear();

        Mission.Progress(TaskType.GrowAChild, 1);
        childsTimerBar.gameObject.SetActive(false);
    }

    public void StartGrowUp()
    {
        // Unlike AllGrowUp, nothing is written to the grown save here. Children not already listed
        // in grownChilds are made allies of the player.
        foreach (var child in childs)
        {
            child.GrowUp();
            var ally = child.GetAbility<AllyAbility>();
            if (ally != null)
            {
                ally.ForceStart();
                if (!grownChilds.Exists(o => o.child == child))
                {
                    ally.SetAlly(animal);
                    getAllysAbility.allies.Add(ally);
                }
            }
        }
        childs.Clear();
        childsTimerBar.gameObject.SetActive(false);
    }

    public void AllDie()
    {
        // Requires at least one child whose mother is set. The first child's mother is removed
        // from the allies and destroyed together with all the children.
        getAllysAbility.allies.Remove(childs[0].parentFemale.GetAbility<AllyAbility>());

        Destroy(childs[0].parentFemale.gameObject);
        foreach (var c in childs)
        {
            RemoveDeactivator(c);
            // Each child is released as a deactivator, then damaged, then its map mark and object
            // are destroyed.
            c.animal.GetAbility<Health>().ApplyDamage(100000, true, true);
            Destroy(c.animal.mapMark);
            Destroy(c.gameObject);
        }

        // Mission mode keeps a separate child count key. The save is flushed at the end of this
        // method.
        if (MissionManager.Instance.missionMode)
            PlayerPrefs.SetInt("mission_childsCount", 0);
        else
            PlayerPrefs.SetInt("childsCount", 0);
        childs.Clear();

        LANRIDOR.GameManager.Instance.ShowInfo("All your childs starved to death.");
        MissionManager.Instance.Reset();

        childsTimerBar.gameObject.SetActive(false);
        ClearActivators();
        PlayerPrefs.Save();
    }
}
