/*
 * Reads AI timing values from the first TAiConfig in the template cache, and returns fixed
 * fallback values when no such config is loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using com
	.garrarel
		.dinotrux
			.config
				.ai;

public class TAiConfigHelper {

    /// <summary>
    /// Refresh delay returned by GetAIWaitingDelay when no config exists.
    /// </summary>
    private const float FALLBACK_AI_REFRESH=0.01F;

    private static TAiConfig GetConfig()
    {
        List<TAiConfig> configs = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.
            TemplateCache.GetByType<TAiConfig>();

        if (configs.Count < 1)
        {
            return null;
        }
        return configs[0];
    }

	public static float GetAIWaitingDelay()
    {
        TAiConfig config = GetConfig();

        if (config == null)
        {
            return FALLBACK_AI_REFRESH;
        }

        return config.refreshAIDelay;
    }
	
	public static float GetAutoRivalSpawnRandomTime()
	{
        TAiConfig config = GetConfig();

        if (config == null)
        {
            return -1F;
        }
		
		// The float overload of Random.Range can return any value between the two delays, both
		// ends included; without a config, -1 is returned instead.
		return UnityEngine.Random.Range(config.minDelayAutoBadGuy, config.maxDelayAutoBadGuy);
	}
}
