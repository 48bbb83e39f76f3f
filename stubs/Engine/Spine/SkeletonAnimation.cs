// Stand-in for Spine's Unity component (Spine.Unity.SkeletonAnimation) and the inspector attributes
// [SpineAnimation], [SpineSlot], [SpineAttachment]. The component's Update advances its animation state
// by Time.deltaTime * timeScale; its skeleton and state are made on first use (or by Initialize), and
// play the serialized start animation, as the component does on load.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public bool loop;
        public float timeScale = 1f;
        [SerializeField] string _animationName;

        Spine.AnimationState m_state;
        Skeleton m_skeleton;

        public Spine.AnimationState state { get { Initialize(false); return m_state; } }
        public Spine.AnimationState AnimationState => state;
        public Skeleton skeleton { get { Initialize(false); return m_skeleton; } }
        public Skeleton Skeleton => skeleton;

        /// <summary>The animation on track 0 (null when empty); setting it plays it with `loop`, and copies keep it as their start animation.</summary>
        public string AnimationName
        {
            get => state.GetCurrent(0)?.Animation.Name;
            set
            {
                if (value == AnimationName) return;
                _animationName = value;
                if (string.IsNullOrEmpty(value)) state.SetEmptyAnimation(0, 0f);
                else state.SetAnimation(0, value, loop);
            }
        }

        /// <summary>Makes the skeleton and state (again, if overwrite) and plays the start animation.</summary>
        public void Initialize(bool overwrite)
        {
            if (m_state != null && !overwrite) return;
            m_skeleton = new Skeleton();
            m_state = new Spine.AnimationState();
            if (!string.IsNullOrEmpty(_animationName)) m_state.SetAnimation(0, _animationName, loop);
        }

        void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpineAnimation : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpineSlot : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpineAttachment : Attribute { }
}
