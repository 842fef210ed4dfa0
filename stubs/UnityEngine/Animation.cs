// Stand-in for the game engine: animators. No animation data ships, so a state has no clip and
// ends as soon as it starts; parameters keep what is set.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    public class AnimationClip : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath;

        public int fullPathHash => m_FullPath;
        public float length => 0f;
        public bool loop => false;

        public bool IsName(string name) => Animator.StringToHash(name) == m_FullPath;
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;

        public AnimationClip clip => m_Clip;
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, bool> flags = new Dictionary<int, bool>();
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

        // No controller ships to read the parameters: they are kept as set.
        public void SetBool(string name, bool value) => flags[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => flags[id] = value;
        public void SetTrigger(string name) => flags[StringToHash(name)] = true;

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => this.stateName = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_FullPath = StringToHash(stateName) };

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
            => stateName == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { m_Clip = new AnimationClip { name = stateName } } };
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
