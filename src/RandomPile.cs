using UnityEngine;
using System.Collections;

/// <summary>
/// Hands out each index 0..length-1 once per pile in random order.
/// </summary>
public class RandomPile
{
	private Queue queue = new Queue();
	/// <summary>
	/// -2 never equals a usable length, so the next refill counts as a new size.
	/// </summary>
	private int lastRequestedSize = -2;
	
	public RandomPile(){}
	
	/// <summary>
	/// Generates the queue based off the length passed, and ignores the specified index.
	/// </summary>
	/// <param name="length">Length of the random pile.</param>
	/// <param name="ignoreIndex">Index value to ignore.</param>
	private void GenerateQueue(int length, int ignoreIndex)
	{
		//make us a list
		ArrayList list = new ArrayList();
		
		//add values
		for (int i = 0; i < length; i++)
		{
			list.Add(i);
		}
		//start generating random queue
		bool firstValue = true;
		while(list.Count > 0)
		{
			//get a random value size that is based on whether it is the first go around
			int value;
			// Range's max is exclusive, so the first draw takes positions 1..Count-1.
			if(firstValue && list.Count > 1)
			{
				//if its the first value, we are going to request it once from the random function whether it is the value to be ignored. This way we will always at least go through all the numbers once between calls.
				value = UnityEngine.Random.Range(1, list.Count);
			}
			else
			{
				value = UnityEngine.Random.Range(0, list.Count);
			}
			
			//get the actual index number
			int randomLottery = (int)list[value];
			
			if(firstValue)
			{
				if(randomLottery == ignoreIndex)
				{
					// Step to the neighbouring slot, wrapping to 0. Values are distinct, so the
					// first pick never equals ignoreIndex when length > 1.
					value += 1;
					//make sure we are within bounds
					if(value >= list.Count)
					{
						value = 0;
					}
				}
				randomLottery = (int)list[value];
				//reset value
				firstValue = false;
			}
			
			
			//remove the number from the list
			list.RemoveAt(value);
			//queue the number
			queue.Enqueue(randomLottery);
		}
	}
	
	/// <summary>
	/// Resets the random pile.
	/// </summary>
	public void ResetRandom()
	{
		//fake the last requested length with a bad number
		this.lastRequestedSize = -2;
		//reset the queue
		this.queue.Clear();
	}
	
	/// <summary>
	/// Resets the random pile and ignore the specified index value.
	/// </summary>
	/// <param name="length">Length.</param>
	/// <param name="ignoreIndex">Ignore index.</param>
	public void ResetRandomAndIgnore(int length, int ignoreIndex)
	{
		//reset the queue
		this.queue.Clear();
		//fill the queue
		this.GenerateQueue(length, ignoreIndex);
		//reset the last requested value
		this.lastRequestedSize = length;
	}
	
	/// <summary>
	/// Gets the next random index based off the length.
	/// </summary>
	/// <returns>The next random index.</returns>
	/// <param name="length">Lenght.</param>
	public int GetNextIndex(int length)
	{
		
		//catch bad lengths
		if(length <= 0)
		{
			// Non-positive lengths return 0 and leave the pile untouched.
			return 0;
		}
		
		// With one entry left and the same length, return it and start the next pile avoiding it.
		// For length 3 with 2 left, the new pile starts with 0 or 1.
		if(queue.Count <= 1 || this.lastRequestedSize != length)
		{
			//fill the queue
			if(queue.Count >= 1 && this.lastRequestedSize == length)
			{
				//cache the last called value
				int lastIndex = (int)queue.Dequeue();
				//generate the next queue of indexes to get
				GenerateQueue(length, lastIndex);
				//return the last value
				return lastIndex;
			}
			else
			{
				// -1 avoids nothing because indexes are never negative. Indexes left from another
				// length are dropped first.
				queue.Clear();
				GenerateQueue(length, -1);
			}
		}
		
		//cache the length requested
		this.lastRequestedSize = length;
		
		//return the next value
		return (int)queue.Dequeue();
	}
}
