/*
 * Atlas contract: entries and atlas data looked up by index.
 */
using UnityEngine;

namespace BelmeZa
{
	public interface IAtlasIgloo
	{
		BelmeZa.RData GetEntry( int aEnumIndex);
		AtlasData GetAtlasData( int aEnumIndex);
		
		string name{get;}
	}
}
