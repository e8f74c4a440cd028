using UnityEngine;
using Xunit;

// The breakables of the lower walk above the test level (player/Scenes.Traps.cs).
public class DestructibleTest : GameTest
{
	// A first blow cracks the wall and a blow while it cracks is lost; a blow on its top, which
	// passes it on, breaks it: its pieces fly, and the player walks through.
	[Fact]
	public void WallBreaksInTwoBlowsAndLetsThePlayerBy()
	{
		PlayerManager player = PlayAt(93.5f, Scenes.LowerWalk);
		Destructible wall = Find<Destructible>();
		Renderer look = GameObject.Find("WallLook").renderer;
		Strike(wall.gameObject, Weapons.AXE);
		Frames(1);
		Assert.Equal("WallCrack", look.material.mainTexture.name);
		Strike(wall.gameObject, Weapons.AXE);
		Seconds(0.6f);
		Assert.NotNull(wall.collider);
		Assert.False(wall.transform.Find("Shards").gameObject.active);

		Strike(GameObject.Find("WallTop"), Weapons.AXE);
		Frames(1);
		Assert.Equal("WallBreak", look.material.mainTexture.name);
		Assert.True(wall.transform.Find("Shards").gameObject.active);
		Seconds(0.6f);
		Assert.Null(wall.collider);
		Input.SetKeyHeld(KeyCode.A, true);
		Seconds(0.8f);
		Input.SetKeyHeld(KeyCode.A, false);
		Assert.True(player.controller.transform.position.x < 91f);
	}

	// A grappling hook does nothing to a jar; a first blow cracks it, a second breaks it: its pieces
	// and remains show and it is gone a second later. A bomb breaks the other jar at once.
	[Fact]
	public void JarCracksThenBreaks()
	{
		PlayAt(89f, Scenes.LowerWalk);
		DestructibleParts jar = GameObject.Find("Jar").GetComponent<DestructibleParts>();
		Strike(jar.gameObject, Weapons.GRAPPIN);
		Frames(1);
		Assert.Null(jar.targetRenderer.material.mainTexture);
		Strike(jar.gameObject, Weapons.AXE);
		Frames(1);
		Assert.Equal("JarCracked", jar.targetRenderer.material.mainTexture.name);

		Strike(jar.gameObject, Weapons.AXE);
		Seconds(0.2f);
		Assert.Null(jar.transform.Find("Whole"));
		Assert.Null(jar.transform.Find("Shards"));
		Assert.NotNull(GameObject.Find("JarRemains"));
		Seconds(1f);
		Assert.True(jar == null);

		Strike(GameObject.Find("Jar2"), Weapons.CONTACT_BOMB);
		Seconds(0.2f);
		Assert.NotNull(GameObject.Find("Jar2Remains"));
	}

	// A piece fading away without the shader swap fades its own material only: another object
	// drawn with the same material stays opaque.
	[Fact]
	public void AFadingPieceLeavesTheMaterialItShares()
	{
		PlayAt(89f, Scenes.LowerWalk);
		Renderer piece = Build.Quad(new GameObject("Piece"));
		Renderer other = Build.Quad(new GameObject("Other"));
		other.sharedMaterial = piece.sharedMaterial;
		Disappear fade = piece.gameObject.AddComponent<Disappear>();
		fade.applyShader = false;
		fade.WaitAndFade(0.1f, 0.5f);
		Seconds(0.4f);
		Assert.True(piece.material.color.a < 0.9f);
		Assert.Equal(1f, other.sharedMaterial.color.a);
	}

	// A bomb breaks a breakable that has no states at once.
	[Fact]
	public void ABombBreaksAJarWithNoStates()
	{
		PlayAt(89f, Scenes.LowerWalk);
		DestructibleParts jar = GameObject.Find("Jar2").GetComponent<DestructibleParts>();
		jar.states = new DestructibleParts.State[0];
		Strike(jar.gameObject, Weapons.CONTACT_BOMB);
		Seconds(0.2f);
		Assert.NotNull(GameObject.Find("Jar2Remains"));
	}
}
