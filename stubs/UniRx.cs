// Stand-in for UniRx: a reactive bool property and a dispatcher that runs posted actions on the main thread each frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    [Serializable]
    public class BoolReactiveProperty
    {
        [SerializeField] bool value;
        [NonSerialized] List<Action<bool>> _observers;

        public BoolReactiveProperty() { }

        public BoolReactiveProperty(bool initialValue)
        {
            value = initialValue;
        }

        List<Action<bool>> Observers { get { return _observers ?? (_observers = new List<Action<bool>>()); } }

        public bool Value
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                foreach (Action<bool> observer in Observers.ToArray()) observer(value);
            }
        }

        public IDisposable Subscribe(Action<bool> onNext)
        {
            Observers.Add(onNext);
            onNext(value);
            return new Subscription(() => Observers.Remove(onNext));
        }

        sealed class Subscription : IDisposable
        {
            Action _dispose;
            public Subscription(Action dispose) { _dispose = dispose; }
            public void Dispose() { if (_dispose != null) _dispose(); _dispose = null; }
        }
    }

    public class MainThreadDispatcher : MonoBehaviour
    {
        static readonly ConcurrentQueue<KeyValuePair<Action<object>, object>> _queue = new ConcurrentQueue<KeyValuePair<Action<object>, object>>();
        static MainThreadDispatcher _instance;

        public static void Initialize()
        {
            if (_instance != null) return;
            // A destroyed dispatcher's pending actions go with it.
            if (!ReferenceEquals(_instance, null)) _queue.Clear();
            _instance = new GameObject("MainThreadDispatcher").AddComponent<MainThreadDispatcher>();
            DontDestroyOnLoad(_instance.gameObject);
        }

        public static void Post(Action<object> action, object state)
        {
            _queue.Enqueue(new KeyValuePair<Action<object>, object>(action, state));
        }

        void Update()
        {
            // Actions posted while these run wait for the next frame.
            KeyValuePair<Action<object>, object> item;
            for (int n = _queue.Count; n > 0 && _queue.TryDequeue(out item); n--)
            {
                // An action that throws ends this frame's run here and leaves the rest for later
                // frames, whereas UniRx's own dispatcher catches each action's exception and goes
                // on.
                item.Key(item.Value);
            }
        }
    }
}
