using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElvaRen.Framework
{
    /// <summary>
    /// Delivers messages to the handlers registered for their type, at once and in the order of
    /// registration. A handler registered with an owner, or on a component or game object, is
    /// dropped once that owner is destroyed.
    /// </summary>
    public static class MessageSystem
    {
        private sealed class Handler
        {
            public Delegate Action;
            public UnityEngine.Object Owner;
            public bool HasOwner;
        }

        private static readonly Dictionary<Type, List<Handler>> handlers = new Dictionary<Type, List<Handler>>();

        public static void Register<T>(Action<T> handler) where T : Message
        {
            UnityEngine.Object target = handler.Target as UnityEngine.Object;
            Add(typeof(T), new Handler { Action = handler, Owner = target, HasOwner = !ReferenceEquals(target, null) });
        }

        public static void Register<T>(Action<T> handler, UnityEngine.Object owner) where T : Message
        {
            Add(typeof(T), new Handler { Action = handler, Owner = owner, HasOwner = true });
        }

        public static void UnRegister<T>(Action<T> handler) where T : Message
        {
            List<Handler> list;
            if (handlers.TryGetValue(typeof(T), out list)) list.RemoveAll(h => h.Action.Equals(handler));
        }

        public static void Send<T>(T message) where T : Message
        {
            List<Handler> list;
            if (!handlers.TryGetValue(typeof(T), out list)) return;
            list.RemoveAll(h => h.HasOwner && h.Owner == null);
            // A copy is walked, so handlers may register, unregister or send while it runs.
            foreach (Handler handler in list.ToArray())
            {
                if (!handler.HasOwner || handler.Owner != null) ((Action<T>)handler.Action)(message);
            }
        }

        /// <summary>
        /// Runs done once every handler has had the message.
        /// </summary>
        public static void Send<T>(T message, Action done) where T : Message
        {
            Send(message);
            if (done != null) done();
        }

        private static void Add(Type type, Handler handler)
        {
            List<Handler> list;
            if (!handlers.TryGetValue(type, out list)) handlers[type] = list = new List<Handler>();
            list.Add(handler);
        }
    }
}
