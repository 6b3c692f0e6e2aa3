using System;
using System.Collections.Generic;
using UnityEngine;

namespace prironor.state
{
	/// <summary>
	/// What a condition reads: a flag of the state machine, a trigger of it (used up when it is
	/// read), or the end of the current state.
	/// </summary>
	public enum eStateConditionType
	{
		FLAG,
		TRIGGER,
		STATE_END,
	}

	/// <summary>
	/// Leads to the state with the target id when all its conditions hold; they are checked in
	/// order and the first that fails stops the check.
	/// </summary>
	[Serializable]
	public class CmtStateTransition
	{
		[SerializeField] protected int m_targetStateId;
		[SerializeField] protected List<CmtStateCondition> m_conditions = new List<CmtStateCondition>();

		public int TargetStateId { get { return m_targetStateId; } }

		public bool CheckConditions(CmtState state, ImtStateMachine stateMachine)
		{
			for (int i = 0; i < m_conditions.Count; ++i)
			{
				if (!m_conditions[i].Check(state, stateMachine))
					return false;
			}
			return true;
		}
	}

	[Serializable]
	public class CmtStateCondition
	{
		[SerializeField] protected eStateConditionType m_type;
		[SerializeField] protected string m_name = string.Empty;

		public bool Check(CmtState state, ImtStateMachine stateMachine)
		{
			switch (m_type)
			{
				case eStateConditionType.FLAG:		return stateMachine.CheckFlag(m_name);
				case eStateConditionType.TRIGGER:	return stateMachine.CheckTrigger(m_name);
				case eStateConditionType.STATE_END:	return state.IsEnd();
			}
			return false;
		}
	}
}
