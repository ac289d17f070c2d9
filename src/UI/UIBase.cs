/*
 * Lifecycle hooks the controller calls: OnCreate once after cloning, OnShow and OnHide per
 * display, OnShowFinish after a popup's show tween.
 */
using UnityEngine;
using UnityEngine.UI;

using UI;

namespace UI
{
    public class UIBase : MonoBehaviour
    {
        public virtual void OnCreate()
        {
        }

        public virtual void OnShow(params object[] data)
        {
        }

        public virtual void OnShowFinish()
        {
        }

        public virtual void OnHide()
        {
        }
    }
}
