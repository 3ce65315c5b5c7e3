using System.Collections;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The more apps page: a draggable list of apps, and the featured app's icon for the splash banner.
/// </summary>
public class appLinksMenu : crossPromotionPage
{
	private Texture featuredAppIcon;

	public override void setXmlUnparsed(string xmlUnparsed)
	{
		base.setXmlUnparsed(xmlUnparsed);

		// The list can be dragged up until its last entry reaches the top.
		dragButton drag = list.GetComponent<dragButton>();
		if (drag != null)
			drag.setBottomPos(new Vector3(0, -(entries.Length - 1) * spacing, 0));

		StartCoroutine(loadFeaturedAppIcon());
	}

	private IEnumerator loadFeaturedAppIcon()
	{
		XElement featured = entries.FirstOrDefault(x => (string)x.Attribute("featured") == "1") ?? entries.First();
		string icon = (string)featured.Element("icon");

		if (CrossPromotionSettings.isOnline)
		{
			WWW www = new WWW(icon);
			yield return www;
			featuredAppIcon = www.texture;
		}
		else
		{
			featuredAppIcon = Resources.Load(icon) as Texture2D;
		}

		CrossPromotionController.Instance.moreAppsReady = true;
	}

	public Texture getFeaturedAppIcon()
	{
		return featuredAppIcon;
	}
}
