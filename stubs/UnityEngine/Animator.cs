// Stand-in for the Unity engine's Animator (not the engine): it has no controller, so a trigger is
// only kept, a state played is only named, and nothing ever blends between states.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private string m_State;

        public void SetTrigger(string name) { m_Triggers.Add(name); }

        /// <summary>False: without a controller no layer is ever between two states.</summary>
        public bool IsInTransition(int layerIndex) { return false; }

        public void Play(string stateName) { m_State = stateName; }

        public void StopPlayback() { }
    }
}
