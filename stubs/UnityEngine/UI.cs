// Stand-in for the Unity engine's UI (UnityEngine.UI, .Events, .EventSystems) and scene manager
// (UnityEngine.SceneManagement). Components hold their values; the host reads them to print the screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    /// <summary>
    /// Holds UI component values and listeners for the host to read; a click runs onClick only when
    /// IsInteractable allows, and scene loads go through Engine.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CopyFor(Dictionary<Object, Object> map);
    }

    // Persistent listeners are the ones a scene file holds; they follow a prefab into its copies.
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> mPersistent = new List<UnityAction>();
        readonly List<UnityAction> mRuntime = new List<UnityAction>();

        public void AddPersistentListener(UnityAction call) { mPersistent.Add(call); }
        public void AddListener(UnityAction call) { mRuntime.Add(call); }
        public void RemoveListener(UnityAction call) { mRuntime.Remove(call); }
        public void RemoveAllListeners() { mRuntime.Clear(); }
        public int ListenerCount { get { return mPersistent.Count + mRuntime.Count; } }

        public void Invoke()
        {
            foreach (var call in mPersistent.Concat(mRuntime).ToList()) call();
        }

        internal override UnityEventBase CopyFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (var call in mPersistent) copy.mPersistent.Add((UnityAction)Engine.Retarget(call, map));
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// Fixed at true and read-only here, unlike Unity, where raycastTarget can be set.
        /// </summary>
        public bool raycastTarget { get; } = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        /// <summary>
        /// The texture is dropped and cannot be read back, unlike Unity, which keeps it on the
        /// RawImage.
        /// </summary>
        public Texture texture { set { } }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        // Interactable, enabled, and no CanvasGroup above turns interaction off.
        public bool IsInteractable()
        {
            if (!interactable || !isActiveAndEnabled) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var group in t.gameObject.GetComponents<CanvasGroup>())
                    if (!group.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) onClick.Invoke();
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        /// <summary>
        /// Setting this moves nothing here, unlike Unity, which scrolls the content.
        /// </summary>
        public float horizontalNormalizedPosition { set { } }
    }

    public class RectOffset
    {
        public int left { set { } }
        public int right { set { } }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public RectOffset padding { get; } = new RectOffset();
        public int constraintCount { set { } }
    }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class Canvas : Behaviour
    {
        /// <summary>
        /// Fixed at 100 and read-only here; in Unity it can be set, with 100 as its default.
        /// </summary>
        public float referencePixelsPerUnit { get; } = 100f;
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public enum LoadSceneMode { Single }

    // Scenes are the host's builders, registered with Engine.RegisterScene; a load happens at the start of the next frame.
    public static class SceneManager
    {
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestScene(sceneName); }

        public static Scene GetActiveScene() { return Engine.ActiveScene; }

        internal static void RaiseActiveSceneChanged(Scene previous, Scene active)
        {
            activeSceneChanged?.Invoke(previous, active);
        }
    }
}
