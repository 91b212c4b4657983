// Stand-in for Spine's Unity component SkeletonAnimation (nothing is drawn): each component holds its own skeleton and animation state.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        [NonSerialized]
        public Skeleton skeleton = new Skeleton();

        private readonly AnimationState state = new AnimationState();

        public AnimationState AnimationState
        {
            get { return state; }
        }
    }
}
