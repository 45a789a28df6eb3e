/*
 * Skin asset grouping texture materials, voice-over data, animator lookup and glow config.
 */
using UnityEngine;

public class ActorDataInfo : ScriptableObject
{
	public ActorDataTexture m_DataTexture;

	public DataVOContent m_DataVO;

	public ActorDataAnimator m_DataAnimator;

	public ActorPartGlowConfig m_PartGlowConfig;
}
