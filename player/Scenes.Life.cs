// The start: what the shared test level holds for damage, death and checkpoints, and for the
// collectibles and their counters, on top of what Scenes.Level.cs builds. Left of the spawn: spikes
// that hurt, a health pickup that comes back after it is taken, lava that kills. After the
// checkpoint, up in the air: a SeY that the checkpoint takes back when the player dies before the
// next one. Near the end, up in the air: the level's own item, shown above the player when taken,
// and its counter; and a pile of SeY.
using UnityEngine;

public static partial class Scenes
{
	static partial void AddLife(LevelNames level, EditableLevel root)
	{
		if (level >= LevelNames.WLD9_0_GAME_OVER)
		{
			return;
		}
		Transform t = root.transform;
		Spikes(t, new Vector3(-2f, 0f, 0f));
		Respawning(t, new Vector3(-5f, 0f, 0f), Collectible.CollectibleType.Health, 3f);
		Lava(t, new Vector3(-7f, 0f, 0f));

		CheckPoint checkpoint = root.checkpoints[0];
		Collectible sey = Pickup("SeY3", t, new Vector3(26f, 2.4f, 0f), Collectible.CollectibleType.Sey);
		sey.checkpoint = checkpoint;
		sey.checkpointId = checkpoint.elements.Length;
		System.Array.Resize(ref checkpoint.elements, checkpoint.elements.Length + 1);
		checkpoint.elements[sey.checkpointId] = sey;

		LevelItem(t, new Vector3(46f, 2.4f, 0f));

		// A pile of SeY up in the air before the villager, taken with a jump; in the boat boss's
		// level, left of its arena's entry.
		if (level != LevelNames.WLD1_LVL9)
		{
			bool boat = level == LevelNames.WLD1_LVL8;
			Collectible pile = Pickup("SeYPile", t, new Vector3(boat ? 60f : 39f, 2.4f, 0f), Collectible.CollectibleType.Sey);
			pile.count = boat ? BoatLevelSey : TestLevelSey - 3 - EnemyDrops(level);
		}
	}

	// A low strip of spikes on the floor: touching it costs one health point and throws back.
	static DangerZone Spikes(Transform parent, Vector3 position)
	{
		DangerZone spikes = Build.Make<DangerZone>("Spikes", parent);
		spikes.transform.localPosition = position;
		spikes.material = ElementMaterial.Steel;
		GameObject zone = Build.Obj("SpikesZone", spikes.transform, new Vector3(0f, 0.2f, 0f));
		zone.transform.localScale = new Vector3(1f, 0.4f, 1f);
		Build.Quad(zone);
		Build.Box(zone, Vector3.one, true);
		spikes.dangerZones = new GameObject[] { zone };
		return spikes;
	}

	// Lava on the floor: touching it kills.
	static Generic Lava(Transform parent, Vector3 position)
	{
		Generic lava = Build.Make<Generic>("Lava", parent);
		lava.transform.localPosition = position + new Vector3(0f, 0.15f, 0f);
		lava.transform.localScale = new Vector3(1.6f, 0.3f, 1f);
		lava.material = ElementMaterial.Lava;
		lava.dieOnTouch = true;
		Build.Quad(lava.gameObject);
		Build.Box(lava.gameObject, Vector3.one, true);
		return lava;
	}

	// A pickup that is back some seconds after it is taken.
	static Respawner Respawning(Transform parent, Vector3 position, Collectible.CollectibleType type, float respawnTime)
	{
		Respawner respawner = Build.Make<Respawner>(type + "Respawner", parent);
		respawner.transform.localPosition = position;
		respawner.template = Pickup(type.ToString(), respawner.transform, new Vector3(0f, 0.8f, 0f), type);
		respawner.respawnTime = respawnTime;
		return respawner;
	}

	// The level's own item: shown above the player when taken, counted on screen.
	static Collectible LevelItem(Transform parent, Vector3 position)
	{
		Collectible item = Pickup("LevelItem", parent, position, Collectible.CollectibleType.Custom);
		item.goToCamera = false;
		item.important = true;
		GUIText count = Build.Make<GUIText>("LevelItemCount", parent);
		count.transform.position = new Vector3(0.06f, 0.8f, 0f);
		count.gameObject.AddComponent<HUDShowCustomCollectibleCount>().countText = count;
		return item;
	}

	// A spout that keeps dropping copies of its hidden SeY, one every `frequency` seconds. Made
	// switched off and switched on once wired, as its Awake hides the SeY.
	public static SeySpawner SeyFountain(Transform parent, Vector3 position, float frequency)
	{
		GameObject go = Build.Obj("SeyFountain", parent, position);
		go.active = false;
		SeySpawner spawner = go.AddComponent<SeySpawner>();
		spawner.template = Pickup("FountainSeY", go.transform, Vector3.zero, Collectible.CollectibleType.Sey).gameObject;
		spawner.frequency = frequency;
		go.active = true;
		return spawner;
	}
}
