// Stand-in for the game engine: animators and legacy animations. No animation data ships, so a
// state has no clip and ends as soon as it starts; parameters keep what is set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1,
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath;
        internal float m_NormalizedTime;

        public int fullPathHash => m_FullPath;
        public int shortNameHash => m_FullPath;
        public float length => 0f;
        public float normalizedTime => m_NormalizedTime;
        public bool loop => false;

        public bool IsName(string name) => Animator.StringToHash(name) == m_FullPath;
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;

        public AnimationClip clip => m_Clip;
        public float weight => 1f;
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        string stateName;

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            // the same name always gives the same number
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name ?? "") hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => parameters.TryGetValue(id, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
        public float GetFloat(string name) => parameters.TryGetValue(StringToHash(name), out object v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public int GetInteger(string name) => parameters.TryGetValue(StringToHash(name), out object v) && v is int i ? i : 0;
        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;
        public void SetTrigger(int id) => parameters[id] = true;
        public void ResetTrigger(string name) => parameters[StringToHash(name)] = false;

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) => this.stateName = stateName;

        public void CrossFade(string stateName, float normalizedTransitionDuration) => CrossFade(stateName, normalizedTransitionDuration, -1, 0f);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => CrossFade(stateName, normalizedTransitionDuration, layer, 0f);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => this.stateName = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { m_FullPath = StringToHash(stateName), m_NormalizedTime = 1f };

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
            => stateName == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { m_Clip = new AnimationClip { name = stateName } } };
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
