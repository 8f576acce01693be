/*
 * Reuses the enemy collider spell for allies: the collider note is registered with true, targets
 * come from friend queries, and hits clear needOtherHit before the base hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicColliderForFriend:MagicColliderForEnemy
{
	public MagicColliderForFriend(IChaControl cha):base(cha)
	{}

	protected override void RegisterMagicColliderNote()
	{
		SetMagicColliderNote(true);
	}

	protected override IChaControl GetSingleTarget()
	{
		return GetChaOneFriendTarget();
	}

	protected override List<IChaControl> GetAllTargets()
	{
		return SceneChaMgr.GetFriendTargets(chaControl.Legion,false);
	}
	
	protected override void DoHitTarget(IChaControl targetCha)
	{		
		curMagicData.needOtherHit=false;
		base.DoHitTarget(targetCha); 
	}
}
