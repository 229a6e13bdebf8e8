namespace Selmetra.Thermography.LibSupport1
{
    /// <summary>An entry of a frame's code table: a symbol, the length of its code and the code.</summary>
    internal struct codeTableEntry_t
    {
        public ushort symbol;
        public ushort codeLength;
        public uint code;
    }

    /// <summary>A node of the decoding tree: each child is 0 (none), a node index, or -(code table entry).</summary>
    internal struct huffNode_t
    {
        public int child0;
        public int child1;
    }

    /// <summary>
    /// A compressed frame is a run of 16-bit words: the number of code table entries, then per
    /// entry its symbol and code length (1..16), then the codes, most significant bit first.
    /// Codes are canonical: ordered by length, then symbol.
    /// </summary>
    internal unsafe partial class HuffmanDecompressor
    {
        private const int MaxCodeTableEntries = 12288 / 8 - 1;
        private const int MaxTreeNodes = 65536 / 8;

        /// <summary>Sets the compressed words the next Decode calls read.</summary>
        public void Open(ushort* input, int inputWords)
        {
            InputBuffer = input;
            InputBufferSize = inputWords;
            InputIndex = 0;
            InputEndIndex = inputWords - 1;
            ShiftReg = 0;
            ShiftTotal = 0;
        }

        private bool readCodeTable()
        {
            Close();
            if (InputBuffer == null || InputIndex > InputEndIndex)
                return false;
            CodeTableLength = InputBuffer[InputIndex++];
            if (CodeTableLength == 0 || CodeTableLength > MaxCodeTableEntries || InputIndex + 2 * CodeTableLength > InputBufferSize)
            {
                CodeTableLength = 0;
                return false;
            }
            MinCodeLength = int.MaxValue;
            MaxCodeLength = 0;
            TotalCodeLength = 0;
            for (int i = 1; i <= CodeTableLength; i++)
            {
                CodeTable[i].symbol = InputBuffer[InputIndex++];
                CodeTable[i].codeLength = InputBuffer[InputIndex++];
                int len = CodeTable[i].codeLength;
                if (len < 1 || len > 16)
                    return false;
                MinCodeLength = System.Math.Min(MinCodeLength, len);
                MaxCodeLength = System.Math.Max(MaxCodeLength, len);
                TotalCodeLength += len;
                HuffSort[i - 1] = (ushort)i;
            }
            // Canonical order: by code length, then by symbol (insertion sort, tables are small).
            for (int i = 1; i < CodeTableLength; i++)
            {
                ushort e = HuffSort[i];
                int j = i - 1;
                while (j >= 0 && Before(e, HuffSort[j]))
                {
                    HuffSort[j + 1] = HuffSort[j];
                    j--;
                }
                HuffSort[j + 1] = e;
            }
            for (int n = 0; n < MaxTreeNodes; n++)
                HuffTree[n].child0 = HuffTree[n].child1 = 0;
            int nodeCount = 1;
            uint code = 0;
            int prevLen = CodeTable[HuffSort[0]].codeLength;
            for (int k = 0; k < CodeTableLength; k++)
            {
                int e = HuffSort[k];
                int len = CodeTable[e].codeLength;
                code <<= len - prevLen;
                prevLen = len;
                if (code >> len != 0)
                    return false;
                CodeTable[e].code = code;
                int node = 0;
                for (int b = len - 1; b >= 0; b--)
                {
                    bool one = ((code >> b) & 1) != 0;
                    int child = one ? HuffTree[node].child1 : HuffTree[node].child0;
                    if (b == 0)
                    {
                        if (child != 0)
                            return false;
                        child = -e;
                    }
                    else if (child == 0)
                    {
                        if (nodeCount >= MaxTreeNodes)
                            return false;
                        child = nodeCount++;
                    }
                    else if (child < 0)
                    {
                        return false;
                    }
                    if (one)
                        HuffTree[node].child1 = child;
                    else
                        HuffTree[node].child0 = child;
                    node = child;
                }
                code++;
            }
            return true;
        }

        private bool Before(ushort a, ushort b)
        {
            int la = CodeTable[a].codeLength, lb = CodeTable[b].codeLength;
            return la < lb || (la == lb && CodeTable[a].symbol < CodeTable[b].symbol);
        }

        private int nextBit()
        {
            if (ShiftTotal == 0)
            {
                if (InputIndex >= InputBufferSize)
                    return -1;
                ShiftReg = InputBuffer[InputIndex];
            }
            int bit = (int)((ShiftReg >> (15 - (int)ShiftTotal)) & 1);
            if (++ShiftTotal == 16)
            {
                ShiftTotal = 0;
                InputIndex++;
            }
            return bit;
        }

        /// <summary>The next decoded symbol (counted in the histogram); -1 for a code not in the table or the end of the input.</summary>
        private int getNextSymbol()
        {
            int node = 0;
            for (int depth = 0; depth < 16; depth++)
            {
                int bit = nextBit();
                if (bit < 0)
                    return -1;
                int child = bit != 0 ? HuffTree[node].child1 : HuffTree[node].child0;
                if (child < 0)
                {
                    ushort symbol = CodeTable[-child].symbol;
                    Histogram[symbol]++;
                    return symbol;
                }
                if (child == 0)
                    return -1;
                node = child;
            }
            return -1;
        }
    }
}
