/*
 * Shows the player's running buffs as small timed icons, rebuilt from scratch every frame. Start
 * fills two fixed lists of five slot positions, one for buffs with a money price and one for the
 * rest. Each Update destroys the previously spawned icons, then walks PlayerInformation's buff
 * states and places a fresh prefab instance for each unexpired buff in the next free slot of its
 * list, with its sprite and remaining time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopWindowManagerSmallBuffs : MonoBehaviour
{
	public GameObject buffSmallPref;
	
	public GameObject smallBuffsContent;
	
	public List<Position> showPointsMoney;
	public List<Position> showPointsGem;
	
	private int buffMoneyCount = 0;
	private int buffGemCount = 0;
	
	private List<GameObject> smallBuffsGO;
	
	private void Start()
	{
		// Any lists set in the Inspector are replaced; gem slots sit at negative x and money slots
		// mirror them at positive x.
		showPointsGem = new List<Position>();
		showPointsGem.Add(new Position(-3.079938f, -2.479883f));
		showPointsGem.Add(new Position(-6.916364f, -6.556072f));
		showPointsGem.Add(new Position(-7.795545f, -11.99099f));
		showPointsGem.Add(new Position(-6.996289f, -17.02628f));
		showPointsGem.Add(new Position(-3.23985f, -20.78277f));
		
		showPointsMoney = new List<Position>();
		showPointsMoney.Add(new Position(8.668872f, -2.479883f));
		showPointsMoney.Add(new Position(12.42537f, -6.556072f));
		showPointsMoney.Add(new Position(13.54433f, -11.99099f));
		showPointsMoney.Add(new Position(12.42537f, -17.02628f));
		showPointsMoney.Add(new Position(8.668872f, -20.78277f));
	}
	
	private void Update()
	{
		MakeSmallBuffsContent();
	}
	
	private void MakeSmallBuffsContent()
	{
		// Slot counters restart on each rebuild, so icons fill from the first slot of each column.
		buffMoneyCount = 0;
		buffGemCount = 0;
		
		if(smallBuffsGO != null)
		{
			int count = smallBuffsGO.Count;

			for(int i = 0 ;i < count; i++)
			{
				// Every icon from the previous rebuild is destroyed before the list is replaced
				// with a new one.
				Destroy(smallBuffsGO[i]);
			}
		}
		
		smallBuffsGO = new List<GameObject>();
		
		int buffCount = PlayerInformation.SharedInformation.BuffStates.Count;
		for(int i = 0 ;i < buffCount;i ++)
		{
			if(!PlayerInformation.SharedInformation.BuffStates[i].IsTimesUp)
			{
				GameObject smallBuffGO = Instantiate(buffSmallPref) as GameObject;
				smallBuffGO.transform.parent = smallBuffsContent.transform;
				
				// Buffs priced above zero go to the money column; a zero or negative price puts
				// the buff in the gem column.
				if(PlayerInformation.SharedInformation.BuffStates[i].Information.Price > 0)
				{
					smallBuffGO.transform.localPosition = new Vector3(showPointsMoney[buffMoneyCount].x, 
															          showPointsMoney[buffMoneyCount].y,
																	  0);
					
					buffMoneyCount++;
				}
				else
				{
					smallBuffGO.transform.localPosition = new Vector3(showPointsGem[buffGemCount].x, 
															          showPointsGem[buffGemCount].y,
																	  0);
					
					buffGemCount++;	
				}
				
				// The name doubles as the sprite name, so each buff Id needs a sprite named buff_
				// plus that Id.
				smallBuffGO.name = "buff_" + PlayerInformation.SharedInformation.BuffStates[i].Information.Id.ToString();
				
				smallBuffGO.GetComponentInChildren<tk2dSlicedSprite>().SetSprite(smallBuffGO.name);
				
				int seconds = PlayerInformation.SharedInformation.BuffStates[i].TimesUp.Seconds;
				string second;
				// Pads seconds to two digits, so 1 minute 5 seconds shows as 1:05; minutes are
				// left unpadded.
				if(seconds < 10)
				{
					 second = "0";
				}
				else
				{
					 second = string.Empty;
				}
				second += seconds.ToString();
				smallBuffGO.GetComponentInChildren<tk2dTextMesh>().text = PlayerInformation.SharedInformation.BuffStates[i].TimesUp.Minutes.ToString() + ":" + second;
				
				smallBuffsGO.Add(smallBuffGO);
			}
		}
	}
}

/// <summary>
/// Plain x/y pair for a slot's local position; z is set to 0 when the position is applied.
/// </summary>
public class Position
{
	public float x;
	public float y;
	 
	public Position(float x, float y)
	{
		this.x = x;
		this.y = y;
	}
}
