/*
 * Holds a store's contact details on top of the base ASHb fields and converts them to and from a
 * "store" XML element. ASHbHouse nests this element inside its own XML and calls parse on it.
 */
using System.Xml.Linq;

namespace pelrilor
{
	public class ASHbStore : ASHb
	{
		public string phone { get; set; }
		public string web { get; set; }
		public string mail { get; set; }

		/// <summary>
		/// Starts the contact fields at "" so the XML holds empty elements instead of null content.
		/// </summary>
		public ASHbStore()
		{
			this.phone = "";
			this.web = "";
			this.mail = "";
		}

		// convert object to xml element
		public XElement ToElement()
		{
			// The element order differs from the order parse reads in, but parse looks each
			// element up by name, so the order does not matter.
			XElement node = new XElement ("store");

			node.Add (new XElement ("id", uid));
			node.Add (new XElement ("name", name));
			node.Add (new XElement ("longitude", longitude));
			node.Add (new XElement ("latitude", latitude));
			node.Add (new XElement ("phone", phone));
			node.Add (new XElement ("web", web));
			node.Add (new XElement ("mail", mail));
			node.Add (new XElement ("address", address));

			return node;
		}

		/// <summary>
		/// Only the elements present are copied, and a null node leaves the store unchanged.
		/// </summary>
		public void parse(XElement node)
		{
			if (node == null) {
				return;
			}

			XElement item;
			item = node.Element ("id");
			if (item != null) {
				this.uid = item.Value;
			}

			item = node.Element ("name");
			if (item != null) {
				this.name = item.Value;
			}

			item = node.Element ("latitude");
			if (item != null) {
				this.latitude = item.Value;
			}

			item = node.Element ("longitude");
			if (item != null) {
				this.longitude = item.Value;
			}

			item = node.Element ("phone");
			if (item != null) {
				this.phone = item.Value;
			}

			item = node.Element ("web");
			if (item != null) {
				this.web = item.Value;
			}

			item = node.Element ("mail");
			if (item != null) {
				this.mail = item.Value;
			}

			item = node.Element ("address");
			if (item != null) {
				this.address = item.Value;
			}
		}
	}
}
