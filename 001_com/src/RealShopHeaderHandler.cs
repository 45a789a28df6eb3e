/*
 * Switches the shop screen header between the shop header and the shared video/image header, and
 * for image or video types sets the localized title and the icon sprite name.
 */
using UnityEngine;

public class RealShopHeaderHandler : MonoBehaviour
{
	public GameObject m_HeaderVideoImage;

	public GameObject m_HeaderShop;

	public string m_IconVideoName;

	public string m_IconImageName;

	public UILabel m_LabelHeader;

	public UISprite m_IconHeader;

	public void SetHeader(ERealShopContentType aContentType)
	{
		m_HeaderVideoImage.SetActive(aContentType != ERealShopContentType.SHOP);
		m_HeaderShop.SetActive(aContentType == ERealShopContentType.SHOP);
		// SHOP only toggles the objects above; the label and icon keep their earlier values.
		switch (aContentType)
		{
		case ERealShopContentType.IMAGE:
			m_LabelHeader.text = Localizer.GetString(LocalizationContent_UI.IMAGE_STREAMING_SHOP_TITLE);
			m_IconHeader.spriteName = m_IconImageName;
			break;
		case ERealShopContentType.VIDEO_STREAMING:
			m_LabelHeader.text = Localizer.GetString(LocalizationContent_UI.VIDEO_STREAMING_SHOP_TITLE);
			m_IconHeader.spriteName = m_IconVideoName;
			break;
		}
	}
}
