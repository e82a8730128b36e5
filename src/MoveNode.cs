using System.Collections.Generic;
using UnityEngine;

// MoveNode: a queue of forced moves (terrain triggers push the
// party or the burglar to set points). UpdateForceMove walks the target to each point in turn at
// the point's speed. A point that leaves side movement free is walked by the view state instead:
// it reads GetForceMoveAmount and steers x itself, so UpdateForceMove returns false for it.
public class MoveNode
{
	struct Node
	{
		public Vector3 target;
		public float speed;
		public bool sideMove;
	}

	GameObject m_Target;
	Queue<Node> m_Nodes = new Queue<Node>();
	Vector3 m_vMoveAmount = Vector3.zero;

	public void InitMoveNode(GameObject target)
	{
		m_Target = target;
		m_Nodes.Clear();
		m_vMoveAmount = Vector3.zero;
	}

	public void ForceMove(Vector3 vTarget, float fSpeed, bool bSideMoveAvailable)
	{
		Node node = new Node();
		node.target = vTarget;
		node.speed = fSpeed;
		node.sideMove = bSideMoveAvailable;
		m_Nodes.Enqueue(node);
	}

	public bool bForceMoving
	{
		get { return m_Nodes.Count > 0; }
	}

	public bool GetSideMoveAvailable()
	{
		return m_Nodes.Count > 0 && m_Nodes.Peek().sideMove;
	}

	public Vector3 GetForceMoveAmount()
	{
		return m_vMoveAmount;
	}

	// Works out this frame's step toward the current point; true while it moved the target itself.
	public bool UpdateForceMove()
	{
		m_vMoveAmount = Vector3.zero;
		if (m_Nodes.Count == 0)
		{
			return false;
		}
		Node node = m_Nodes.Peek();
		Vector3 vTo = node.target - m_Target.transform.position;
		if (node.sideMove)
		{
			vTo.x = 0f;
		}
		float fStep = node.speed * Time.deltaTime;
		if (vTo.magnitude <= fStep)
		{
			m_vMoveAmount = vTo;
			m_Nodes.Dequeue();
		}
		else
		{
			m_vMoveAmount = vTo.normalized * fStep;
		}
		if (node.sideMove)
		{
			return false;
		}
		m_Target.transform.position += m_vMoveAmount;
		return true;
	}
}
