/*
 * Builds every collider path under this object, and on Awake does so only when
 * GameTestSetting.Instance exists. BuildColliderPath gathers the child ColliderPath components,
 * snaps path ends together, then builds each path's colliders so they use the snapped positions.
 */
using UnityEngine;

public class ColliderPathMgr : MonoBehaviour 
{
	/// <summary>
	/// Compared against squared distance, so ends snap only when closer than about 1.41 units.
	/// </summary>
	private const float MINDISTANCE = 2;
	
	ColliderPath[] path;
	
	void Awake()
	{
		if (GameTestSetting.Instance != null)
		{
			BuildColliderPath();
		}
	}
	
	public void BuildColliderPath()
	{
		path = GetComponentsInChildren<ColliderPath>();
		
		LinkColliderPath();
		
		for (int i = 0; i < path.Length; ++i)
		{
			path[i].BuildColliers();
		}
	}
	
	void LinkColliderPath()
	{
		// Paths are handled in order and snapping moves node transforms, so later paths compare
		// against ends already moved.
		for(int i = 0; i < path.Length; ++i)
		{
			if(path[i].nodes.Count > 1)		//很多空的ColliderPath不需要计算了
			{
				LinkNodeInfo nodeA;
				nodeA.node = path[i].nodes[0];
				nodeA.distantSqr = float.MaxValue;
				nodeA.nodeToLink = null;

				LinkNodeInfo nodeB;
				nodeB.node = path[i].nodes[path[i].nodes.Count - 1];
				nodeB.distantSqr = float.MaxValue;
				nodeB.nodeToLink = null;
				
				for(int j = 0; j < path.Length; ++j)
				{
					if(path[j] == path[i]) continue;
					if(path[j].nodes.Count > 1)		//很多空的ColliderPath不需要计算了
					{
						nodeA.UpdateNearestNode(path[j].nodes[0]);
						nodeA.UpdateNearestNode(path[j].nodes[path[j].nodes.Count - 1]);
						
						nodeB.UpdateNearestNode(path[j].nodes[0]);
						nodeB.UpdateNearestNode(path[j].nodes[path[j].nodes.Count - 1]);
					}
				}
				
				nodeA.LinkNode();
				nodeB.LinkNode();
			}
		}
	}
	
	/// <summary>
	/// Tracks one path end and the nearest other end found so far; being a struct, it is updated
	/// through the local variable that holds it.
	/// </summary>
	public struct LinkNodeInfo
	{
		public Transform node;
		public Transform nodeToLink;
		public float distantSqr;
		
		public void UpdateNearestNode(Transform nodeToCheck)
		{
			if(nodeToCheck == null)
				return;
			
			Vector3 posNode = node.position;
			Vector3 vec = posNode - nodeToCheck.position;
			float sqrDistance = Vector3.SqrMagnitude(vec);
			if(sqrDistance < distantSqr && sqrDistance < MINDISTANCE)
			{
				nodeToLink = nodeToCheck;
				distantSqr = sqrDistance;
			}
		}
		
		public void LinkNode()
		{
			if(nodeToLink != null)
			{
				node.position = nodeToLink.position;
			}
			
			// Clearing both references means node must be set again before another update or link.
			node = null;
			nodeToLink = null;
		}
	}
}
