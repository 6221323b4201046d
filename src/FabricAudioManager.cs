using ElvaRen.Framework;
using ElvaRen.Messages.Fabric.VolumeMessages;

/// <summary>
/// The game's audio settings; a change of music is sent as MusicVolumeChanged.
/// </summary>
public static class FabricAudioManager
{
	public static bool MusicOn
	{
		get { return MonoSingleton<SessionHandler>.Instance.SaveGame.MusicOn; }
		set
		{
			MonoSingleton<SessionHandler>.Instance.SaveGame.MusicOn = value;
			MessageSystem.Send(new MusicVolumeChanged(value ? 1f : 0f));
		}
	}
}
