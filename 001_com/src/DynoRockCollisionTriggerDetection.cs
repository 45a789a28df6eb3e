/*
 * Tracks which Rock objects are inside this trigger: each is added once on enter, removed on exit,
 * and the live list is read through Rocks.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynoRockCollisionTriggerDetection : MonoBehaviour {
	
	private List<Rock> m_Rocks = new List<Rock>();
	
	private void OnTriggerEnter(Collider aCollider) {
		
		Rock rock = aCollider.gameObject.GetComponent<Rock>();
		
		if (rock != null && !m_Rocks.Contains(rock)) {
			m_Rocks.Add(rock);
		}
	}
	
	private void OnTriggerExit(Collider aCollider) {
		
		Rock rock = aCollider.gameObject.GetComponent<Rock>();
		
		if (rock != null) {
			m_Rocks.Remove(rock);	
		}
	}
	
	public List<Rock> Rocks {
		get { return m_Rocks; }
	}
}
