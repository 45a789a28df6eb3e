/*
 * Reduces a list of needs to one satisfaction level. It counts the level bands each need's current
 * value falls into, turns the counts into shares of the needs that have bands, and picks the
 * largest share. A tie between satisfied and unsatisfied gives NEUTRAL.
 */
using System.Collections.Generic;
using com.garrarel.dinotrux.ai;

public class SatisfactionLevelUtil
{
	public static ESatisfactionLevel ComputeSatisfactionLevel(List<TNeeds> aNeeds)
	{
		// A null list counts as satisfied; an empty list leaves every share at 0, so the tie rule
		// returns NEUTRAL.
		if(aNeeds == null)
		{
			return ESatisfactionLevel.SATISFIED;
		}
		ESatisfactionLevel lSatisfactionLevel = ESatisfactionLevel.UNSATISFIED;
		Dictionary<ESatisfactionLevel,int> lAmountSatisfactionLevel = new Dictionary<ESatisfactionLevel, int>();
		Dictionary<ESatisfactionLevel,float> lPercentageSatisfactionLevel = new Dictionary<ESatisfactionLevel, float>();
		lAmountSatisfactionLevel[ESatisfactionLevel.SATISFIED] = 0;
		lAmountSatisfactionLevel[ESatisfactionLevel.NEUTRAL] = 0;
		lAmountSatisfactionLevel[ESatisfactionLevel.UNSATISFIED] = 0;
		lPercentageSatisfactionLevel[ESatisfactionLevel.SATISFIED] = 0f;
		lPercentageSatisfactionLevel[ESatisfactionLevel.NEUTRAL] = 0f;
		lPercentageSatisfactionLevel[ESatisfactionLevel.UNSATISFIED] = 0f;

		ESatisfactionLevel lSatisfactionLevelTemp;
		int lNbSatisfactionLevelTotal = 0;
		foreach( TNeeds lN in aNeeds)
		{
			int lNeedValue = lN.currentValue;
			if (lN.satisfactionLevelInfo != null && lN.satisfactionLevelInfo.Count > 0)
			{
				foreach(SatisfactionLevelInfo lSLI in lN.satisfactionLevelInfo)
				{
					// Bands are inclusive at both ends. A value that falls in overlapping bands is
					// counted in each, but the need adds only one to the total.
					if (lNeedValue >= lSLI.minValue && lNeedValue <= lSLI.maxValue)
					{
						lSatisfactionLevelTemp = (ESatisfactionLevel) lSLI.satisfactionLevel;
						lAmountSatisfactionLevel[lSatisfactionLevelTemp] = lAmountSatisfactionLevel[lSatisfactionLevelTemp] + 1;
					}
				}
				lNbSatisfactionLevelTotal ++;
			}
		}

		// Needs without bands are left out of the total; if none have bands, all shares stay 0.
		if (lNbSatisfactionLevelTotal != 0)
		{
			lPercentageSatisfactionLevel[ESatisfactionLevel.SATISFIED] = (float)lAmountSatisfactionLevel[ESatisfactionLevel.SATISFIED] 
				/ (float)lNbSatisfactionLevelTotal;

			lPercentageSatisfactionLevel[ESatisfactionLevel.NEUTRAL] = (float)lAmountSatisfactionLevel[ESatisfactionLevel.NEUTRAL] 
				/ (float)lNbSatisfactionLevelTotal;

			lPercentageSatisfactionLevel[ESatisfactionLevel.UNSATISFIED] = (float)lAmountSatisfactionLevel[ESatisfactionLevel.UNSATISFIED] 
				/ (float)lNbSatisfactionLevelTotal;
		}

		// Example: one need each in satisfied, neutral and unsatisfied gives 1/3 each, which is a
		// tie, so NEUTRAL is returned. Two satisfied and one neutral give 0.67, 0.33 and 0, so
		// SATISFIED wins below.
		if (lPercentageSatisfactionLevel[ESatisfactionLevel.SATISFIED] == lPercentageSatisfactionLevel[ESatisfactionLevel.UNSATISFIED])
		{
			lSatisfactionLevel = ESatisfactionLevel.NEUTRAL;
		}
		else
		{
			// The result starts as UNSATISFIED and is replaced by the level with the largest
			// share; the strict > keeps the first level found among equal shares.
			float lMax = 0f;
			foreach(KeyValuePair<ESatisfactionLevel, float> kvp in lPercentageSatisfactionLevel)
			{
				if (kvp.Value > lMax)
				{
					lMax = kvp.Value;
					lSatisfactionLevel = kvp.Key;
				}
			}
		}

		return lSatisfactionLevel;
    }
}
