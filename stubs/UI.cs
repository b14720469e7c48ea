// Stands in for Unity's UI, its events and its event system, which these machines lack: just the
// members the game's scripts call. Nothing is drawn; the host reads the texts and textures.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        private readonly List<Action<T0>> listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg)
        {
            foreach (Action<T0> listener in listeners.ToArray()) listener(arg);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }

    public class InputField : MonoBehaviour
    {
        public string text;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
        private bool focused;

        public void Select() => EventSystem.current.SetSelectedGameObject(gameObject, null);

        public void ActivateInputField() => focused = true;

        void Update()
        {
            // Enter ends the edit of a focused field: it lets go of the focus and hands on its text.
            if (focused && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
            {
                focused = false;
                onEndEdit.Invoke(text);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>Where the keyboard's typing goes.</summary>
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected, object pointer) => currentSelectedGameObject = selected;
    }
}
