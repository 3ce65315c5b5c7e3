/// <summary>
/// The products page.
/// </summary>
public class productsMenu : crossPromotionPage
{
	public override void setXmlUnparsed(string xmlUnparsed)
	{
		base.setXmlUnparsed(xmlUnparsed);
		CrossPromotionController.Instance.productsReady = true;
	}
}
