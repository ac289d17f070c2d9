/*
 * Popup base that runs a caller's callback after the popup has been hidden, once its close has
 * gone through the assigned OnClose handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UI;
using Firebase.Analytics;

namespace UI
{
    public class Popup : UIBase
    {
        public PopupTransitionType transitionType = PopupTransitionType.Scale;

        //////////////////////////////////////////////////////////
        // METHODS
        //////////////////////////////////////////////////////////
        public Action OnClose
        {
            get; set;
        }

        public override void OnHide()
        {
            if (onCloseSuccess != null)
            {
                // Cleared before the call so the callback runs only once, even if OnHide is
                // reached again from inside it.
                var action = this.onCloseSuccess;
                this.onCloseSuccess = null;
                action();
            }
        }
		
		public void Close()
		{
			this.Close(null);
		}

		private Action onCloseSuccess;
		public void Close(Action onSuccess)
		{
			this.onCloseSuccess = onSuccess;
			OnClose();
		}
    }
}
