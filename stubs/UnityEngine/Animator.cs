// Stand-in for Unity's animation. Nothing moves: an Animator keeps its parameters and state,
// and fires the animation events that the game waits for (methods that only a clip would call)
// from one data file in the game's Resources, "AnimationEvents.txt": one
//   <controller>/<trigger or state>  <delay in seconds>  <method>
// a line ('#' starts a comment). The controller is the game class that receives the event: the
// nearest such component on the animator's object, above it, or below it (active). A trigger
// or state written "*Name" matches any name ending in "Name". Setting the trigger (SetTrigger)
// or playing the state (Play; "Entry" when the animator starts) calls the method that many
// seconds of game time later, through a coroutine of the receiver; Rebind cancels events still
// waiting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly List<KeyValuePair<MonoBehaviour, Coroutine>> _pending = new List<KeyValuePair<MonoBehaviour, Coroutine>>();
        private string _state;

        // Starting, the animator plays its default state, "Entry".
        private void OnEnable()
        {
            Fire("Entry");
        }

        public void SetTrigger(string name)
        {
            _parameters[name] = true;
            Fire(name);
        }

        public void SetBool(string name, bool value)
        {
            _parameters[name] = value;
        }

        public void Play(string stateName)
        {
            _state = stateName;
            Fire(stateName);
        }

        /// <summary>Back to the default state with no parameters set; waiting events are dropped.</summary>
        public void Rebind()
        {
            _parameters.Clear();
            _state = null;
            foreach (var pending in _pending)
            {
                if (pending.Key != null)
                {
                    pending.Key.StopCoroutine(pending.Value);
                }
            }
            _pending.Clear();
        }

        private void Fire(string triggerOrState)
        {
            _pending.RemoveAll(p => p.Value.m_Done);
            foreach (var e in AnimationEvents.For(triggerOrState))
            {
                var receiver = Receiver(e.Controller);
                if (receiver == null || !receiver.isActiveAndEnabled)
                {
                    continue;
                }
                _pending.Add(new KeyValuePair<MonoBehaviour, Coroutine>(receiver, receiver.StartCoroutine(Call(receiver, e.Delay, e.Method))));
            }
        }

        private static IEnumerator Call(MonoBehaviour receiver, float delay, string method)
        {
            yield return new WaitForSeconds(delay);
            Messages.Send(receiver, method);
        }

        private MonoBehaviour Receiver(string controller)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = On(t, controller);
                if (found != null)
                {
                    return found;
                }
            }
            return Below(transform, controller);
        }

        private static MonoBehaviour Below(Transform parent, string controller)
        {
            foreach (Transform child in parent)
            {
                if (!child.gameObject.activeInHierarchy)
                {
                    continue;
                }
                var found = On(child, controller) ?? Below(child, controller);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static MonoBehaviour On(Transform t, string controller)
        {
            return t.GetComponents<MonoBehaviour>().FirstOrDefault(c =>
            {
                for (var type = c.GetType(); type != null; type = type.BaseType)
                {
                    if (type.Name == controller)
                    {
                        return true;
                    }
                }
                return false;
            });
        }
    }

    internal static class AnimationEvents
    {
        private static List<Entry> s_Entries;

        internal class Entry
        {
            public string Controller;
            public string Name;
            public float Delay;
            public string Method;
        }

        public static IEnumerable<Entry> For(string triggerOrState)
        {
            if (s_Entries == null)
            {
                s_Entries = new List<Entry>();
                var text = Resources.ReadText("AnimationEvents") ?? "";
                foreach (var line in text.Split('\n'))
                {
                    var words = line.Split('#')[0].Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length != 3 || !words[0].Contains('/'))
                    {
                        continue;
                    }
                    var key = words[0].Split('/');
                    s_Entries.Add(new Entry
                    {
                        Controller = key[0],
                        Name = key[1],
                        Delay = float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture),
                        Method = words[2]
                    });
                }
            }
            return s_Entries.Where(e => e.Name.StartsWith("*")
                ? triggerOrState.EndsWith(e.Name.Substring(1), StringComparison.Ordinal)
                : e.Name == triggerOrState).ToList();
        }
    }

    /// <summary>A legacy animation: it has no clips here, so it never plays.</summary>
    public class Animation : Behaviour
    {
        public bool isPlaying
        {
            get { return false; }
        }
    }

    /// <summary>
    /// A curve is authored data, which is missing: a curve has no keys, and a curve with no keys
    /// is 0 everywhere.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        public float Evaluate(float time)
        {
            return 0;
        }
    }
}
