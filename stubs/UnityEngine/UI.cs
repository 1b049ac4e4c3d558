/*
 * Stand-in for the engine's user interface parts: texts, images, buttons, input fields, dropdowns
 * and the one current selection.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Selectable : Component
    {
        public bool interactable = true;

        public void Select()
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        public readonly UnityEvent onClick = new UnityEvent();
    }

    /// <summary>Its text is shown by its child Text.</summary>
    public class InputField : Selectable
    {
        public bool isFocused
        {
            get { return EventSystem.current.currentSelectedGameObject == gameObject; }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
        }

        /// <summary>
        /// Here this is a plain field: setting it neither clamps it to the options nor raises a
        /// change event, as Unity's Dropdown.value does.
        /// </summary>
        public int value;
        public readonly List<OptionData> options = new List<OptionData>();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static readonly EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            if (calls != null) calls();
        }
    }
}
