// Stand-in of the Unity engine's UI and events (the engine itself is not rebuilt); UnityEngine.Networking and
// UnityEngine.Rendering are imported by src/ but nothing is used from them.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component { public UnityEvent onClick = new UnityEvent(); }
    public class Text : Component { public string text = ""; }
    public class Slider : Component { public float value; }
    public class Image : Component { public Sprite sprite; }
}

namespace UnityEngine.Networking { }
namespace UnityEngine.Rendering { }
