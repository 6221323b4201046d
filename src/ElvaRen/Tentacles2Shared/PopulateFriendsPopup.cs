/*
 * Hides four image slots of a friends popup when the state is entered, then finishes in the same
 * frame. Each slot is a game object expected to carry a FacebookImageController.
 */
using HutongGames.PlayMaker;
using Tentacles2Shared;
using ElvaRen.Framework;
using Assets.Code.Framework.Social;
namespace ElvaRen.Tentacles2Shared
{
    [ActionCategory("ElvaRen")]
    public class PopulateFriendsPopup : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(ElvaRen.Framework.FacebookImageController))]
        public FsmGameObject uiTexture1;

        [RequiredField]
        [CheckForComponent(typeof(ElvaRen.Framework.FacebookImageController))]
        public FsmGameObject uiTexture2;

        [RequiredField]
        [CheckForComponent(typeof(ElvaRen.Framework.FacebookImageController))]
        public FsmGameObject uiTexture3;

        [RequiredField]                              
        [CheckForComponent(typeof(ElvaRen.Framework.FacebookImageController))]
        public FsmGameObject uiTexture4;

        /// <summary>
        /// The editor checks through CheckForComponent that this game object carries a UIPopupList.
        /// </summary>
        [RequiredField]
        [CheckForComponent(typeof(UIPopupList))]
        public FsmGameObject uiPopupGO;

        [RequiredField]
        public FsmObject egg;

        public PopulateFriendsPopup()
        {
        }

        public override void OnEnter()
        {
            var currentEgg = egg.Value as ItemTypeEgg;

            // The slots are deactivated before the egg is checked, so they end up hidden whether
            // or not egg holds an ItemTypeEgg.
            uiTexture1.Value.SetActive(false);
            uiTexture2.Value.SetActive(false);
            uiTexture3.Value.SetActive(false);
            uiTexture4.Value.SetActive(false);


            if (currentEgg != null)
            {
            }
            this.Finish();
        }

    }
}
