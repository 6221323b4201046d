/*
 * Revive token item that adds nothing to the base item type.
 */
using ElvaRen.Framework;

[System.Serializable]
[Category("Items")]
public class ItemTypeReviveToken : ItemType
{

}
