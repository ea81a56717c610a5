/*
 * Hands actions from any thread to the object's Update. QueueAction enqueues under a lock on the
 * queue. Update dequeues one action at a time under the same lock but runs it outside the lock, so
 * an action may queue more, and those also run before Update returns.
 */
using System;
using System.Collections.Generic;

namespace PrireLio
{
    /// <summary>
    /// Actions queued from any thread run on the main thread, in order, in the next Update.
    /// </summary>
    public class MainThreadQueue : Singleton<MainThreadQueue>
    {
        private readonly Queue<Action> _actions = new Queue<Action>();

        public void QueueAction(Action action)
        {
            lock (_actions)
            {
                _actions.Enqueue(action);
            }
        }

        private void Update()
        {
            while (true)
            {
                Action action;
                lock (_actions)
                {
                    if (_actions.Count == 0)
                    {
                        return;
                    }
                    action = _actions.Dequeue();
                }
                action();
            }
        }

        public override void OnCreate()
        {
        }

        public override void Begin()
        {
        }

        public override void End()
        {
        }
    }
}
