/*
 * Serializable record for one particle effect example: its text, prefab, placement and whether it
 * is a weapon effect.
 */
using UnityEngine;

//Simple class for storing data

[System.Serializable]
public class ParticleExamples
{
	public string title;
	[TextArea]
	public string description;
	public bool isWeaponEffect;
	public GameObject particleSystemGO;
	public Vector3 particlePosition;
	public Vector3 particleRotation;
}
