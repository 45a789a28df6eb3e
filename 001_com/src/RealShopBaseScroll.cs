/*
 * Base row for shop lists that routes a clicked content item by its type: shop items open a
 * leave-app confirmation and then the URL, images open the image screen through a coroutine, and
 * videos play full screen. Image and video clicks first check for a connection; when offline they
 * show a popup that retries the same click through a callback, with the arguments packed in an
 * object array. m_IsLoading is static, so a single image screen load runs at a time across all
 * rows, and pooling a row stops its pending load and clears the flag.
 */
using System.Collections;
using com.garrarel.dinotrux.shop.realshop;
using BelmeZa;
using UnityEngine;

public class RealShopBaseScroll : ScrollableRenderer
{
	protected static bool m_IsLoading = false;

	private IEnumerator m_DisplayImageCoroutine;

	public override void OnPool()
	{
		if (m_DisplayImageCoroutine != null)
		{
			// Hides the image screen this row was opening before stopping the coroutine that would
			// have initialised it.
			ScreenManager.Instance.HideScreen(EScreenMap.Value[EScreen.ShowImageScreen].m_Screen);
			StopCoroutine(m_DisplayImageCoroutine);
			m_DisplayImageCoroutine = null;
			m_IsLoading = false;
		}
		base.OnPool();
	}

	protected void ClickRealShopContent(RealShopContent aContent, ERealShopContentType aContentType)
	{
		switch (aContentType)
		{
		case ERealShopContentType.SHOP:
			ShopClick(aContent);
			break;
		case ERealShopContentType.IMAGE:
			ImageClick(aContent, aContentType);
			break;
		case ERealShopContentType.VIDEO_STREAMING:
			VideoStreamingClick(aContent);
			break;
		}
	}

	private void VideoStreamingClick(RealShopContent aContent)
	{
		if (!MonoSingleton<DSPManager>.Instance.CheckForInternetConnection())
		{
			object[] a_Parms = new object[1]
			{
				aContent
			};
			MonoSingleton<PopupManager>.Instance.ShowInternetConnectionNotAvailablePopup(InternetConnectionRestablishedPlayVideo, a_Parms);
		}
		else if (!string.IsNullOrEmpty(aContent.urlLoadAtClick))
		{
			SendAnalytics(aContent);
			// Analytics are sent before playback starts.
			Handheld.PlayFullScreenMovie(aContent.urlLoadAtClick);
		}
	}

	private void SendAnalytics(RealShopContent aContent)
	{
		// Reports for the first shop template whose content list holds this item, by that
		// template's type; nothing is reported if none matches.
		System.Collections.Generic.List<TRealShop> byType = com.garrarel.snowstorm.template.TemplateManager.Instance.TemplateCache.GetByType<TRealShop>();
		foreach (TRealShop item in byType)
		{
			if (item.realShopContents.Contains(aContent))
			{
				if (item.contentType == (int)ERealShopContentType.VIDEO_STREAMING)
				{
					AnalyticsUtils.ReportPlayVideo(item.Name);
				}
				else if (item.contentType == (int)ERealShopContentType.IMAGE)
				{
					AnalyticsUtils.ReportShowImage(item.Name);
				}
				break;
			}
		}
	}

	private void InternetConnectionRestablishedPlayVideo(bool aSuccess, object[] aParm)
	{
		if (aSuccess)
		{
			// Index 0 holds the content packed in VideoStreamingClick.
			VideoStreamingClick((RealShopContent)aParm[0]);
		}
	}

	private void ImageClick(RealShopContent aContent, ERealShopContentType aContentType)
	{
		if (!MonoSingleton<DSPManager>.Instance.CheckForInternetConnection())
		{
			object[] a_Parms = new object[2]
			{
				aContent,
				aContentType
			};
			MonoSingleton<PopupManager>.Instance.ShowInternetConnectionNotAvailablePopup(InternetConnectionRestablishedImageClick, a_Parms);
		}
		else if (!m_IsLoading)
		{
			// Set before the coroutine starts so image clicks on any row are ignored until the
			// screen has been initialised.
			m_IsLoading = true;
			m_DisplayImageCoroutine = ImageScreenLoading(aContent, aContentType);
			SendAnalytics(aContent);
			StartCoroutine(m_DisplayImageCoroutine);
		}
	}

	private void InternetConnectionRestablishedImageClick(bool aSuccess, object[] aParam)
	{
		if (aSuccess)
		{
			ImageClick((RealShopContent)aParam[0], (ERealShopContentType)(int)aParam[1]);
		}
	}

	private IEnumerator ImageScreenLoading(RealShopContent aContent, ERealShopContentType aContentType)
	{
		Coroutine<UIScreen> loader = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.ShowImageScreen].m_Screen, EScreenMap.Value[EScreen.ShowImageScreen].m_Layer);
		yield return loader.coroutine;
		((ShowImageScreen)loader.Value).Init(aContent, aContentType);
		// Cleared once the screen is initialised, so a later OnPool no longer hides it.
		m_DisplayImageCoroutine = null;
		m_IsLoading = false;
	}

	private void ShopClick(RealShopContent aContent)
	{
		if (!string.IsNullOrEmpty(aContent.urlLoadAtClick))
		{
			// The URL travels to the confirmation callback as the first parameter.
			MonoSingleton<PopupManager>.Instance.ShowLeaveAppConfirmationPopup(OnLeaveAppConfirmationPopup, new object[] { aContent.urlLoadAtClick });
		}
	}

	private void OnLeaveAppConfirmationPopup(object[] aParams)
	{
		Application.OpenURL((string)aParams[0]);
	}
}
