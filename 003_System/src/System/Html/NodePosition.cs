namespace System.Html
{
	internal struct NodePosition
	{
		/// <summary> NodePosition singleton that positions prior to any real position </summary>
		/// <remarks>Beware, it should not be modified</remarks>
		internal static readonly NodePosition ReadOnly = new NodePosition();

		/// <summary> NodePosition singleton that must be inserted </summary>
		/// <remarks>Beware, it should not be modified</remarks>
		internal static readonly NodePosition Inserted = new NodePosition(-1, -1, -1, -1);

		internal int NameStartPos;
		internal int NameEndPos;
		internal int ValueStartPos;
		internal int ValueEndPos;

		private int m_NodeStartPos;
		private int m_NodeEndPos;

		internal int NodeStartPos
		{
			get
			{
				// Zero means no node start was set, so the start falls back to the name start; an
				// explicit start of 0 behaves the same way.
				if (m_NodeStartPos != 0)
				{
					return m_NodeStartPos;
				}
				else
				{
					return NameStartPos;
				}
			}
			set { m_NodeStartPos = value; }
		}
		internal int NodeEndPos
		{
			get
			{
				// Likewise zero falls back to the value end, so an explicit end of 0 cannot be
				// stored.
				if (m_NodeEndPos != 0)
				{
					return m_NodeEndPos;
				}
				else
				{
					return ValueEndPos;
				}
			}
			set { m_NodeEndPos = value; }
		}
		/// <summary> Constructor sets all of the defined positions </summary>
		/// <param name="startName">name start position</param>
		/// <param name="endName">name end position</param>
		/// <param name="startVal">value start position</param>
		/// <param name="endVal">value end position</param>
		private NodePosition(int startName, int endName, int startVal, int endVal)
		{
			// A struct constructor must assign every field, and zero leaves the node bounds
			// following the name and value positions.
			m_NodeStartPos = 0; m_NodeEndPos = 0;
			NameEndPos = endName; ValueStartPos = startVal; NameStartPos = startName; ValueEndPos = endVal;
		}
	}
	//class NodePosition
}
