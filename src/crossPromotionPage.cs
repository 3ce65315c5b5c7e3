using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// A page of the cross promotion: setXmlUnparsed shows each entry of the page's XML (its title and
/// text) as a text line under list, one below the other.
/// </summary>
public class crossPromotionPage : MonoBehaviour
{
	public Transform list;
	public float spacing = 120f;
	protected XElement[] entries;

	public virtual void setXmlUnparsed(string xmlUnparsed)
	{
		if (list == null)
			list = transform;

		entries = XDocument.Parse(xmlUnparsed).Root.Elements().ToArray();
		for (int i = 0; i < entries.Length; i++)
		{
			GameObject line = new GameObject(name + "_entry" + i);
			line.transform.parent = list;
			line.transform.localPosition = new Vector3(0, -i * spacing, 0);
			line.AddComponent<TextMesh>().text = (string)entries[i].Element("title") + "\n" + (string)entries[i].Element("text");
		}
	}
}
