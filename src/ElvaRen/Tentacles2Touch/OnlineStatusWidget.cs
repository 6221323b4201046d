/*
 * Shows exactly one of two objects for online or offline. It starts from whether the last cloud
 * save succeeded, then follows NetworkStatusChanged messages.
 */
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.WindowsMessages;

using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
    public class OnlineStatusWidget : MonoBehaviour
    {
        public GameObject _onlineObject;
        public GameObject _offlineObject;
        private bool _isOnline;

        public void Awake()
        {
            _isOnline = SessionHandler.Instance.WasLastCloudSaveSuccessfull;
            MessageSystem.Register<NetworkStatusChanged>(OnNetworkStatusChanged, gameObject);
            // Asks for the current status so that a reply can correct the initial guess taken from
            // the cloud save.
            MessageSystem.Send(new RequestNetworkStatusChanged());

            SetStatus();
        }

        private void OnNetworkStatusChanged(NetworkStatusChanged message)
        {
            // Only a real change reapplies the two objects.
            if (message.IsOnline != _isOnline)
            {
                _isOnline = message.IsOnline;
                SetStatus();
            }
        }

        private void SetStatus()
        {
            _onlineObject.SetActive(_isOnline);
            _offlineObject.SetActive(!_isOnline);
        }
    }
}
