using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// What every enemy kind does through Enemy and AdvancedEnemy: patrol, spot, hit, shields, death,
// drop and kill count, met in the levels that hold them.
public class EnemyTest : GameTest
{
	// A blow from the player, as his weapons deal it.
	static void Hit(Enemy enemy, Weapons weapon, int damage)
	{
		Hit(enemy, weapon, damage, WeaponHitOrigin.PLAYER);
	}

	static void Hit(Enemy enemy, Weapons weapon, int damage, WeaponHitOrigin origin)
	{
		PlayerManager.GetInstance().targetManager.HitElement(enemy.gameObject, Vector3.right, enemy.transform.position + Vector3.up * 0.5f, damage, weapon, origin);
	}

	static double KillAchievementProgress()
	{
		LocalAchievement a = Array.Find(StaticLoader.GetInstance().GetSaveData().achievements, x => x.id == Achievements.LOT_OF_ENEMIES);
		return a == null ? 0 : a.percentCompleted;
	}

	// The test level's enemy walks its zone; the player goes up to it and strikes with the axe: it
	// dies, leaves its SeY where it fell, one kill in the level's stats and toward the many-enemies
	// achievement in the save slot.
	[Fact]
	public void TheLevelsEnemyPatrolsThenFallsToTheAxe()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		Picanno picanno = Find<Picanno>();
		GameObject drop = picanno.drops[0].drop;
		float x = picanno.transform.position.x;
		Seconds(0.3f);
		Assert.NotEqual(x, picanno.transform.position.x, 1);
		Assert.True(picanno.allowedRect.Contains(picanno.transform.position));

		player.controller.transform.position = new Vector3(picanno.transform.position.x - 2f, 0.1f, 0f);
		Press(KeyCode.D, 3);
		x = picanno.transform.position.x;
		Press(KeyCode.Mouse0);
		Frames(20);
		Assert.True(picanno == null);
		Assert.True(drop.active);
		Assert.Equal(x, drop.transform.position.x, 0);
		Assert.Equal(1, SceneInfo.GetInstance().killCount);
		Assert.Equal(100.0 / 999, KillAchievementProgress(), 4);
	}

	// A player who stands in the way of the test level's enemy is hurt by it.
	[Fact]
	public void TheLevelsEnemyHurtsThePlayerInItsWay()
	{
		PlayerManager player = PlayAt(37f);
		Assert.True(RunUntil(() => player.health < 4, 300));
	}

	// Each level past the test level's holds its own kinds past the NPC. Each kind goes down to the
	// player's blows there (a hammer first takes the shields off), leaves its SeY where it fell and
	// counts one kill: with the test level's enemy, as many as the level end counts against.
	[Theory]
	[InlineData(LevelNames.WLD1_LVL4)]
	[InlineData(LevelNames.WLD1_LVL5)]
	[InlineData(LevelNames.WLD1_LVL6)]
	[InlineData(LevelNames.WLD1_LVL7)]
	public void EveryKindInTheLevelsDiesDropsItsSeYAndCountsOneKill(LevelNames level)
	{
		PlayerManager player = PlayAt(0f, level);
		int kills = 0;
		foreach (Enemy enemy in UnityEngine.Object.FindObjectsOfType(typeof(Enemy)))
		{
			GameObject drop = enemy.drops.Length > 0 ? enemy.drops[0].drop : null;
			player.controller.transform.position = new Vector3(enemy.transform.position.x - 3f, 0.1f, 0f);
			Frames(1);
			Vector3 place = enemy.transform.position;
			Hit(enemy, Weapons.HAMMER, 100);
			Hit(enemy, Weapons.AXE, 100);
			Hit(enemy, Weapons.AXE, 100);
			Frames(40);
			if (!(enemy is Seaweed))
			{
				kills++;
				Assert.True(enemy == null, place + " is still there");
				Assert.True(drop.active, place + " dropped nothing");
				Assert.Equal(place.x, drop.transform.position.x, 1);
			}
		}
		Levels.LevelDescription description = StaticLoader.GetInstance().levels.descriptions[(int)level];
		Assert.True(kills >= 6);
		Assert.Equal(description.enemyCount, kills);
		Assert.Equal(description.enemyCount, SceneInfo.GetInstance().killCount);
		Assert.Equal(kills * 100.0 / 999, KillAchievementProgress(), 4);
	}

	// A blow costs its damage, then for a moment (the hit clip) no blow counts; a weapon the enemy
	// is not hurt by and a blow from another enemy do nothing. A blow from behind turns it on the
	// player.
	[Fact]
	public void BlowsCostHealthOutsideTheCooldownAndSpotThePlayer()
	{
		PlayerManager player = PlayAt(0f, LevelNames.WLD1_LVL4);
		Spider spider = Array.Find((Spider[])UnityEngine.Object.FindObjectsOfType(typeof(Spider)), s => !s.kamikaze);
		player.controller.transform.position = spider.transform.position + new Vector3(-5f, -0.4f, 0f);
		Frames(5);
		Assert.False(spider.isPlayerSpotted);

		Hit(spider, Weapons.AXE, 1);
		Assert.Equal(3, spider.health);
		Assert.True(spider.isPlayerSpotted);
		Hit(spider, Weapons.AXE, 1);
		Assert.Equal(3, spider.health);

		Seconds(spider.hitCoolDownTime + 0.05f);
		Hit(spider, Weapons.TORPEDO, 1);
		Hit(spider, Weapons.AXE, 1, WeaponHitOrigin.ENEMY);
		Assert.Equal(3, spider.health);
		Hit(spider, Weapons.AXE, 1);
		Assert.Equal(2, spider.health);
	}

	// The player's mistake: the axe on a shield does nothing. Only a hammer blow takes the shields
	// off (it does no damage itself): they fly away, their danger zones go, the enemy turns to
	// black matter and the axe hurts it from then on.
	[Fact]
	public void ShieldsComeOffOnlyToTheHammer()
	{
		BlobBouclier blob = PlayBeside<BlobBouclier>(LevelNames.WLD1_LVL5, -10f);
		NoiraudeCarapace carapace = Find<NoiraudeCarapace>();
		GameObject blobShield = blob.shields[0];
		GameObject shell = carapace.shieldsDangerZones[0];
		Frames(2);

		Hit(blob, Weapons.AXE, 1);
		Hit(carapace, Weapons.SHURIKEN, 1);
		Assert.True(blob.isShielded);
		Assert.Equal(4, blob.health);
		Assert.Equal(4, carapace.health);

		Hit(blob, Weapons.HAMMER, 1);
		Hit(carapace, Weapons.HAMMER_ZONE, 1);
		Frames(1);
		Assert.False(blob.isShielded);
		Assert.Equal(4, blob.health);
		Assert.False(blobShield.transform.IsChildOf(blob.transform));
		Assert.Equal(LayerMask.NameToLayer("FallingEnnemy"), blobShield.layer);
		Assert.False(blob.hairDZ.active);
		Assert.Equal(ElementMaterial.BlackMatter, blob.material);
		Assert.True(shell == null);
		Assert.Equal(ElementMaterial.BlackMatter, carapace.material);

		Hit(blob, Weapons.AXE, 1);
		Hit(carapace, Weapons.SHURIKEN, 1);
		Assert.Equal(3, blob.health);
		Assert.Equal(3, carapace.health);
	}

	// An enemy sees the player within its sight only ahead of it; once spotted he is kept for at
	// least three seconds, then lost when out of sight.
	[Fact]
	public void SpotsThePlayerAheadAndLosesHimOutOfSight()
	{
		PicPic pic = PlayBeside<PicPic>(LevelNames.WLD1_LVL6, -4f);
		PlayerManager player = PlayerManager.GetInstance();
		Frames(10);
		Assert.False(pic.isPlayerSpotted);

		player.controller.transform.position = new Vector3(pic.transform.position.x + 3f, 0.1f, 0f);
		Frames(2);
		Assert.True(pic.isPlayerSpotted);

		player.controller.transform.position = new Vector3(pic.transform.position.x + 11f, 0.1f, 0f);
		Seconds(2.5f);
		Assert.True(pic.isPlayerSpotted);
		Seconds(0.6f);
		Assert.False(pic.isPlayerSpotted);
	}

	// The test level's enemy goes to one edge of its zone, turns and walks to the other, never out.
	[Fact]
	public void PatrolTurnsAtTheEdgesOfItsZone()
	{
		PlayAt(0f);
		Picanno picanno = Find<Picanno>();
		Rect zone = picanno.allowedRect;
		float left = picanno.transform.position.x;
		float right = left;
		for (int i = 0; i < 480; i++)
		{
			Frames(1);
			left = Mathf.Min(left, picanno.transform.position.x);
			right = Mathf.Max(right, picanno.transform.position.x);
		}
		Assert.InRange(right, zone.xMax - 0.2f, zone.xMax + 0.05f);
		Assert.InRange(left, zone.xMin - 0.05f, zone.xMin + 0.2f);
	}

	// An octopus that sees the player rises to the top of its zone and stays there a moment: it
	// does not shoot past the top.
	[Fact]
	public void RisingEnemyStopsAtTheTopOfItsZone()
	{
		Octopus octopus = PlayBeside<Octopus>(LevelNames.WLD1_LVL7, 2f);
		float top = 0f;
		for (int i = 0; i < 400; i++)
		{
			Frames(1);
			top = Mathf.Max(top, octopus.transform.position.y);
		}
		Assert.InRange(top, octopus.allowedRect.yMax - 0.2f, octopus.allowedRect.yMax + 0.05f);
	}

	// An advanced enemy that spots the player pauses, comes at him, steps back and lunges: its
	// weapon hurts only during the lunge (its body's danger zone is off here).
	[Fact]
	public void AdvancedEnemyWindsUpThenItsWeaponHurtsDuringTheLunge()
	{
		Ashigaru ashigaru = PlayBeside<Ashigaru>(LevelNames.WLD1_LVL4, 4f);
		PlayerManager player = PlayerManager.GetInstance();
		ashigaru.possibleMoves = new AdvancedEnemy.STATUS[] { AdvancedEnemy.STATUS.PREPARE_ATTACK };
		ashigaru.dangerZones[0].active = false;
		bool weaponOut = false;
		int framesBeforeWeapon = 0;
		for (int i = 0; i < 240 && player.health == 4; i++)
		{
			Frames(1);
			if (ashigaru.weaponDZ.active)
			{
				weaponOut = true;
			}
			else if (!weaponOut)
			{
				framesBeforeWeapon++;
			}
		}
		Assert.True(weaponOut);
		Assert.True(framesBeforeWeapon > 60);
		Assert.Equal(3, player.health);
		Seconds(1f);
		Assert.False(ashigaru.weaponDZ.active);
	}

	// A noiraude starts harmless, its lethal particles off; out of its zone it pauses, then moves
	// again.
	[Fact]
	public void NoiraudeStartsHarmlessAndPausesOnlyAWhileOutOfItsZone()
	{
		Noiraude noiraude = PlayBeside<Noiraude>(LevelNames.WLD1_LVL6, -12f);
		Assert.False(noiraude.lethalParticles.emit);
		noiraude.SendMessage("OnGoingOutOfBounds");
		Seconds(0.5f);
		Assert.True(noiraude._animation["idle_pause"].enabled);
		Seconds(2.5f);
		Assert.True(noiraude._animation["idle_move"].enabled);
		Assert.False(noiraude._animation["idle_pause"].enabled);
	}

	// A carapace set to go to a place first (a copy of the level's, given one) gets there, though
	// it loses the player it saw on the way.
	[Fact]
	public void CarapaceGetsToItsPlaceThoughItLosesThePlayer()
	{
		NoiraudeCarapace first = PlayBeside<NoiraudeCarapace>(LevelNames.WLD1_LVL5, 3f);
		first.targetPosition = new GameObject("CarapacePlace").transform;
		first.targetPosition.position = first.transform.position + Vector3.up * 12f;
		NoiraudeCarapace carapace = UnityEngine.Object.Instantiate(first);
		first.gameObject.active = false;
		Frames(2);
		Assert.True(carapace.isPlayerSpotted);
		float highest = 0f;
		for (int i = 0; i < 32; i++)
		{
			Seconds(0.25f);
			highest = Mathf.Max(highest, carapace.transform.position.y);
		}
		Assert.True(highest > first.targetPosition.position.y - 0.5f);
		Assert.False(carapace.isPlayerSpotted);
	}
}
