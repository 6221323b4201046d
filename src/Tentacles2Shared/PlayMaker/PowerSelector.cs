using System;

namespace Tentacles2Shared.PlayMaker
{
	/// <summary>
	/// Picks one of the power resources in a state machine action.
	/// </summary>
	[Serializable]
	public class PowerSelector
	{
		public LemmyPower Power;

		public ItemTypePowerResource GetPower()
		{
			switch (Power)
			{
				case LemmyPower.PowerBomb: return ItemLibrary.Instance.bombResource;
				case LemmyPower.PowerShield: return ItemLibrary.Instance.shieldResource;
				default: return ItemLibrary.Instance.bezerkResource;
			}
		}
	}
}
