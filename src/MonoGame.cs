using UnityEngine;

/// <summary>
/// Platform and shop slot numbers shared by the scripts.
/// </summary>
public class MonoGame {
	public const int platform_PC = 0;
	public const int platform_Android = 1;

	// shop slots 7-16: the ten weapons
	public const int weapon_axe = 7;
	public const int weapon_staff = 8;
	public const int weapon_pistol = 9;
	public const int weapon_doubleShotgun = 10;
	public const int weapon_rifle = 11;
	public const int weapon_twoMachinegun = 12;
	public const int weapon_machinegun = 13;
	public const int weapon_minigun = 14;
	public const int weapon_sniper = 15;
	public const int weapon_crossbow = 16;
}
