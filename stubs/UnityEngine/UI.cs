// Stand-in for the Unity engine's UI, events and event system: plain values, and a button that takes the pointer click.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        event Action Listeners;

        public void AddListener(Action call)
        {
            Listeners += call;
        }

        public void Invoke()
        {
            Listeners?.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Button : Component, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity's button ignores clicks while it is inactive or not interactable; this stub
            // invokes onClick regardless.
            onClick.Invoke();
        }
    }

    public class Text : Component
    {
        public string text;
    }

    public class Slider : Component
    {
        public float value;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}
