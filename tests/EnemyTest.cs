using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// What every enemy kind does through Enemy and AdvancedEnemy: patrol, spot, hit, shields, death,
// drop and kill count.
public class EnemyTest : GameTest
{
	static readonly Type[] Kinds =
	{
		typeof(Ashigaru), typeof(Samourai), typeof(KokeshiShuriken), typeof(Spider), typeof(Bat), typeof(BlobBomb),
		typeof(BlobBouclier), typeof(BlobCostaud), typeof(Chenille), typeof(HorizontalOctopus), typeof(Mosquito), typeof(Noiraude),
		typeof(NoiraudeCarapace), typeof(NoiraudeSpitter), typeof(NoireaudeSamourai), typeof(Octopus), typeof(PicAttrap), typeof(PicPic),
		typeof(Picanno), typeof(PoisonSpider), typeof(Reactor), typeof(NoiraudeMine)
	};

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
	// dies, one kill in the level's stats and toward the many-enemies achievement in the save slot.
	[Fact]
	public void TheLevelsEnemyPatrolsThenFallsToTheAxe()
	{
		PlayerManager player = PlayLevel(LevelNames.WLD1_LVL1);
		Picanno picanno = Find<Picanno>();
		float x = picanno.transform.position.x;
		Seconds(0.3f);
		Assert.NotEqual(x, picanno.transform.position.x, 1);
		Assert.True(picanno.allowedRect.Contains(picanno.transform.position));

		player.controller.transform.position = new Vector3(picanno.transform.position.x - 2f, 0.1f, 0f);
		Press(KeyCode.D, 3);
		Press(KeyCode.Mouse0);
		Frames(20);
		Assert.True(picanno == null);
		Assert.Equal(1, SceneInfo.GetInstance().killCount);
		Assert.Equal(100.0 / 999, KillAchievementProgress(), 4);
	}

	// Each kind goes down to the player's blows (a hammer first takes the shields off), leaves its
	// SeY where it fell and counts one kill; blows on the dead count nothing more.
	[Fact]
	public void EveryKindDiesDropsItsSeYAndCountsOneKill()
	{
		PlayAt(101f);
		Scenes.PlaceArena();
		List<Enemy> enemies = new List<Enemy>();
		for (int i = 0; i < Kinds.Length; i++)
		{
			enemies.Add(Scenes.PlaceEnemy(Kinds[i], new Vector3(106f + 1.5f * i, 0.5f, 0f)));
		}
		Frames(2);
		List<Vector3> places = new List<Vector3>();
		foreach (Enemy e in enemies)
		{
			places.Add(e.transform.position);
			Hit(e, Weapons.HAMMER, 100);
			Hit(e, Weapons.AXE, 100);
			Hit(e, Weapons.AXE, 100);
		}
		Frames(40);
		for (int i = 0; i < enemies.Count; i++)
		{
			Assert.True(enemies[i] == null, Kinds[i].Name + " is still there");
			GameObject drop = GameObject.Find(Kinds[i].Name + "Drop");
			Assert.True(drop.active, Kinds[i].Name + " dropped nothing");
			Assert.Equal(places[i].x, drop.transform.position.x, 1);
		}
		Assert.Equal(Kinds.Length, SceneInfo.GetInstance().killCount);
		Assert.Equal(Kinds.Length * 100.0 / 999, KillAchievementProgress(), 4);
	}

	// A blow costs its damage, then for a moment (the hit clip) no blow counts; a weapon the enemy
	// is not hurt by and a blow from another enemy do nothing. A blow from behind turns it on the
	// player.
	[Fact]
	public void BlowsCostHealthOutsideTheCooldownAndSpotThePlayer()
	{
		PlayAt(110f);
		Scenes.PlaceArena();
		Spider spider = Scenes.PlaceEnemy<Spider>(new Vector3(114f, 0.5f, 0f));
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
		PlayAt(101f);
		Scenes.PlaceArena();
		BlobBouclier blob = Scenes.PlaceEnemy<BlobBouclier>(new Vector3(112f, 0.5f, 0f));
		NoiraudeCarapace carapace = Scenes.PlaceEnemy<NoiraudeCarapace>(new Vector3(120f, 1f, 0f));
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
		PlayerManager player = PlayAt(110f);
		Scenes.PlaceArena();
		PicPic pic = Scenes.PlaceEnemy<PicPic>(new Vector3(114f, 0.5f, 0f));
		Frames(10);
		Assert.False(pic.isPlayerSpotted);

		player.controller.transform.position = new Vector3(117f, 0.1f, 0f);
		Frames(2);
		Assert.True(pic.isPlayerSpotted);

		player.controller.transform.position = new Vector3(125f, 0.1f, 0f);
		Seconds(2.5f);
		Assert.True(pic.isPlayerSpotted);
		Seconds(0.6f);
		Assert.False(pic.isPlayerSpotted);
	}

	// A patrol goes to one edge of its zone, turns and walks to the other, never out.
	[Fact]
	public void PatrolTurnsAtTheEdgesOfItsZone()
	{
		PlayAt(101f);
		Scenes.PlaceArena();
		Picanno picanno = Scenes.PlaceEnemy<Picanno>(new Vector3(113f, 0.5f, 0f));
		picanno.allowedRect = new Rect(112f, -1f, 2f, 8f);
		float left = 113f;
		float right = 113f;
		for (int i = 0; i < 200; i++)
		{
			Frames(1);
			left = Mathf.Min(left, picanno.transform.position.x);
			right = Mathf.Max(right, picanno.transform.position.x);
		}
		Assert.InRange(right, 113.8f, 114.05f);
		Assert.InRange(left, 111.95f, 112.2f);
	}

	// An octopus that sees the player rises to the top of its zone and stays there a moment: it
	// does not shoot past the top.
	[Fact]
	public void RisingEnemyStopsAtTheTopOfItsZone()
	{
		PlayAt(116f);
		Scenes.PlaceArena();
		Octopus octopus = Scenes.PlaceEnemy<Octopus>(new Vector3(114f, 0.5f, 0f));
		octopus.allowedRect = new Rect(110f, 0f, 8f, 3f);
		float top = 0f;
		for (int i = 0; i < 150; i++)
		{
			Frames(1);
			top = Mathf.Max(top, octopus.transform.position.y);
		}
		Assert.InRange(top, 2.8f, 3.05f);
	}

	// Kills made since the last checkpoint are taken back when the player comes back to it; those
	// made before passing a checkpoint are kept.
	[Fact]
	public void KillsSinceTheLastCheckpointAreTakenBackOnRespawn()
	{
		PlayAt(101f);
		Scenes.PlaceArena();
		CheckPoint checkpoint = LevelLoader.GetInstance().GetCurrentLevel().checkpoints[0];
		PicPic first = Scenes.PlaceEnemy<PicPic>(new Vector3(112f, 0.5f, 0f));
		PicPic second = Scenes.PlaceEnemy<PicPic>(new Vector3(116f, 0.5f, 0f));
		checkpoint.elements = new Element[] { first, second };
		first.checkpoint = checkpoint;
		second.checkpoint = checkpoint;
		second.checkpointId = 1;
		Frames(2);

		Hit(first, Weapons.AXE, 100);
		Assert.Equal(1, SceneInfo.GetInstance().killCount);
		SceneInfo.GetInstance().RestoreCheckpoints();
		Assert.Equal(0, SceneInfo.GetInstance().killCount);

		Hit(second, Weapons.AXE, 100);
		SceneInfo.GetInstance().OnCheckpointPassed(checkpoint);
		SceneInfo.GetInstance().RestoreCheckpoints();
		Assert.Equal(1, SceneInfo.GetInstance().killCount);
	}

	// An enemy kept by a respawner comes back where it stood, a while after each death.
	[Fact]
	public void RespawnerBringsTheEnemyBack()
	{
		PlayAt(101f);
		Scenes.PlaceArena();
		Respawner respawner = Scenes.PlaceRespawner<PicPic>(new Vector3(114f, 0.5f, 0f), 1f);
		Frames(2);
		PicPic first = Find<PicPic>();
		Assert.NotNull(first);
		Assert.False(respawner.template.gameObject.active);

		Hit(first, Weapons.AXE, 100);
		Seconds(0.8f);
		Assert.True(Find<PicPic>() == null);
		Seconds(0.3f);
		PicPic second = Find<PicPic>();
		Assert.NotNull(second);
		Assert.Equal(114f, second.transform.position.x, 0);
		Assert.Equal(1, SceneInfo.GetInstance().killCount);
	}

	// An advanced enemy that spots the player pauses, comes at him, steps back and lunges: its
	// weapon hurts only during the lunge (its body's danger zone is off here).
	[Fact]
	public void AdvancedEnemyWindsUpThenItsWeaponHurtsDuringTheLunge()
	{
		PlayerManager player = PlayAt(117f);
		Scenes.PlaceArena();
		Ashigaru ashigaru = Scenes.PlaceEnemy<Ashigaru>(new Vector3(113f, 0.5f, 0f));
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
}
