/* Generic Singleton pattern implementation (without lazy loading). */

using System;
using UnityEngine;

namespace Evdanor.Utilities
{
    /// <summary>
    /// Each subclass T has its own static slot, because a static field belongs to each closed
    /// generic type.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        protected Singleton() { }

        public static T s_Instance
        {
            get
            {
                return s_instance;
            }

            protected set
            {
                s_instance = value;
            }
        }

        public static bool s_InstanceExists
        {
            get { return s_instance != null; }
        }

        public static event Action InstanceSet;

        protected virtual void Awake()
        {
            // A later copy destroys its whole GameObject and returns before InstanceSet fires, so
            // the first instance stays registered.
            if (s_instance != null)
            {
                Destroy(gameObject);
                return;
            }

            s_instance = (T)this;
            if (InstanceSet != null)
            {
                InstanceSet();
            }
        }

        protected virtual void OnDestroy()
        {
            // Only the registered instance clears the slot; destroying a rejected duplicate leaves
            // it unchanged.
            if (s_instance == this)
            {
                s_instance = null;
            }
        }

        private static T s_instance;
    }
}
