using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IS2
{
	internal partial class TDataSegment_Movie
	{
		/// <summary>
		/// The temperatures of a frame stored compressed: each frame holds its values Huffman-coded
		/// after the frame header; a delta frame holds the differences to the frame before it. The
		/// values are decoded from the last full frame on, turned into temperatures like
		/// uncompressed frames and cached. Null with err 13 for a frame that cannot be decoded.
		/// </summary>
		protected virtual unsafe float* GetIRSensorDataPtrDirect_compressed(int frameIndex, ref int err)
		{
			T_VIDEO_V1* pHeader = GetHeaderDataPtr_V1();
			if (pHeader == null)
			{
				err = ERROR_INVALID_DATA;
				return null;
			}
			if (m_frameLookupTable == null)
			{
				ExtractFrameLookupTable(pHeader);
			}
			if (FindCachedFrameIndex(frameIndex) == -1)
			{
				const int count = MovieFrameWidth * MovieFrameHeight;
				float scale = *(uint*)((byte*)pHeader + VideoHeader_ScaleOffset);
				int first = frameIndex;
				while (first > 0 && GetFrameType(first) == IRData.T_VIDEO_FRAME_TYPE.DELTA_FRAME)
				{
					first--;
				}
				short[] values = new short[count];
				ushort[] decoded = new ushort[count];
				for (int f = first; f <= frameIndex; f++)
				{
					byte* pFrame = (byte*)GetFramePointer(f);
					int frameSize = pFrame == null ? 0 : *(int*)(pFrame + Frame_SizeOffset);
					if (frameSize <= Frame_PixelDataOffset)
					{
						err = ERROR_INVALID_DATA;
						return null;
					}
					fixed (ushort* pDecoded = decoded)
					{
						m_decompressor.Open((ushort*)(pFrame + Frame_PixelDataOffset), (frameSize - Frame_PixelDataOffset) / 2);
						if (m_decompressor.Decode(pDecoded, count) != count)
						{
							err = ERROR_INVALID_DATA;
							return null;
						}
					}
					for (int i = 0; i < count; i++)
					{
						values[i] = f == first ? (short)decoded[i] : (short)(values[i] + (short)decoded[i]);
					}
				}
				MemoryBlock frameBlock = MemoryBlock.New((uint)count * 4);
				float* pTemps = (float*)frameBlock.GetMemoryPtrDirect();
				for (int column = 0; column < MovieFrameWidth; column++)
				{
					for (int row = MovieFrameHeight - 1; row >= 0; row--)
					{
						*pTemps++ = (float)(values[row * MovieFrameWidth + column] / (double)scale);
					}
				}
				CacheFrame(frameIndex, frameBlock);
			}
			FrameCacheEntry entry = FindCachedFrame(frameIndex);
			if (entry == null)
			{
				return null;
			}
			err = 0;
			return (float*)entry.packedData.op_MemberSelection().GetMemoryPtrDirect();
		}
	}
}
