using System;

/// <summary>
/// The key of the gear item equipped in each vanity slot.
/// </summary>
[Serializable]
public class ActiveVanityItemData
{
	public string Body;
	public string Eye;
	public string Tentacle;
	public string Trail;

	public string this[VanityType type]
	{
		get
		{
			switch (type)
			{
				case VanityType.Body: return Body;
				case VanityType.Eye: return Eye;
				case VanityType.Tentacle: return Tentacle;
				default: return Trail;
			}
		}
		set
		{
			switch (type)
			{
				case VanityType.Body: Body = value; break;
				case VanityType.Eye: Eye = value; break;
				case VanityType.Tentacle: Tentacle = value; break;
				default: Trail = value; break;
			}
		}
	}
}
