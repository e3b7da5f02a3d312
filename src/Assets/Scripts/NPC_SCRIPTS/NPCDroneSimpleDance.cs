/*
 * Idle display drone: both Animation components loop idleStand, and each frame the turret spins
 * about one chosen axis at rotationSpeed degrees per second.
 */
using UnityEngine;

public class NPCDroneSimpleDance : MonoBehaviour
{
	public GameObject baseAnim;
	public GameObject turretAnim;
	
	private Animation animationBase;
	private Animation animationTurret;
	
	public Transform turret_turn;
	public RotationAxis rotationAxis = RotationAxis.z;
	public float rotationSpeed = 420.0f;
	
	public enum RotationAxis
	{
		x,
		y,
		z
	}
	
	internal void  Awake()
	{
		animationBase = baseAnim.animation;
		animationTurret = turretAnim.animation;
		
		animationBase.wrapMode = WrapMode.Loop;
		animationTurret.wrapMode = WrapMode.Loop;
	}

	internal void  Start()
	{
		animationBase.CrossFade("idleStand");
		animationTurret.CrossFade("idleStand");
	}

	internal void  Update()
	{
		switch(rotationAxis)
		{
			case RotationAxis.x :
				// Rotate defaults to local space; at 420 degrees per second, a 0.02 s frame turns
				// 8.4 degrees.
				turret_turn.Rotate(rotationSpeed * Time.deltaTime, 0, 0);
				break;
			case RotationAxis.y :
				turret_turn.Rotate(0, rotationSpeed * Time.deltaTime, 0);
				break;
			case RotationAxis.z :
				turret_turn.Rotate(0, 0, rotationSpeed * Time.deltaTime);
				break;
		}
	}
}
