using System;
using ElvaRen.Framework.Localization;
using UnityEngine;

namespace ElvaRen.Messages.Tentacles2Touch
{
    /// <summary>
    /// A hint the shopkeeper says in the pit stop.
    /// </summary>
    [Serializable]
    public class ShopkeeperMessage
    {
        public LocalizedString Message;
        public string ShopkeeperReaction;
        public bool ShowInShop;
        public bool PopImmediatly;
        public GameObject HighlightUIReference;
    }
}
