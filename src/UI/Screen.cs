/*
 * Runs a screen's deferred actions in sequence each time it is shown: an optional main action
 * first, then queued actions one by one, each after a 0.25 second wait with UI input locked. Every
 * action receives a callback and must call it for the next one to start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class Screen : UIBase
    {
        Queue<Action<Action>> actionQueue = new Queue<Action<Action>>();
        Action<Action> _mainAction = null;

        public override void OnShow(params object[] data)
        {
            base.OnShow(data);
            if (_mainAction != null)
            {
                // The main action is never cleared, so it runs on every show; queued actions start
                // only after it calls the given callback.
                DelayProcessActions(0.25f, _mainAction, () => { ProcessActions(0.25f); });
            }
            else
            {
                ProcessActions(0.25f);
            }
        }

        protected void ProcessActions(float delay)
        {
            if (actionQueue.Count > 0)
            {
                Action<Action> firstAction = actionQueue.Dequeue();
                DelayProcessActions(delay, firstAction, () => 
                {
                    ProcessActions(0.25f);
                });
            }
        }

        private void DelayProcessActions(float delay, Action<Action> action, Action onSuccess)
        {
            // Input stays locked only for the wait and is unlocked before the action runs.
            UIController.Instance.Lock();
            TweenUtil.Delay(delay, () =>
            {
                UIController.Instance.Unlock();
                action(onSuccess);
            });
        }

        public void QueueAction(Action<Action> action)
        {
            actionQueue.Enqueue(action);
        }
		
        public void SetMainAction(Action<Action> action)
        {
            _mainAction = action;
        }
    }
}
