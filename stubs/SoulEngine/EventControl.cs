// Replacement for the maker's SoulEngine framework (not available here): the event bus, listeners kept per owner and event name.
using System;
using System.Collections.Generic;

namespace SoulEngine
{
    public static class EventControl
    {
        private class Listener
        {
            public object Owner;
            public string Event;
            public Delegate Action;
        }

        private static readonly List<Listener> Listeners = new List<Listener>();

        public static void AddListener(object owner, string evt, Action action) => Add(owner, evt, action);

        public static void AddListener<T>(object owner, string evt, Action<T> action) => Add(owner, evt, action);

        public static void AddListener<T1, T2>(object owner, string evt, Action<T1, T2> action) => Add(owner, evt, action);

        public static void Dispatch(object sender, string evt) => Send<Action>(evt, action => action());

        public static void Dispatch<T>(object sender, string evt, T arg) => Send<Action<T>>(evt, action => action(arg));

        public static void Dispatch<T1, T2>(object sender, string evt, T1 arg1, T2 arg2) => Send<Action<T1, T2>>(evt, action => action(arg1, arg2));

        public static void RemvoeListener(object owner) => Listeners.RemoveAll(l => l.Owner == owner);

        public static void RemvoeListener(object owner, string evt, Action action) => Remove(owner, evt, action);

        public static void RemvoeListener<T>(object owner, string evt, Action<T> action) => Remove(owner, evt, action);

        public static void RemvoeListener<T1, T2>(object owner, string evt, Action<T1, T2> action) => Remove(owner, evt, action);

        private static void Add(object owner, string evt, Delegate action)
        {
            Listeners.Add(new Listener { Owner = owner, Event = evt, Action = action });
        }

        private static void Remove(object owner, string evt, Delegate action)
        {
            Listeners.RemoveAll(l => l.Owner == owner && l.Event == evt && l.Action.Equals(action));
        }

        private static void Send<TAction>(string evt, Action<TAction> call) where TAction : Delegate
        {
            foreach (var listener in Listeners.ToArray())
            {
                if (listener.Event != evt || listener.Action.GetType() != typeof(TAction) || !Listeners.Contains(listener))
                    continue;
                if (listener.Owner is UnityEngine.Object owner && owner == null)
                    Listeners.Remove(listener);
                else
                    call((TAction)listener.Action);
            }
        }
    }
}
