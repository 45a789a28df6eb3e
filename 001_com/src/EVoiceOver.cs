/// <summary>
/// Voice-over identifiers numbered implicitly from 0 in declaration order: DStructs103_MODIFIED is
/// 0, OreAdded 1, the tutorial members 2 to 74, and VO_Quotes_Dstructs_02 is 75. Step and extra
/// numbers inside the names have no tie to these values; VO_Revvit_Tutorial_Step05_Extra006 is 30
/// only because it directly follows Extra003 at 29. Since no member sets a value, adding, removing
/// or reordering a line renumbers every member after it, so any value kept as an integer outside
/// the enum would then name a different member.
/// </summary>
public enum EVoiceOver
{
	DStructs103_MODIFIED,
	OreAdded,
	VO_Revvit_Tutorial_Step01_Extra001,
	VO_Revvit_Tutorial_Step01_Extra002,
	VO_Revvit_Tutorial_Step01_Extra003,
	VO_Revvit_Tutorial_Step01_Extra004,
	VO_Revvit_Tutorial_Step01_Extra005,
	VO_Revvit_Tutorial_Step02,
	VO_Revvit_Tutorial_Step02_A,
	VO_Revvit_Tutorial_Step03,
	VO_Revvit_Tutorial_Step03_Extra001,
	VO_Revvit_Tutorial_Step03_Extra002,
	VO_Revvit_Tutorial_Step03_Extra003,
	VO_Revvit_Tutorial_Step03_Extra004,
	VO_Revvit_Tutorial_Step03_Extra005,
	VO_Revvit_Tutorial_Step03_Extra006,
	VO_Revvit_Tutorial_Step03_Extra007,
	VO_Revvit_Tutorial_Step04,
	VO_Revvit_Tutorial_Step04_A,
	VO_Revvit_Tutorial_Step04_A_Extra001,
	VO_Revvit_Tutorial_Step04_A_Extra002,
	VO_Revvit_Tutorial_Step04_A_Extra003,
	VO_Revvit_Tutorial_Step04_A_Extra004,
	VO_Revvit_Tutorial_Step04_A_Extra005,
	VO_Revvit_Tutorial_Step04_B,
	VO_Revvit_Tutorial_Step04_B_Extra001,
	VO_Revvit_Tutorial_Step05,
	VO_Revvit_Tutorial_Step05_Extra001,
	VO_Revvit_Tutorial_Step05_Extra002,
	VO_Revvit_Tutorial_Step05_Extra003,
	VO_Revvit_Tutorial_Step05_Extra006,
	VO_Revvit_Tutorial_Step05_Extra007,
	VO_Revvit_Tutorial_Step06,
	VO_Revvit_Tutorial_Step06_Extra001,
	VO_Revvit_Tutorial_Step07,
	VO_Revvit_Tutorial_Step07_A,
	VO_Revvit_Tutorial_Step07_A_Extra001,
	VO_Revvit_Tutorial_Step07_B,
	VO_Revvit_Tutorial_Step08and9,
	VO_Revvit_Tutorial_Step08and9_Extra001,
	VO_Revvit_Tutorial_Step10,
	VO_Revvit_Tutorial_Step11,
	VO_Revvit_Tutorial_Step11_extra001,
	VO_Revvit_Tutorial_Step12,
	VO_Revvit_Tutorial_Step13,
	VO_Revvit_Tutorial_Step14,
	VO_Revvit_Tutorial_Step14_Extra001,
	VO_Revvit_Tutorial_Step14_Extra002,
	VO_Revvit_Tutorial_Step14_Extra003,
	VO_Revvit_Tutorial_Step14_Extra004,
	VO_Revvit_Tutorial_Step14_Extra005,
	VO_Revvit_Tutorial_Step14_Extra006,
	VO_Revvit_Tutorial_Step14_Extra007,
	VO_Revvit_Tutorial_Step14_Extra008,
	VO_Revvit_Tutorial_Step14_Extra009,
	VO_Revvit_Tutorial_Step14_Extra010,
	VO_Revvit_Tutorial_Step15_A,
	VO_Revvit_Tutorial_Step16,
	VO_Revvit_Tutorial_Step17,
	VO_Revvit_Tutorial_Step17_Extra001,
	VO_Revvit_Tutorial_Step18,
	VO_Revvit_Tutorial_Step18_Extra001,
	VO_Revvit_Tutorial_Step18_Extra002,
	VO_Revvit_Tutorial_Step19,
	VO_Revvit_Tutorial_Step19_Extra001,
	VO_Revvit_Tutorial_Step19_Extra002,
	VO_Revvit_Tutorial_Step20,
	VO_Revvit_Tutorial_Step21_Extra001,
	VO_Revvit_Tutorial_Step22,
	VO_Revvit_Tutorial_Step22_Extra001,
	VO_Revvit_Tutorial_Step22_Extra002,
	VO_Revvit_Tutorial_Step23,
	VO_Revvit_Tutorial_Step24,
	VO_Revvit_Tutorial_Step24_Extra001,
	VO_Revvit_Tutorial_Step24_Extra002,
	VO_Quotes_Dstructs_02,
}
