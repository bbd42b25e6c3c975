using System.Xml;
using System.Collections;

namespace System.Html.Specialized
{
	/// <summary>
	/// Provides a list of HtmlNode instances
	/// </summary>
	public sealed class HtmlNodeList : System.Collections.Generic.IEnumerable<HtmlNode>
	{
		/// <summary>
		/// Copies the nodes once, so later changes to nodeList are not seen. Every node must
		/// implement IHtmlNodeReferenceHolder, or the constructor throws and no list is made.
		/// </summary>
		internal HtmlNodeList(XmlNodeList nodeList)
		{
			m_List = new System.Collections.Generic.List<HtmlNode>();

			foreach(XmlNode node in nodeList)
			{
				IHtmlNodeReferenceHolder ihnrh = node as IHtmlNodeReferenceHolder;

				if(ihnrh != null)
				{
					m_List.Add(ihnrh.HtmlNodeReference);
				}
				else
				{
					throw new HtmlParserException("Unexpected node type!");
				}
			}
		}

		System.Collections.Generic.IEnumerator<HtmlNode> System.Collections.Generic.IEnumerable<HtmlNode>.GetEnumerator()
		{
			return this.m_List.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.m_List.GetEnumerator();
		}

		internal System.Collections.Generic.List<HtmlNode> m_List;

		/// <summary>
		/// The number of nodes in the node list.
		/// </summary>
		public int Count
		{
			get
			{
				return this.m_List.Count;
			}
		}

		/// <summary>
		/// Returns the node within the specified index of the collection.
		/// </summary>
		public HtmlNode this[int index]
		{
			// An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the
			// underlying List.
			get
			{
				return this.m_List[index];
			}
		}
	}
}
