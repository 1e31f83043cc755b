// Stand-in for Unity's UnityEngine.UI and renderer/audio components (not the engine): state only, nothing is drawn or played.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public int sortingOrder;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip clip;
        public AudioClip lastOneShot;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Stays true once set here, while Unity clears isPlaying when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip c) { lastOneShot = c; }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public bool preserveAspect;
        public bool raycastTarget = true;
        public float fillAmount = 1f;
    }

    public class Text : Behaviour
    {
        string value = "";

        // As in Unity, null is kept as "".
        public string text
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }
    }

    public class Button : Behaviour
    {
        public Button.ButtonClickedEvent onClick = new Button.ButtonClickedEvent();
        public bool interactable = true;

        public Image image { get { return GetComponent<Image>(); } }

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}
