/*
 * Debug config asset holding fake Google and Apple price lists and the simulated delays, loaded by
 * name from the Configs location through SODataAcess.
 */
using System.Collections.Generic;
using UnityEngine;

public class InAppPurchaseDebugSO : ScriptableObject
{
	public List<PurchaseProjectInfo> m_FromGoogle;
	public List<PurchaseProjectInfo> m_FromApple;
	public float m_DelayFirstLoading;
	public float m_DelayBuy;
	public float m_DelayRestore;
}

public class InAppPurchaseDebugSOAcess : SODataAcess<InAppPurchaseDebugSO>
{
	public static InAppPurchaseDebugSO Instance
	{
		get { return GetInstance("Configs", "InAppPurchaseDebugSO"); }
	}
}
