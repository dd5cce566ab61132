/*
 * Turns this component off at start when the system reports no image effect support.
 */
using UnityEngine;

[AddComponentMenu("")]
[RequireComponent(typeof(Camera))]
public class OVRImageEffectBase : MonoBehaviour
{
	public Material material;
	
	protected void Start()
	{
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}
	}
}
