/*
 * Serializable record pairing a cohort name and id with a gameplay choice, a player skin and three
 * boolean toggles.
 */
using System;
using UnityEngine;

[Serializable]
public class DesignModesInfo
{
	[Header("Empty is is not a cohort")]
	public string cohortName;
    [Header("-1 if is not a cohort/ start from 0 if cohort")]
	public int designModeId = -1;
	public LevelsAndModes gameplay;
	public PlayerSkin skin;
	public bool useVibration;
	public bool useCohortSwish;
	public bool useFlashOnSwish;
}
