// Stand-in for Unity's UI controls and image effects: a control raises onValueChanged only when its
// value changes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class UnityEvent<T>
    {
        private Action<T> listeners;
        public void AddListener(Action<T> call) => listeners += call;
        public void Invoke(T value) => listeners?.Invoke(value);
    }

    public class UnityEvent
    {
        private Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class Control<T> : MonoBehaviour
    {
        private T current;
        public UnityEvent<T> onValueChanged = new UnityEvent<T>();

        protected T Value
        {
            get { return current; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(current, value))
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Toggle : Control<bool>
    {
        public bool isOn { get => Value; set => Value = value; }
    }

    public class Slider : Control<float>
    {
        /// <summary>
        /// Unity's Slider clamps value to its minValue..maxValue range; this stub stores any float
        /// as given.
        /// </summary>
        public float value { get => Value; set => Value = value; }
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : MonoBehaviour
    {
    }
}
