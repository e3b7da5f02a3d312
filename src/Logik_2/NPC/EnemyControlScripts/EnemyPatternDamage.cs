/*
 * Handles an enemy being hit by a bullet. A hit freezes the enemy and drains a shield while the
 * hitting bullet stays within 4 units, and the enemy explodes when the shield reaches zero. If the
 * bullet leaves first, the shield recharges and then, when a glow renderer exists, fades out. Each
 * phase is a per-frame coroutine that loops while shieldState holds its value, so setting the
 * state is what hands control to the next phase.
 */
using UnityEngine;

using System.Collections;

public class EnemyPatternDamage : DamageTriggerPattern
{
	public AudioSource deadSound;
	
	public Renderer shield_glow;
	
	private EnemySimpleBrain brainControl;
	private EnemyPatternHeart heartControl;
	
	private EnemySaveData saveData;

	private float hitPoints;
	
	private enum ShieldState
	{
			Depleting,
			Charging,
			Full,
			Empty,
			Cooling
	}
	
	private ShieldState shieldState = ShieldState.Full;

	public float hitPointsMax = 100;

	public float depletionRate = 40;
	
	public float chargingRate = 60;

	private float colorCovertFactor = 0.02f;

	private Color shieldDownColor = new Color(0.8f, 0, 0, 1);

	private Color shieldFullColor = new Color(0.65f, 1f, 1f, 0.3f);
	
	private Color shieldFadeColor = new Color(0.65f, 1f, 1f, 0f);
	
	public NarrativeTimeline narrativeDeadTimeline = null;

	public bool achievmentKill = false;
	
	
	internal override void Awake ()
	{
			base.Awake ();
			
			meltTime = 1000f;
		
			hitPoints = hitPointsMax;
		
			if (shield_glow != null)
			{
					// Copying the material gives this renderer its own material, so the tint
					// changes below affect only this enemy.
					Material	shieldMaterial  = new Material(shield_glow.material.shader);
	
					shieldMaterial.CopyPropertiesFromMaterial(shield_glow.material);
					shield_glow.material = shieldMaterial;
					
					resetShield();
			}


	}
	
	
	
	public void setUp(EnemyPatternHeart heartControl)
	{
			this.heartControl = heartControl;
			this.brainControl = heartControl.brainControl;
			isVulnerable = heartControl.isVulnerable;
	}
	
	

	protected override void additionalTriggerReaction ()
	{
			heartControl.freezeEnemy(true);
			
			if (deadSound != null) deadSound.Play();
			
			shieldState = ShieldState.Depleting;
			if (shield_glow != null)
			{
					Color c = shield_glow.material.GetColor("_TintColor");
					// Only alpha is reset to full, so the glow becomes visible while keeping its
					// current tint.
					c.a = shieldFullColor.a;       
					shield_glow.material.SetColor("_TintColor", c);
			
					shield_glow.enabled = true;
					
			}
	}
	

	protected override void removeFromScene ()
	{
			heartControl.freezeEnemy(false);	// in case it was frozen meanwhile
			
			resetShield();
		
			brainControl.removeFromScene();

			if (narrativeDeadTimeline != null) narrativeDeadTimeline.switchOn();	
			
			if (achievmentKill) ManagerAchievements.UnlockAchievement(ManagerAchievements.ID_AccidentalRevenge);
	}
	
	




	

	
			
	
	
	private void resetShield()
	{
			hitPoints = hitPointsMax;
			shieldState = ShieldState.Full;
			
			if (shield_glow != null)
			{
					shield_glow.enabled = false;
					shield_glow.material.SetColor("_TintColor", shieldFullColor);
					
					
			}
			
	
	}

	
		
	protected override IEnumerator meltDownTimer()
	{

			while (shieldState == ShieldState.Depleting)
			{
		
					float soundTime = Time.time - soundTimeStart;
					// The buzz volume rises with the length of the hit, reaching 0.6 after one
					// second.
					audioLaserBruzzler.volume = 0.3f + 0.3f * soundTime;
				
					float bulletDistanceSqr;
					if (hittingBullet == null)
					{
							// With no bullet, the distance counts as far away, which ends the
							// drain this frame.
							bulletDistanceSqr = 1000f;
					}
					else
					{
							bulletDistanceSqr = (damageTrigger_trans.position - hittingBullet.position).sqrMagnitude;
					}

					
					// 16 is a squared distance, so the drain stops once the bullet is more than 4
					// units away.
					if (bulletDistanceSqr > 16f) 
					{
							triggered = false;	
							hittingBullet = null;					
	
							audioLaserBruzzler.Stop();
							heartControl.freezeEnemy(false);
							shieldState = ShieldState.Charging;

							StartCoroutine(chargeTimer());	
					}
					else 
					{
							depleteShield();
					}
					
					yield return null;
			}
		
	}

	private void depleteShield()
	{
			// With depletionRate 40, a full 100 points lasts 2.5 seconds of continuous hit.
			float amount = Time.deltaTime * depletionRate;

			hitPoints -= amount;
			
			
			if (hitPoints <= 0) 
			{
					hitPoints = 0;
					shieldState = ShieldState.Empty;

					explode();
			}
			else
			{
					if (shield_glow != null)
					{
							// The lerp fraction is the points lost times 0.02. For example, 0.8
							// points lost in a 0.02 s frame moves the tint 1.6% toward red.
							Color c = Color.Lerp(shield_glow.material.GetColor("_TintColor"), shieldDownColor, amount * colorCovertFactor);         
							shield_glow.material.SetColor("_TintColor", c);
					}
					
			}
	

	}

	private IEnumerator chargeTimer()
	{
			while (shieldState == ShieldState.Charging)
			{
					chargeShield();
					
					yield return null;
			}
		
	}


	void chargeShield()
	{
			float amount = Time.deltaTime * chargingRate;
		
			hitPoints += amount;

			if (hitPoints >= hitPointsMax) 
			{
					hitPoints = hitPointsMax;
					shieldState = ShieldState.Full;
					
					if (shield_glow != null)
					{
							// Full is set first, but it is replaced by Cooling when a glow exists;
							// without a glow the shield stays Full.
							shieldState = ShieldState.Cooling;
							StartCoroutine(coolTimer());
					}

			}
			else
			{
					if (shield_glow != null)
					{
						Color c = Color.Lerp(shield_glow.material.GetColor("_TintColor"), shieldFullColor, amount * colorCovertFactor);         
						shield_glow.material.SetColor("_TintColor", c);
					}
					
			}
	}



	private IEnumerator coolTimer()
	{
			while (shieldState == ShieldState.Cooling)
			{
					coolShield();
					
					yield return null;
			}
		
	}


	void coolShield()
	{
			if (shield_glow != null)
			{
				// The glow fades toward transparent at 15 times deltaTime per frame. Below alpha
				// 0.05 it is hidden and the shield returns to Full.
				Color c = Color.Lerp(shield_glow.material.GetColor("_TintColor"), shieldFadeColor, Time.deltaTime * 15);         
				shield_glow.material.SetColor("_TintColor", c);
				
				if (c.a < 0.05f)
				{
						shieldState = ShieldState.Full;
						shield_glow.enabled = false;
				}
			}
	}
}
