//enums shared across the game's scripts

//None comes first, so an unset color reads as None
public enum AttackColor {
	None,
	Blue,
	Red,
	Both
}

//stored in PlayerPrefs as int; a missing key reads as 0 = Locked
public enum UnlockStatus {
	Locked,
	Unlocked_Unseen,
	Unlocked_Seen
}

public enum UnlockCriteriaType {
	KillsTotal,
	KillsInOneRun,
	BlueTotal,
	BlueInOneRun,
	RedTotal,
	RedInOneRun,
	DoorsTotal,
	DoorsInOneRun,
	GamesPlayedInOneSession,
	TotalGamesPlayed,
	TopThird,
	Pickups,
	NotUnlockable
}

public enum AttackType {
	RangedShort
}

public enum Direction {
	Left,
	Right
}

public enum SplitPosition {
	Left,
	Right
}

public enum SplitType {
	Horizontal,
	Vertical
}

public enum SpawnTypeName {
	Normal,
	AllEnemiesOnLeft,
	AllEnemiesOnRight,
	AllEnemiesOnLeft_HazardHeavy,
	AllEnemiesOnRight_HazardHeavy
}

//values must run from 0 without gaps; UIManager.OnEnvironmentButton cycles through them by index
public enum EnvironmentName {
	Original,
	Night
}

//PickupsManager keeps one count per value, indexed by the int value
public enum PickupType {
	Coin
}
