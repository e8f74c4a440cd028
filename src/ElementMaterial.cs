using UnityEngine;

public enum ElementMaterial
{
	/// <summary>
	/// Object without any material, or moving platform
	/// </summary>
	None,
	Wood,
	Steel,
	Soil,
	Grass,
	Stone,
	Water,
	Lava,
	Paper,
	Kokeshi,
	Mechanical,
	BlackMatter,
	UnderwaterRocks,
	FinalBoss
}
