using System.Linq;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using static ElvaRen.Messages.CommerceMessages;

/// <summary>
/// Holds the active temporary item and the effect settings. A temporary item that reaches the vault
/// is taken out of it and becomes the active one.
/// </summary>
public class ItemEffectManager : MonoRSCSingleton<ItemEffectManager, ItemEffectManager.Creator>
{
	public class Creator : ResourceCreator<ItemEffectManager> { }

	[SerializeField] private ScriptableObject[] _settings = new ScriptableObject[0];

	public ItemTypeTemporary TemporaryItem { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		MessageSystem.Register<VaultChanged>(OnVaultChanged, gameObject);
	}

	public T GetSettings<T>() where T : ScriptableObject
	{
		return _settings.OfType<T>().FirstOrDefault();
	}

	public void ActivateTemporaryItem(ItemTypeTemporary item)
	{
		TemporaryItem = item;
		MonoSingleton<SessionHandler>.Instance.SaveGame.activeTemporaryItem = item != null ? item.BrainCloudKey : null;
	}

	public void OnVaultChanged(VaultChanged message)
	{
		foreach (ItemType item in ItemLibrary.Items(ItemCategory.Temporary))
		{
			if (IdentityHandler.Vault.Has(item.Key))
			{
				ActivateTemporaryItem((ItemTypeTemporary)item);
				IdentityHandler.Vault.Consume(item.Key, IdentityHandler.Vault.Count(item.Key));
			}
		}
	}
}
