/// <summary>
/// The information page for parents.
/// </summary>
public class informationMenu : crossPromotionPage
{
	public override void setXmlUnparsed(string xmlUnparsed)
	{
		base.setXmlUnparsed(xmlUnparsed);
		CrossPromotionController.Instance.informationReady = true;
	}
}
