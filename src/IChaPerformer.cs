/*
 * Contract for playing model animations and finding body location transforms; it can also fetch a
 * target's performer and list the enabled perform IDs.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IChaPerformer
{
	void Perform(ModelAnim modelAnim);

	Animation GetAnimation();

	Transform GetBodyLocationTransform(string locationTransName);

	void StoreAdditionHPPoint(Transform hpPointTrans);

	IChaPerformer GetTargetChaPerformer(Transform target);

	List<int> EnablePerformIDList { get; }
}
