/*
 * Result of a census version search: online flag and best version found.
 */
using BelmeZa;

public class CensusVersion
{
	public bool m_Online;

	public int m_BestCensusVersion = -1;
}
