/// <summary>
/// Reduces 32-bit pixels to a palette of at most maxColors colours using an octree. At each level a
/// child is chosen from one bit of each colour byte, and leaves accumulate colour sums. Whenever
/// the leaves exceed the limit, the deepest mergeable node folds its children into itself.
/// GeneratePalette runs Add and Trim for every pixel, then averages each leaf into an opaque entry
/// and stores that entry's index in the leaf. ClosestPaletteMatch relies on those indexes, so it
/// must be called after GeneratePalette.
/// </summary>
class OctreeQuantizer
{
	private class Node
	{
		public Node[] nodes = new Node[8];
		public uint PixelCount;
		public uint RedSum;
		public uint GreenSum;
		public uint BlueSum;
		public int PaletteIndex;

		public Node()
		{
			for (int s = 0; s < 8; s++)
				nodes[s] = null;

			PixelCount = RedSum = GreenSum = BlueSum = 0;
			PaletteIndex = -1;
		}

		public bool HasChildren
		{
			get	{
				for (int s = 0; s < 8; s++)
					if (nodes[s] != null)
						return true;

				return false;
			}
		}

		public uint Trim()
		{
			uint leavesDeleted = 0;

			for(int s=0; s<8; s++)
				if(nodes[s] != null) {
					PixelCount += nodes[s].PixelCount;
					RedSum += nodes[s].RedSum;
					GreenSum += nodes[s].GreenSum;
					BlueSum += nodes[s].BlueSum;
					nodes[s] = null;
					leavesDeleted++;
				}
	
			return leavesDeleted;
		}
	}


	Node m_root;
	System.Collections.Generic.Stack<Node>[] m_trimmable;
	uint m_leafCount;
	uint m_maxClrs;

	public OctreeQuantizer(uint maxColors)
	{
		if(maxColors < 2)
			throw new System.ArgumentException("Maximum color count for octree quantizer must be at least two.");

		m_root = new Node();
		m_maxClrs = maxColors;
		m_trimmable = new System.Collections.Generic.Stack<Node>[8];

		for(int s=0; s<8; s++)
			m_trimmable[s] = new System.Collections.Generic.Stack<Node>();

		m_trimmable[0].Push(m_root);
		m_leafCount = 0;
	}

	~OctreeQuantizer()
	{
		for(int s=0; s<m_trimmable.Length; s++)
			m_trimmable[s].Clear();
	}

	void Add(uint color)
	{
		int i=0;
		uint r = (color & 0xFF0000) >> 16;
		uint g = (color & 0xFF00) >> 8;
		uint b = (color & 0xFF);

		Node currentNode = m_root;

		for( ; i<8; ++i) {
			// The top bit of bits 16–23 becomes index bit 0, that of bits 8–15 becomes bit 1, and
			// that of the low byte becomes bit 2. For 0x80FF00 at the first level this gives 1|2|0
			// = 3.
			uint idx =  ((r & 0x80) >> 7) |
						((g & 0x80) >> 6) |
						((b & 0x80) >> 5);

			if(currentNode.nodes[idx] == null) {
				currentNode.nodes[idx] = new Node();

				// Depth-8 nodes are leaves and only raise the count, while shallower new nodes
				// become merge candidates for Trim.
				if(i != 7)
					m_trimmable[i+1].Push(currentNode.nodes[idx]);
				else
					m_leafCount++;
			}

			currentNode = currentNode.nodes[idx];

			// A node that already holds pixels is a leaf, possibly one made by merging, so the
			// colour is added there instead of growing a deeper branch.
			if(currentNode.PixelCount > 0)
				break;

			r <<= 1;
			g <<= 1;
			b <<= 1;
		}

		++currentNode.PixelCount;
		currentNode.RedSum += (color & 0xFF0000) >> 16;
		currentNode.GreenSum += (color & 0xFF00) >> 8;
		currentNode.BlueSum += (color & 0xFF);
	}

	static uint Closest(uint clr, uint[] Palette, uint MaxSearchCount, short[] Perrors)
	{
		uint i;
		uint index = 0;
		uint diff = 0xFFFFFF;


		for(i=0; i<MaxSearchCount; ++i) {
			uint testClr = Palette[i];

			uint testR = testClr & 0x000000FF;
			uint testG = (testClr & 0x0000FF00) >> 8;
			uint testB = (testClr & 0x00FF0000) >> 16;

			uint desiredR = clr & 0x000000FF;
			uint desiredG = (clr & 0x0000FF00) >> 8;
			uint desiredB = (clr & 0x00FF0000) >> 16;

			// Unsigned differences wrap, but squaring a wrapped value gives the true square modulo
			// 2^32. The sum is at most 3·255² = 195075, below the starting 0xFFFFFF, so the first
			// entry always becomes the candidate.
			uint thisDist = (testR-desiredR) * (testR-desiredR) + (testG-desiredG) * (testG-desiredG) + (testB-desiredB) * (testB-desiredB);

			if(thisDist == 0) {
				Perrors[0]=Perrors[1]=Perrors[2]=Perrors[3]=0;
				return i;
			}

			if(thisDist < diff) {
				index = i;
				diff = thisDist;
			}
		}

		uint chosen = Palette[index];

		// Each error is the palette byte minus the input byte, from the low byte up, with
		// Perrors[3] holding the top byte. Perrors therefore needs at least four slots.
		Perrors[0] = (short)((byte)chosen - (byte)clr);
		Perrors[1] = (short)(((chosen & 0x0000FF00) >> 8) - ((clr & 0x0000FF00) >> 8));
		Perrors[2] = (short)(((chosen & 0x00FF0000) >> 16) - ((clr & 0x00FF0000) >> 16));
		Perrors[3] = (short)(((chosen & 0xFF000000) >> 24) - ((clr & 0xFF000000) >> 24));

		return index;
	}

	public byte ClosestPaletteMatch(uint clr, uint[] Palette, uint MaxSearchCount, short[] Perrors)
	{
		byte[] masks = { 0x80, 0x40, 0x20, 0x10, 0x8, 0x4, 0x2, 0x01 };

		byte r = (byte)clr;
		byte g = (byte)(clr >> 8);
		byte b = (byte)(clr >> 16);

		int i;

		Node currentNode = m_root;

		for(i=0; i<8; ++i) {
			int depth = 7-i;
			// This uses the same encoding as Add, with r naming the low byte and b naming bits
			// 16–23, so both walks choose identical children.
			int idx= ((r & masks[i]) >> depth << 2) | ((g & masks[i]) >> depth << 1) | ((b & masks[i]) >> depth);

			currentNode = currentNode.nodes[idx];

			if(currentNode == null)
				return (byte)Closest(clr, Palette, MaxSearchCount, Perrors);

			if(currentNode.PixelCount > 0) {
				uint chosen = Palette[currentNode.PaletteIndex];

				Perrors[0] = (short)((byte)chosen - (byte)clr);
				Perrors[1] = (short)(((chosen & 0x0000FF00) >> 8) - ((clr & 0x0000FF00) >> 8));
				Perrors[2] = (short)(((chosen & 0x00FF0000) >> 16) - ((clr & 0x00FF0000) >> 16));
				Perrors[3] = (short)(((chosen & 0xFF000000) >> 24) - ((clr & 0xFF000000) >> 24));
				return (byte)currentNode.PaletteIndex;
			}
		}

		
		return 0;
	}

	public unsafe uint[] GeneratePalette(uint* img, int pixelCount)
	{
		int i;

		// Trimming after every pixel keeps the leaf count at or below maxColors, which bounds the
		// palette length. With no pixels, the palette is empty.
		for(i=0; i<pixelCount; ++i) {
			Add(img[i]);

			Trim();
		}

		uint[] palette = new uint[m_leafCount];

		int index=0;
		foreach(Node n in m_root.nodes)
			RecurseAdd(n, palette, ref index);

		if(index < palette.Length)
			throw new System.Exception("OctreeQuantizer: Not all palette entries were filled");

		return palette;
	}

	void RecurseAdd(Node n, uint[] palette, ref int index)
	{
		if(n == null)
			return;

		if(n.HasChildren) {
			foreach(Node next in n.nodes)
				RecurseAdd(next, palette, ref index);
		} else {
			// Each byte is the leaf's mean: a RedSum of 300 over 2 pixels gives 150.
			uint r = n.RedSum / n.PixelCount;
			uint g = n.GreenSum / n.PixelCount;
			uint b = n.BlueSum / n.PixelCount;

			palette[index] = 0xFF000000 | (r << 16) | (g << 8) |b;
			n.PaletteIndex = index;
			++index;
		}
	}

	void Trim()
	{
		// Each merge removes the node's children and counts the node back as one leaf, so a node
		// with three leaf children takes 9 leaves to 7.
		while(m_leafCount > m_maxClrs) {
			int level=7;

			// The search starts at the deepest level. Because all deeper stacks are empty, every
			// child of the popped node has already been merged into a leaf, and folding those
			// children loses no deeper nodes.
			while(m_trimmable[level].Count == 0)
				--level;

			Node t = m_trimmable[level].Pop();
			m_leafCount -= t.Trim();
			++m_leafCount;
		}
	}
};
