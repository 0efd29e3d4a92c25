/*
 * Exercises player movement, the HUD, enemy waves, each enemy attack, experience and level-ups,
 * and the skills against a freshly loaded SampleScene, advancing the engine by hand with
 * Engine.Step. Frames steps scaled time without waiting, while Real sleeps between steps so
 * behaviour timed by real-time awaits can finish. Get reads private fields through
 * SampleScene.Field, All gathers live components, and Spawn registers enemies with the spawner as
 * if they came from a wave. Time, Input and the scene are static and shared between tests, so the
 * constructor resets them before every test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Both properties read SampleScene again on every access, so after the lose test reloads the
    /// scene they point at the new player and spawner.
    /// </summary>
    Player player => SampleScene.player;
    Spawner spawner => SampleScene.spawner;
    /// <summary>
    /// Read by reflection from the private field; 1000 is the starting value, matching the "Hp
    /// :1000" HUD text.
    /// </summary>
    float Hp => Get<float>(player, "currentHp");

    /// <summary>
    /// xUnit builds a new instance for each Fact, so this runs before every test. The level-up and
    /// lose tests leave timeScale at 0, and tests leave axes or keys held, which would otherwise
    /// leak into the next test.
    /// </summary>
    public GameTests()
    {
        Time.timeScale = 1;
        Input.axes.Clear();
        Input.keys.Clear();
        SampleScene.Register();
        SceneManager.LoadScene("SampleScene");
        // One short frame so the newly loaded scene has run once before the test body starts.
        Engine.Step(0.01f);
    }

    // Frames of scaled time, with no real wait.
    static void Frames(float seconds, float frame = 0.02f)
    {
        // The loop runs while t < seconds, so Frames(1) gives about 50 steps of 0.02; float
        // accumulation can add one extra step.
        for (float t = 0; t < seconds; t += frame) Engine.Step(frame);
    }

    // Frames in real time, for the scripts' awaits, until the condition holds.
    static void Real(float seconds, Func<bool> until = null)
    {
        var clock = Stopwatch.StartNew();
        // Stops at whichever comes first, the time limit or the condition; a null condition counts
        // as false, so the full time runs. The condition is checked before each step, so if it
        // already holds no step is taken.
        while (clock.Elapsed.TotalSeconds < seconds && !(until?.Invoke() ?? false))
        {
            Thread.Sleep(20);
            // Each 20 ms sleep is paired with a 0.02 s step, keeping scaled time roughly level
            // with wall-clock time.
            Engine.Step(0.02f);
        }
    }

    static T Get<T>(object obj, string name) => (T)SampleScene.Field(obj, name).GetValue(obj);

    /// <summary>
    /// A snapshot of the live objects at the time of the call; a list kept from earlier can hold
    /// objects destroyed since then.
    /// </summary>
    static List<T> All<T>() => Engine.Live().Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();

    /// <summary>
    /// Matches the exact Skill type of each prefab in skillList; First throws if no prefab has that
    /// type.
    /// </summary>
    GameObject SkillPrefab(Type type) => Get<List<GameObject>>(GameplayManager.instance, "skillList").First(s => s.GetComponent<Skill>().GetType() == type);

    Enemy Spawn(Enemy prefab, float x, float y)
    {
        // Adding the enemy to livingEnemies lets the wave and death assertions see it like an
        // enemy the spawner made itself.
        var enemy = UnityEngine.Object.Instantiate(prefab, new Vector2(x, y), Quaternion.identity);
        enemy.spawner = spawner;
        spawner.livingEnemies.Add(enemy);
        return enemy;
    }

    // The enemy tests keep the knife from killing their enemy.
    void Unarmed()
    {
        // The knife is the first child of the player's first child (see the knife test). The step
        // lets the deferred Destroy finish.
        UnityEngine.Object.Destroy(player.transform.GetChild(0).GetChild(0).gameObject);
        Engine.Step(0.01f);
    }

    [Fact]
    public void AxesMoveThePlayerAndCameraUntilTheDummyMeetsAWall()
    {
        // With the axis held, one second moves the player about 5 units. The camera follows on x
        // and keeps z at -10. Four more seconds stop the player between 11 and 13 with canMove
        // false, and releasing the axis brings canMove back.
        Input.axes["Horizontal"] = 1;
        Frames(1);
        Assert.InRange(player.transform.position.x, 4.5f, 5.5f);
        Assert.Equal(player.transform.position.x, Camera.main.transform.position.x);
        Assert.Equal(-10, Camera.main.transform.position.z);
        Frames(4);
        Assert.False(player.canMove);
        Assert.InRange(player.transform.position.x, 11, 13);
        Input.axes.Clear();
        Frames(0.1f);
        Assert.True(player.canMove);
    }

    [Fact]
    public void HudShowsHpExpAndTheClock()
    {
        Assert.Equal("Hp :1000", SampleScene.hpText.text);
        Assert.Equal("Exp :0", SampleScene.expText.text);
        player.RecieveDamage(30);
        player.GetExperience(25);
        Assert.Equal("Hp :970", SampleScene.hpText.text);
        Assert.Equal("Exp :25", SampleScene.expText.text);
        // The bars are ratios: 25 experience over a cap of 100 gives 0.25, and 970 hp over 1000
        // gives 0.97.
        Assert.Equal(0.25f, Get<GameObject>(player, "expBar").transform.localScale.x);
        Assert.Equal(0.97f, Get<GameObject>(player, "hpBar").transform.localScale.x);
        // 65 seconds is shown as zero-padded minutes and seconds, "01:05".
        Time.timeSinceLevelLoad = 65;
        Engine.Step(0.01f);
        Assert.Equal("01:05", SampleScene.clock.text);
    }

    [Fact]
    public void WavesComeAtThreeSecondsThenEveryThirtyWithWiderBounds()
    {
        Unarmed();
        // The first wave lands between 2.9 s and 3.1 s with 3 to 5 enemies. After clearing it,
        // none come during the next 29 s. By about 33.5 s the second wave has 6 to 8, and minumum
        // has grown to 9. Half-second frames keep these long runs short.
        Frames(2.9f);
        Assert.Empty(spawner.livingEnemies);
        Frames(0.2f);
        Assert.InRange(spawner.livingEnemies.Count, 3, 5);
        foreach (var enemy in spawner.livingEnemies) UnityEngine.Object.Destroy(enemy.gameObject);
        spawner.livingEnemies.Clear();
        Frames(29, 0.5f);
        Assert.Empty(spawner.livingEnemies);
        Frames(1.5f, 0.5f);
        Assert.InRange(spawner.livingEnemies.Count, 6, 8);
        Assert.Equal(9, Get<int>(spawner, "minumum"));
    }

    [Fact]
    public void WaveTierFollowsMinutesAndTheBossEndsTheWaves()
    {
        Unarmed();
        // At four minutes the next wave uses tier 2. At six minutes a wave brings exactly one
        // Boss, and after it is cleared no wave follows in 31 s.
        Time.timeSinceLevelLoad = 4 * 60;
        Frames(3.1f);
        Assert.Equal(2, Get<int>(spawner, "tier"));
        Time.timeSinceLevelLoad = 6 * 60;
        Frames(30, 0.5f);
        Assert.Single(spawner.livingEnemies.OfType<Boss>());
        foreach (var enemy in spawner.livingEnemies) UnityEngine.Object.Destroy(enemy.gameObject);
        spawner.livingEnemies.Clear();
        Frames(31, 0.5f);
        Assert.Empty(spawner.livingEnemies);
    }

    [Fact]
    public void MeleeEnemyChasesWindsUpHitsAndStaysStunned()
    {
        Unarmed();
        var melee = Spawn(spawner.tier1list.OfType<MeleeEnemy>().First(), 3, 0);
        Frames(0.3f);
        // Spawned 3 units right of the player, the enemy has moved left of 2.5 after 0.3 s.
        Assert.True(melee.transform.position.x < 2.5f);
        // A level-up pause that comes during the wind-up holds the hit until a skill is picked.
        Real(2, () => melee.stunned);
        // Reaching the cap of 100 opens the level-up pause. The hit is held until picking Stomp
        // resumes play; then it deals 5, the enemy stays stunned with its cooldown running, and no
        // second hit lands in the next half second.
        player.GetExperience(100);
        Real(0.5f);
        Assert.Equal(1000, Hp);
        GameplayManager.instance.AddSkill(SkillPrefab(typeof(Stomp)));
        Real(2, () => Hp < 1000);
        Assert.Equal(995, Hp);
        Assert.True(melee.stunned);
        Assert.True(melee.currentAttackCD > 0);
        Real(0.5f);
        Assert.Equal(995, Hp);
    }

    [Fact]
    public void RangedEnemyFiresABulletThatHurtsOnContactOrExpires()
    {
        Unarmed();
        var ranged = Spawn(spawner.tier1list.OfType<RangedEnemy>().First(), 5, 0);
        Real(2, () => All<EnemyProj>().Count > 0);
        var bullet = Assert.Single(All<EnemyProj>());
        // The bullet's up vector points along -x, toward the player at the origin. On contact it
        // deals 5 and is destroyed.
        Assert.True(bullet.transform.up.x < -0.99f);
        Real(2, () => Hp < 1000);
        Assert.Equal(995, Hp);
        Assert.True(bullet == null);
        // Spawned with identity rotation, this bullet flies along +y, away from the player, and is
        // gone within about ten seconds.
        var stray = UnityEngine.Object.Instantiate(Get<GameObject>(ranged, "projectile"), new Vector2(0, 5), Quaternion.identity);
        Frames(10.1f, 0.5f);
        Assert.True(stray == null);
    }

    [Fact]
    public void JumpingEnemyLeapsOntoThePlayerAndHits()
    {
        Unarmed();
        var jumper = Spawn(spawner.tier2list.OfType<JumpingEnemy>().First(), 3, 0);
        // A tier-2 jumper deals 10 and lands within 1.5 units of the player.
        Real(2.5f, () => Hp < 1000);
        Assert.Equal(990, Hp);
        Assert.True(Vector3.Distance(jumper.transform.position, player.transform.position) < 1.5f);
    }

    [Fact]
    public void BossAttackHurtsThePlayerAndItsDeathShowsTheWinPanel()
    {
        Unarmed();
        var boss = Spawn(Get<GameObject>(spawner, "bossGm").GetComponent<Boss>(), 3, 0);
        Real(3, () => Hp < 1000);
        Assert.True(Hp < 1000);
        Assert.False(SampleScene.winPanel.activeSelf);
        // 1000 damage kills the boss, and the win panel is active with no frame in between.
        boss.RecieveDamage(1000);
        Assert.True(SampleScene.winPanel.activeSelf);
    }

    [Fact]
    public void RamColliderHurtsOnEachEntry()
    {
        Unarmed();
        var boss = Spawn(Get<GameObject>(spawner, "bossGm").GetComponent<Boss>(), 1, 0);
        // Stunning the boss keeps its own attacks out of the hp count, so only the ram collider
        // hurts: 1000 to 985, then off and on again to 970.
        boss.stunned = true;
        var ram = Get<GameObject>(boss, "ramCollider");
        Assert.Same(boss.transform, ram.transform.parent);
        ram.SetActive(true);
        Frames(0.1f);
        Assert.Equal(985, Hp);
        ram.SetActive(false);
        Frames(0.1f);
        ram.SetActive(true);
        Frames(0.1f);
        Assert.Equal(970, Hp);
    }

    [Fact]
    public void ExplosionHurtsThenSpreadsToFourPointsOnce()
    {
        var boss = Get<GameObject>(spawner, "bossGm").GetComponent<Boss>();
        // The first explosion at the origin deals 10. Within 1.5 s it makes four smaller clones
        // away from the origin, one at (2.5, 0), none of which spread further. All of them are
        // gone about 1.1 s later.
        UnityEngine.Object.Instantiate(Get<GameObject>(boss, "explosion"), Vector3.zero, Quaternion.identity);
        Frames(0.1f);
        Assert.Equal(990, Hp);
        Real(1.5f, () => All<Explosion>().Count > 1);
        var clones = All<Explosion>().Where(e => e.transform.position.x != 0 || e.transform.position.y != 0).ToList();
        Assert.Equal(4, clones.Count);
        Assert.All(clones, e => Assert.False(e.triggerMore));
        Assert.Contains(clones, e => e.transform.position.x == 2.5f && e.transform.position.y == 0);
        Assert.True(clones[0].transform.localScale.x < 0.5f);
        Frames(1.1f);
        Assert.Empty(All<Explosion>());
    }

    [Fact]
    public void EnemyDiesOnlyBelowZeroDroppingItsOrb()
    {
        // Spawned at (0, 8), the enemy is out of the player's reach. 20 damage turns its green
        // channel to 0 but leaves it alive; one more point kills it, removes it from livingEnemies
        // and drops exactly one orb.
        var melee = Spawn(spawner.tier1list.OfType<MeleeEnemy>().First(), 0, 8);
        Unarmed();
        melee.RecieveDamage(20);
        Assert.Equal(0, melee.GetComponent<SpriteRenderer>().material.color.g);
        Frames(0.05f);
        Assert.True(melee != null);
        Assert.Empty(All<ExperiencePoint>());
        melee.RecieveDamage(1);
        Frames(0.05f);
        Assert.True(melee == null);
        Assert.DoesNotContain(melee, spawner.livingEnemies);
        Assert.Single(All<ExperiencePoint>());
    }

    [Fact]
    public void OrbHomesGrantsExpAndAFullBarLevelsUpWithCarryOver()
    {
        // The orb at 2.5 units starts chasing, then grants 25 experience: 90 + 25 = 115 fills the
        // cap of 100, leaving 15 over. The cap rises to 150, and play pauses with the panel shown.
        player.experience = 90;
        var orb = Get<GameObject>(spawner.tier1list[0], "expPoint");
        UnityEngine.Object.Instantiate(orb, new Vector2(2.5f, 0), Quaternion.identity);
        Frames(0.05f);
        Assert.True(All<ExperiencePoint>()[0].chase);
        Frames(1);
        Assert.Empty(All<ExperiencePoint>());
        Assert.Equal(15, player.experience);
        Assert.Equal(150, player.experienceCap);
        Assert.True(SampleScene.levelUpPanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void LevelUpOffersThreeSkillsAndAPickAddsOrLevelsIt()
    {
        // The panel offers three distinct labels. Picking one that is not the knife adds a second
        // child under the holder and resumes play. Then 150 more experience fills the new cap, and
        // picking an already owned skill raises its level without adding a child.
        player.GetExperience(100);
        Engine.Step(0.01f);
        var labels = SampleScene.levelUpPanel.transform.Cast<Transform>().Select(b => b.GetComponent<TextMeshProUGUI>().text).ToList();
        Assert.Equal(3, labels.Distinct().Count());
        var holder = player.transform.GetChild(0);
        Click(labels.First(l => !l.StartsWith("Knife")));
        Assert.Equal(2, holder.childCount);
        Assert.Equal(1, Time.timeScale);
        Assert.False(SampleScene.levelUpPanel.activeSelf);
        player.GetExperience(150);
        Engine.Step(0.01f);
        Assert.Equal(3, SampleScene.levelUpPanel.transform.childCount);
        var owned = holder.Cast<Transform>().Select(t => t.GetComponent<Skill>()).First(s => Offered(s) != null);
        int level = owned.currentLevel;
        Offered(owned).onClick.Invoke();
        Assert.True(owned.currentLevel > level);
        Assert.Equal(2, holder.childCount);
    }

    // The button labelled with the description of the skill's prefab.
    Button Offered(Skill skill) => SampleScene.levelUpPanel.transform.Cast<Transform>()
        .FirstOrDefault(b => b.GetComponent<TextMeshProUGUI>().text == SkillPrefab(skill.GetType()).GetComponent<Skill>().description)?.GetComponent<Button>();

    void Click(string label)
    {
        // Matches the exact label text; First throws if no button carries it. The step lets the
        // click's effects run.
        SampleScene.levelUpPanel.transform.Cast<Transform>().First(b => b.GetComponent<TextMeshProUGUI>().text == label).GetComponent<Button>().onClick.Invoke();
        Engine.Step(0.01f);
    }

    [Fact]
    public void KnifeFliesToTheEnemyNearestThePlayer()
    {
        var knife = player.transform.GetChild(0).GetChild(0).GetComponent<KnifeThrow>();
        // Cutting the cooldown to 0.1 makes the knife throw within the half second. The enemy 4
        // units away dies, while the one 7 units away is never tinted.
        SampleScene.Field(knife, "currentCD").SetValue(knife, 0.1f);
        var far = Spawn(spawner.tier1list[0], -7, 0);
        var near = Spawn(spawner.tier1list[0], 0, 4);
        Frames(0.5f);
        Assert.True(near == null);
        Assert.True(far != null);
        Assert.Equal(1, far.GetComponent<SpriteRenderer>().material.color.g);
    }

    [Fact]
    public void AxeThrowThrowsMoreAndHarderAxesEachLevel()
    {
        var axe = SkillPrefab(typeof(AxeThrow));
        // Level 1 throws 3 axes of damage 7 that rise and spin, all gone within 1.6 s. Level 2
        // throws 5 of damage 9.
        GameplayManager.instance.AddSkill(axe);
        Engine.Step(0.01f);
        var axes = All<AxeProj>();
        Assert.Equal(3, axes.Count);
        Assert.All(axes, a => Assert.Equal(7, a.damageAmount));
        Frames(0.5f);
        Assert.All(axes, a => Assert.True(a.transform.position.y > 0.5f && a.transform.rotation.eulerAngles.z > 0));
        Frames(1.1f);
        Assert.Empty(All<AxeProj>());
        GameplayManager.instance.AddSkill(axe);
        Frames(2);
        axes = All<AxeProj>();
        Assert.Equal(5, axes.Count);
        Assert.All(axes, a => Assert.Equal(9, a.damageAmount));
    }

    [Fact]
    public void FireShieldSpinsARingThatHurtsGrowsPerLevelAndEnlargesOnU()
    {
        Unarmed();
        var prefab = SkillPrefab(typeof(FireShield));
        GameplayManager.instance.AddSkill(prefab);
        Engine.Step(0.01f);
        // With the knife destroyed, the shield is the holder's only child. Its three elements
        // orbit at radius 2.5 and hurt an enemy placed on one of them; level 2 makes four.
        var shield = player.transform.GetChild(0).GetChild(0);
        var elements = All<FireElementProj>();
        Assert.Equal(3, elements.Count);
        var first = elements[0].transform.position;
        Assert.Equal(2.5f, Vector3.Distance(first, player.transform.position), 3);
        Frames(0.5f);
        Assert.NotEqual(first.x, elements[0].transform.position.x);
        Assert.Equal(2.5f, Vector3.Distance(elements[0].transform.position, player.transform.position), 3);
        var enemy = Spawn(spawner.tier1list[0], elements[0].transform.position.x, elements[0].transform.position.y);
        Frames(0.05f);
        Assert.Equal(0, enemy.GetComponent<SpriteRenderer>().material.color.g);
        GameplayManager.instance.AddSkill(prefab);
        Engine.Step(0.01f);
        Assert.Equal(4, All<FireElementProj>().Count);
        // The key stays in Input.keys, yet after growing past 1.9 and shrinking back under 1.1,
        // the shield stays small for the next two seconds.
        Input.keys.Add("u");
        Frames(1);
        Assert.True(shield.localScale.x > 1.9f);
        Frames(1);
        Assert.True(shield.localScale.x < 1.1f);
        Frames(2);
        Assert.True(shield.localScale.x < 1.1f);
    }

    [Fact]
    public void StompLiftsAndDropsThePlayerThenAShockwaveHurtsAndClearsBullets()
    {
        GameplayManager.instance.AddSkill(SkillPrefab(typeof(Stomp)));
        Unarmed();
        Engine.Step(0.01f);
        var enemy = Spawn(spawner.tier1list[0], 1.5f, 0);
        enemy.stunned = true;
        // Holding "p" lifts the player to a height between 0.5 and 1 and blocks movement, then
        // drops them to 0 and leaves one shockwave of damage 20.
        Input.keys.Add("p");
        Frames(0.3f);
        Input.keys.Clear();
        Assert.InRange(player.transform.position.z, 0.5f, 1);
        Assert.False(player.canMove);
        Frames(0.3f);
        Assert.Equal(0, player.transform.position.z, 3);
        var wave = Assert.Single(All<Shockwave>());
        Assert.Equal(20, wave.damageAmount);
        // Rotated 180 degrees, this bullet heads straight at the player, but the wave destroys it
        // before it can hit, so hp stays 1000. The stunned enemy 1.5 units away dies, the wave
        // reaches about scale 2, and it is gone 0.6 s later.
        var bullet = UnityEngine.Object.Instantiate(Get<GameObject>(spawner.tier1list.OfType<RangedEnemy>().First(), "projectile"), new Vector2(0, 1), Quaternion.Euler(0, 0, 180));
        Frames(0.1f);
        Assert.True(bullet == null);
        Assert.Equal(1000, Hp);
        Frames(0.4f);
        Assert.True(enemy == null);
        Assert.InRange(wave.transform.localScale.x, 1.8f, 2.2f);
        Frames(0.6f);
        Assert.True(wave == null);
    }

    [Fact]
    public void LosingShowsThePanelAndRestartLoadsAFreshScene()
    {
        var oldPlayer = player;
        // Five seconds let the first wave arrive, so the empty livingEnemies after restart shows
        // that the reload cleared it. 1001 damage kills the player, shows the lose panel and stops
        // time. The panel's first button reloads the scene, which restores hp, timeScale and the
        // three-second first wave.
        Frames(5);
        player.RecieveDamage(1001);
        Assert.True(SampleScene.losePanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        SampleScene.losePanel.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Engine.Step(0.01f);
        Assert.True(oldPlayer == null);
        Assert.Same(SampleScene.player, Player.instance);
        Assert.Equal("Hp :1000", SampleScene.hpText.text);
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(spawner.livingEnemies);
        Assert.False(SampleScene.losePanel.activeSelf);
        Frames(3.1f);
        Assert.NotEmpty(spawner.livingEnemies);
    }
}
