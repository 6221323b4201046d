/*
 * A serializable player record holding one count: the most eyes eaten in a run.
 */
using System;

[Serializable]
public class PlayerStats
{
	public int MostEyesEatenInRun;
}
