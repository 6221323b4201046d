using System;

/// <summary>
/// What an item is. Flags, so a mask can name several categories; each power resource has its own
/// key.
/// </summary>
[Flags]
public enum ItemCategory
{
	Gold = 1,
	Egg = 2,
	Hammer = 4,
	ReviveToken = 8,
	Body = 16,
	Eye = 32,
	Tentacle = 64,
	Trail = 128,
	Temporary = 256,
	Ammo = 512,
	PowerBomb = 1024,
	PowerShield = 2048,
	PowerBezerk = 4096
}
