/*
 * Plays the "Quotes" sound 0.1 seconds after OnPlayerKilledEnnemy; further kills within that delay
 * restart it, so they give one quote.
 */
using UnityEngine;

public class Quotes : MonoBehaviour 
{
	public SoundBankPlayer soundBank;
	
	bool shouldSaySomething;
	float timeUntilQuote;

	void Start()
	{
		shouldSaySomething = false;
		timeUntilQuote = 0.1f;
	}
	
	void Update () 
	{
		if(shouldSaySomething)
		{
			timeUntilQuote -= Time.deltaTime;
			if(timeUntilQuote < 0.0f)
			{
				shouldSaySomething = false;
				soundBank.PlaySound("Quotes", true);
			}
		}
	}
	
	void OnPlayerKilledEnnemy()
	{
		shouldSaySomething = true;
		timeUntilQuote = 0.1f;
		
	}
}
