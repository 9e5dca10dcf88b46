// Stand-in for the Unity engine (not the real engine): an animator with parameters and a current
// state. The controller asset is not written: a host adds the state machine behaviours and plays
// the states that the controller would enter.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        string state = string.Empty;
        public bool applyRootMotion;

        public void AddBehaviour(StateMachineBehaviour behaviour) => behaviours.Add(behaviour);

        public void SetFloat(string name, float value) => floats[name] = value;
        /// <summary>
        /// Damping is ignored and the value is set at once, whereas Unity moves it toward the
        /// target over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };

        public void Play(string stateName) => Play(stateName, -1, 0);
        /// <summary>
        /// Layer and normalizedTime are ignored, and the state callbacks run during this call,
        /// while Unity switches state on its next animator update.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
            state = stateName;
            foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }
    }
}
