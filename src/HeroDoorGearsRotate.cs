/*
 * Spins each gear every frame around a world z axis through its own position, at its matching
 * rotateSpeed in degrees per second. It keeps every effect object hidden, stopped and cleared
 * until StartEffect sets a flag and plays them. InstancePrefab spawns the prefab of a chosen set
 * at that set's parent pose and parents it there.
 */
using UnityEngine;
using System;

public class HeroDoorGearsRotate : MonoBehaviour 
{
	public Transform[] gear;
	/// <summary>
	/// Read by the same index as gear, so it needs at least as many entries as gear.
	/// </summary>
	public float[] rotateSpeed;

	public GameObject[] effects;
	
	[Serializable]
	public class InstancePrefabSet
	{
		public Transform parent;
		public GameObject prefab;
	}
	public InstancePrefabSet[] instancePrefabSet;
	
	/// <summary>
	/// Stays false until StartEffect runs and is never reset here.
	/// </summary>
	bool startEffectDone = false;

	// Awake
	void Awake()
	{
		for (int i = 0; i < effects.Length; i ++)
		{
			effects[i].SetActive (false);
			if (effects[i].particleSystem) 
			{
				effects[i].particleSystem.Stop ();
				effects[i].particleSystem.Clear ();
			}
		}
	}
	
	// LateUpdate
	void LateUpdate() 
	{
		for (int i = 0; i < gear.Length; i ++)
		{
			gear[i].RotateAround (gear[i].position, Vector3.forward, Time.deltaTime*rotateSpeed[i]);
		}
		
		// Until StartEffect runs, effects are switched off every frame, so anything that enables
		// them earlier is undone.
		if (!startEffectDone)
		{
			for (int i = 0; i < effects.Length; i ++)
			{
				effects[i].SetActive (false);
				if (effects[i].particleSystem) 
				{
					effects[i].particleSystem.Stop ();
					effects[i].particleSystem.Clear ();
				}
			}
		}
	}
	
	// StartEffect
	void StartEffect()
	{
		startEffectDone = true;
		
		for (int i = 0; i < effects.Length; i ++)
		{
			effects[i].SetActive (true);
			if (effects[i].particleSystem) effects[i].particleSystem.Play ();
		}
	}
	
	// InstancePrefab
	void InstancePrefab(int id) 
	{
		// The clone starts at the parent's world position and rotation before it is parented.
		GameObject go = Instantiate (instancePrefabSet[id].prefab, instancePrefabSet[id].parent.position, instancePrefabSet[id].parent.rotation) as GameObject;
		// Copying the prefab name drops the "(Clone)" suffix Unity adds to instantiated objects.
		go.name = instancePrefabSet[id].prefab.name;
		go.transform.parent = instancePrefabSet[id].parent;
	}	
}
