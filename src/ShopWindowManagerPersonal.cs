/*
 * Lets the player spend talent points on five stats while holding the gains as pending until they
 * are committed. Each click handler takes a point from the shared PlayerInformation at once and
 * adds a level-scaled amount to a local pending field. Update shows each base stat plus its
 * pending amount every frame. Apply writes the pending amounts into PlayerInformation, and Reset
 * returns the points spent since the last baseline and drops the pending amounts.
 */
using UnityEngine;

public class ShopWindowManagerPersonal : MonoBehaviour
{
	public tk2dTextMesh freeTalentPoints;
	
	public tk2dTextMesh  hpCount;
	public tk2dTextMesh  bagSizeCount;
	public tk2dTextMesh  critCount;
	public tk2dTextMesh  rechargeCount;
	public tk2dTextMesh  speedCount;
	
	
	/// <summary>
	/// Pending increases not yet written to PlayerInformation; zero means nothing is pending, which
	/// is what Update tests to choose plain or base-plus-pending text.
	/// </summary>
	private int   hpCountAdd  = 0;
	private int   bagSizeCountAdd = 0;
	private float   critCountAdd = 0;
	private float   rechargeCountAdd = 0;
	private float   speedCountAdd = 0;
	
	public tk2dUIItem hpAdd;
	public tk2dUIItem bagSizeAdd;
	public tk2dUIItem critAdd;
	public tk2dUIItem rechargeAdd;
	public tk2dUIItem speedAdd;
	public tk2dUIItem apply;
	public tk2dUIItem reset;
	
	/// <summary>
	/// Talent point count at Start or at the last Apply; Reset restores to it, so points spent on
	/// pending stats come back.
	/// </summary>
	private int beginTalentPoints;
	
	private void Start()
	{
		// Snapshot taken before any handler is wired, so it matches the point count with nothing
		// pending.
		beginTalentPoints = PlayerInformation.SharedInformation.TalentsPoints;
		freeTalentPoints.text = PlayerInformation.SharedInformation.TalentsPoints.ToString();
		hpAdd.OnClick += AddHP;
		bagSizeAdd.OnClick += AddBagSize;
		critAdd.OnClick += AddCrit;
		rechargeAdd.OnClick += AddRachargeSpeed;
		speedAdd.OnClick += AddSpeed;
		apply.OnClick += Apply;
		reset.OnClick += Reset;
	}
	
	private void Update()
	{
		freeTalentPoints.text = PlayerInformation.SharedInformation.TalentsPoints.ToString();
		
		if(hpCountAdd == 0)
		{
			hpCount.text = PlayerInformation.SharedInformation.Health.ToString();	
		}
		else
		{
			hpCount.text = PlayerInformation.SharedInformation.Health.ToString() + " + " + hpCountAdd.ToString();
		}
		if(bagSizeCountAdd == 0)
		{
			bagSizeCount.text = PlayerInformation.SharedInformation.MaxBulletCount.ToString();	
		}
		else
		{
			bagSizeCount.text = PlayerInformation.SharedInformation.MaxBulletCount.ToString() + " + " + bagSizeCountAdd.ToString();
		}
		
		if(critCountAdd == 0)
		{
			critCount.text = PlayerInformation.SharedInformation.CriticalHitChance.ToString();	
		}
		else
		{
			critCount.text = PlayerInformation.SharedInformation.CriticalHitChance.ToString() + " + " + critCountAdd.ToString();
		}
		
		if(rechargeCountAdd == 0)
		{
			rechargeCount.text = PlayerInformation.SharedInformation.ReloadTime.ToString();	
		}
		else
		{
			// Reload time is shown with a minus because Apply subtracts the pending amount from
			// it.
			rechargeCount.text = PlayerInformation.SharedInformation.ReloadTime.ToString() + " - " + rechargeCountAdd.ToString();
		}
		
		if(speedCountAdd == 0)
		{
			speedCount.text = PlayerInformation.SharedInformation.MoveSpeed.ToString();	
		}
		else
		{
			speedCount.text = PlayerInformation.SharedInformation.MoveSpeed.ToString() + " + " + speedCountAdd.ToString();
		}
	}
	
	private void AddHP()
	{
		if(PlayerInformation.SharedInformation.TalentsPoints > 0)
		{
			// Works out to 20 / Level truncated: level 4 gives 5, level 10 gives 2, level 30 gives
			// 0, which the clamp raises to 1; level 3 gives 6, which is lowered to 5.
			int res = (int) (2*Mathf.Pow(PlayerInformation.SharedInformation.Level/10f, -1));
			
			if(res < 1)
				res = 1;
			
			if(res > 5)
				res = 5;
				
			hpCountAdd += res;
			// The point is taken at the click rather than at Apply; Reset is what gives it back.
			PlayerInformation.SharedInformation.TalentsPoints--;
		}
	}
	private void AddBagSize()
	{
		if(PlayerInformation.SharedInformation.TalentsPoints > 0)
		{
			bagSizeCountAdd += 100;
			PlayerInformation.SharedInformation.TalentsPoints--;
		}
	}
	private void AddCrit()
	{
		if(PlayerInformation.SharedInformation.TalentsPoints > 0)
		{
			// Level 1 gives 0.03; level 2 gives exactly 0.015 and higher levels fall below it, so
			// from level 2 on each point adds 0.015.
			float res = (0.03f/ PlayerInformation.SharedInformation.Level);
			
			if(res < 0.015f)
				res = 0.015f;
			
			critCountAdd += res;
			PlayerInformation.SharedInformation.TalentsPoints--;
		}
	}
	
	private void AddRachargeSpeed()
	{
		if(PlayerInformation.SharedInformation.TalentsPoints > 0)
		{
			// Level 1 gives 0.3 and level 2 gives 0.15; level 4 gives 0.075, which the floor
			// raises to 0.1.
			float res = ((0.3f) / PlayerInformation.SharedInformation.Level);
			
			if(res < 0.1f)
				res = 0.1f;
			
			rechargeCountAdd += res;
			PlayerInformation.SharedInformation.TalentsPoints--;
		}
	}
	
	private void AddSpeed()
	{
		if(PlayerInformation.SharedInformation.TalentsPoints > 0)
		{
			// Same scaling as reload time: 0.3 / Level with a floor of 0.1 per point.
			float res = ((0.3f) /PlayerInformation.SharedInformation.Level);
			
			if(res < 0.1f)
				res = 0.1f;
			
			speedCountAdd += res;
			PlayerInformation.SharedInformation.TalentsPoints--;
		}
	}
	
	private void Apply()
	{
		PlayerInformation.SharedInformation.Health += hpCountAdd;
		PlayerInformation.SharedInformation.MaxBulletCount += bagSizeCountAdd;
		PlayerInformation.SharedInformation.CriticalHitChance += critCountAdd;
		// Reload time goes down, matching the minus shown in Update.
		PlayerInformation.SharedInformation.ReloadTime += -rechargeCountAdd;
		PlayerInformation.SharedInformation.MoveSpeed += speedCountAdd;
		critCountAdd = speedCountAdd = rechargeCountAdd = hpCountAdd = bagSizeCountAdd = 0;
		// New baseline, so a later Reset cannot hand back points already committed here.
		beginTalentPoints = PlayerInformation.SharedInformation.TalentsPoints;
	}
	
	private void Reset()
	{
		// Points spent since Start or the last Apply return; pending amounts are dropped without
		// touching any stat.
		PlayerInformation.SharedInformation.TalentsPoints = beginTalentPoints;
		critCountAdd = speedCountAdd = rechargeCountAdd = hpCountAdd = bagSizeCountAdd = 0;
	}
}
