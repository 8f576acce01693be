/*
 * Keeps an ordered list of child node transforms forming a polyline and turns it into wall
 * colliders, one thin box per edge between consecutive nodes. Editor calls add, insert and delete
 * nodes; gizmos draw the edges and highlight selectingNodeIndex; getPathLine2D projects the edges
 * onto the XZ plane. ClearNullNode runs before drawing and building, so destroyed nodes drop out
 * of the list.
 */
using UnityEngine;
using System.Collections.Generic;

//两个节点之间有个boxCollider，以下简称为边。
public class ColliderPath : MonoBehaviour 
{
	/// <summary>
	/// Counter for new node names; BuildNewNode raises it to at least the node count before
	/// incrementing, so 3 nodes with UID 0 give node_4.
	/// </summary>
	private int UID = 0;

	bool bIsSelected = false;
	public bool IsSelected
	{
		get { return bIsSelected; }
		set { bIsSelected = value; }
	}

	public int selectingNodeIndex;
	
	public List<Transform> nodes = new List<Transform>();
	
	void OnDrawGizmos()  
	{
		ClearNullNode();
		if (nodes.Count > 0)
		{
			for (int i = 0; i < nodes.Count - 1; ++i)
			{
				if (bIsSelected)
				{
					Gizmos.color = Color.yellow;
				}
				else
				{
					Gizmos.color = Color.black;
				}
				
				if (nodes[i] != null)
				{
					Gizmos.DrawLine(nodes[i].position, nodes[i + 1].position);
				}
				
				// Inside the loop the sphere is drawn only for indices below the last; the last
				// node is handled after the loop.
				if (selectingNodeIndex == i)
				{
					Gizmos.color = Color.green;
					Gizmos.DrawSphere(nodes[selectingNodeIndex].position, 0.2f);
				}
			}
			
			
			if (selectingNodeIndex == (nodes.Count - 1))
			{
				Gizmos.color = Color.green;
				Gizmos.DrawSphere(nodes[nodes.Count - 1].position, 0.2f);
			}
		}
	}

	/// <summary>
	/// Drops y, giving n-1 segments for n nodes; returns null when there are fewer than two nodes.
	/// </summary>
	public List<Line2D> getPathLine2D()
	{
		if (nodes.Count < 2)
		{
			Debug.LogWarning("nodes.Count < 2");
			return null;
		}
		List<Line2D> lines = new List<Line2D>();
		for (int i = 0; i < nodes.Count - 1; ++i)
		{
			Line2D line;
			line.start = new Vector2(nodes[i].position.x, nodes[i].position.z);
			line.end = new Vector2(nodes[i + 1].position.x, nodes[i + 1].position.z);
			lines.Add(line);
		}
		return lines;
	}
	
	public void ClearNullNode()
	{
		for (int i = 0; i < nodes.Count; ++i)
		{
			if (nodes[i] == null)
			{
				nodes.RemoveAt(i);
				// Steps back so the element that shifted into index i after RemoveAt is also
				// checked.
				--i;
			}
		}
	}
	
	public void AddNode()
	{
		Transform newNode = BuildNewNode();
		
		// Only holds for the first node; otherwise the new node goes one unit along world +x from
		// the last node.
		newNode.localPosition = new Vector3(2, 0, 0);
		if (nodes.Count > 0 && nodes[nodes.Count - 1] != null)
		{
			newNode.position = nodes[nodes.Count - 1].position + Vector3.right;
		}
		nodes.Add(newNode);
	}
	
	public void InsertNode(int index)
	{
		// Inserting after the last node appends; otherwise the new node goes at the midpoint of
		// index and index+1 and takes index+1.
		if (nodes.Count == 0 || index == (nodes.Count - 1))
		{
			AddNode();
		}
		else
		{
			Transform newNode = BuildNewNode();
			newNode.position = nodes[index].position + ((nodes[index + 1].position - nodes[index].position) * 0.5f);
			nodes.Insert(index + 1, newNode);
		}
	}
	
	Transform BuildNewNode()
	{
		if(UID < nodes.Count)
		{
			UID = nodes.Count;
		}
		UID++;
		GameObject go = new GameObject("node_" + UID.ToString());
		Transform trans = go.transform;
		trans.parent = this.transform;
		
		return trans;
	}
	
	public void DeleteNode(int index)
	{
		if (nodes.Count <= 0 || index >= nodes.Count) return;
		
		for(int i = 0; i < nodes.Count; ++i)
		{
			if(i == index)
			{
				GameObject.DestroyImmediate(nodes[i].gameObject);
				nodes.RemoveAt(i);
				break;
			}
		}
	}
	
	public int GetNoteCount()
	{
		return nodes.Count;
	}
	
	
	/// <summary>
	/// Each collider becomes a child of its edge's start node, and rebuilding replaces it.
	/// </summary>
	public void BuildColliers()
	{
		ClearNullNode();
		for (int i = 1; i < nodes.Count; ++i)
		{
			BuildBoxCollider(nodes[i - 1], nodes[i]);
		}
	}
	
	void BuildCapsuleCollider(Transform node)
	{
		GameObject go = new GameObject("CapsuleCollider");
		Transform trans = go.transform;
		trans.parent = node;
		trans.localPosition = Vector3.zero;
		
		CapsuleCollider collider = go.AddComponent<CapsuleCollider>();
		collider.radius = 0.6f;
		collider.height = 10;
	}
	
	void BuildBoxCollider(Transform startNode, Transform endNode)
	{
		//先清理edge
		Transform edge = startNode.FindChild("Collider");
		if (edge != null)
		{
			GameObject.DestroyImmediate(edge.gameObject);
		}
		
		Vector3 vec = endNode.position - (startNode.position);
		float length = vec.magnitude;
		
		GameObject go = new GameObject("Collider");
		go.layer = LayerDefines.WallLayer;
		Transform trans = go.transform;
		trans.parent = startNode;
		// Example: nodes at (0,0,0) and (4,0,0) give a collider at (2,0,0) sized 4 by 5 by 0.05.
		trans.localPosition = Vector3.zero;
		//vec 方向和startNode，endNode的边平行，一半箱子长度
		trans.position += vec.normalized * length * 0.5f;
		
		BoxCollider collider = go.AddComponent<BoxCollider>();
		collider.size = new Vector3(length, 5, 0.05f);
		
		// LookAt points local z along the edge; the 90 degree turn about y makes the box's length
		// axis x parallel to the edge.
		trans.LookAt(endNode.position);
		trans.Rotate(new Vector3(0, 90f, 0));
	}
}
