/*
 * Holds the cheats of one ECheatSection, keeping each cheat once and stamping it with this section
 * so CheatModule can later find where to remove it from.
 */
namespace com.garrarel.prehistorik
{
	using BelmeZa;
	using System.Collections.Generic;
	
	public class CheatSection
	{
		private ECheatSection mCheatSection;
		private List<AbstractCheat> mAbstractCheatList;
		
		public CheatSection(ECheatSection aCheatSection)
		{
			mCheatSection = aCheatSection;
			mAbstractCheatList = new List<AbstractCheat>();
		}
		
		/// <summary>
		/// After this the list is null, so AddCheat and RemoveCheat must not be called again.
		/// </summary>
		public void Destroy()
		{
			mAbstractCheatList.Clear();
			mAbstractCheatList = null;
		}
		
		public List<AbstractCheat> CheatList
		{
			get 
			{
				return mAbstractCheatList;
			}
		}
		
		public ECheatSection Section
		{
			get
			{
				return mCheatSection;
			}
		}
		
		/// <summary>
		/// A cheat already present is ignored, so its stamp and position stay unchanged.
		/// </summary>
		public void AddCheat(AbstractCheat aCheat)
		{
			if (!mAbstractCheatList.Contains(aCheat))
			{
				aCheat.CheatSection = mCheatSection;
				mAbstractCheatList.Add(aCheat);
			}
		}
		
		public void RemoveCheat(AbstractCheat aCheat)
		{
			if (mAbstractCheatList.Contains(aCheat))
			{
				mAbstractCheatList.Remove(aCheat);
			}
		}
	}
}
