/*
 * Runs a list of UI states as a state machine driven by the MonoBehaviour's Update. Each frame the
 * current state runs and advances by deltaTime, then its transitions are checked in list order and
 * the first whose conditions pass selects the target state by id. SwitchState ends the old state
 * before starting the new one, and transitions can read named flags, which stay set, and triggers,
 * which are consumed when checked. Init only records the starting id, so in this class nothing
 * runs until a SwitchState call gives m_currentState a value.
 */
using prironor.state;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace prironor.ui
{
    // UI 상태를 관리하기 위한 컨트롤러
    // 기본적으로 자신의 상태를 별도 콤포넌트가 아닌 MonoBehaviour에서 관리함
    public class CmtUIStateController : MonoBehaviour, ImtStateMachine
    {
        // Custom Interface
        [SerializeField]
        protected int m_initialStateId;
        [SerializeField]
        protected List<CmtUIState> m_stateList;

        // Output Variable
        [SerializeField]
        protected int m_currentStateId;

        // Calculate Variable
        protected CmtUIState m_currentState;
        /// <summary>
        /// Guards Init so a repeat call, such as one after Awake already ran it, changes nothing.
        /// </summary>
        protected bool m_initialized;
        /// <summary>
        /// While set, Run skips the state's work and all transition checks.
        /// </summary>
        protected bool m_pause;

        // Condition Check
        protected Dictionary<string, bool> m_flagDict = new Dictionary<string, bool>();
        /// <summary>
        /// In this class flags and triggers are tracked by key presence only; the stored bool is
        /// never read.
        /// </summary>
        protected Dictionary<string, bool> m_triggerDict = new Dictionary<string, bool>();


        #region Unity Event Method
        public void Awake()
        {
            Init();
        }

        public void Update()
        {
            Run();
        }
        #endregion

        #region Custom Method
        public void Init()
        {
            if (m_initialized)
                return;
            m_currentStateId = m_initialStateId;
            m_initialized = true;
        }

        public void Run()
        {
            if (m_pause)
                return;
            if (m_currentState != null)
            {
                m_currentState.Run();
                m_currentState.Update(Time.deltaTime);

                // Transitions are checked only after the state has updated this frame, and a
                // switch takes effect before the next frame's Run.
                var nextState = GetNextState();
                if (nextState != null)
                {
                    SwitchState(nextState);
                }
            }
        }

        public void SwitchState(ImtState state)
        {
            // Only CmtUIState instances are accepted; any other ImtState makes the cast throw.
            SwitchState((CmtUIState)state);
        }

        public void SwitchState(CmtUIState state)
        {
            // Switching to the state already current is ignored, so its End and Start are not
            // rerun.
            if (state == m_currentState)
                return;

            if (m_currentState != null)
            {
                m_currentState.End();
            }

            if (state != null)
            {
                m_currentState = state;
                // Kept in step with m_currentState because NextState finds the current position by
                // this id.
                m_currentStateId = state.Id;
                m_currentState.Start(null);
            }
        }

        public void SwitchState(int id)
        {
            CmtUIState state = GetState(id);
            if (state != null)
            {
                SwitchState(state);
            }
        }

        public void SwitchStateIdx(int idx)
        {
            if (idx < 0 || idx >= m_stateList.Count)
                return;
            SwitchState(m_stateList[idx]);
        }

        public void NextState()
        {
            // An unknown current id gives index -1, so the first state is chosen; with three
            // states, index 2 wraps to 0.
            int nextIdx = GetStateIndex(m_currentStateId) + 1;
            if (nextIdx >= m_stateList.Count)
                nextIdx = 0;
            SwitchState(m_stateList[nextIdx].Id);
        }

        public CmtUIState GetState(int id)
        {
            for (int i = 0; i < m_stateList.Count; ++i)
            {
                if (m_stateList[i].Id == id)
                    return m_stateList[i];
            }
            return null;
        }

        public int GetStateIndex(int id)
        {
            for (int i = 0; i < m_stateList.Count; ++i)
            {
                if (m_stateList[i].Id == id)
                    return i;
            }
            return -1;
        }

        public CmtUIState GetState(string name)
        {
            for (int i = 0; i < m_stateList.Count; ++i)
            {
                // string.Compare is case-sensitive, so "Menu" and "menu" differ.
                if (string.Compare(m_stateList[i].Name, name) == 0)
                    return m_stateList[i];
            }
            return null;
        }

        public void SetPause(bool pause)
        {
            m_pause = pause;
        }

        public virtual bool CheckFlag(string flag)
        {
            // A flag stays set; no method here removes it.
            if (m_flagDict.ContainsKey(flag))
            {
                return true;
            }
            return false;
        }

        public virtual bool CheckTrigger(string trigger)
        {
            if (m_triggerDict.ContainsKey(trigger))
            {
                // Removing the trigger makes it fire for one check only, so the first transition
                // that tests it consumes it.
                m_triggerDict.Remove(trigger);
                return true;
            }
            return false;
        }

        public virtual void SetFlag(string flag)
        {
            if (!m_flagDict.ContainsKey(flag))
                m_flagDict.Add(flag, true);
        }

        public virtual void SetTrigger(string name)
        {
            if (!m_triggerDict.ContainsKey(name))
                m_triggerDict.Add(name, true);
        }

        protected void DebugInput()
        {
            // Keys 0 to 2 switch to states by id, not by list index.
            if (Input.GetKeyDown(KeyCode.Alpha0))
                SwitchState(0);
            if (Input.GetKeyDown(KeyCode.Alpha1))
                SwitchState(1);
            if (Input.GetKeyDown(KeyCode.Alpha2))
                SwitchState(2);
        }

        public ImtState GetNextState()
        {
            if (m_currentState != null)
            {
                for (int i = 0; i < m_currentState.Transitions.Count; ++i)
                {
                    // The first transition in list order whose conditions pass wins; a target id
                    // missing from the list gives null and no switch.
                    if (m_currentState.Transitions[i].CheckConditions(m_currentState, this))
                    {
                        return GetState(m_currentState.Transitions[i].TargetStateId);
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
