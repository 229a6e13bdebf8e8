/*
 * Builds a histogram of float samples between a given minimum and maximum using
 * UltraContrast_HistogramBucket_Romulus bins, then answers queries on it. Process must run first.
 * It allocates the bins, gives them equal-width bounds, and places each sample by computing an
 * index, correcting it by walking to the neighbouring bin whose bounds contain the value, and
 * calling Update on that bin. The lookup methods read buckets, bucketsLength, _minValue and
 * _maxValue from that run and return fixed results when no bins exist. UpdateBinLogCounts turns
 * the bin counts into a running sum of integer base-2 logarithms.
 */
using System;

namespace Selmetra.Thermography.IRImage
{
    /// <title>
    ///     Internal class <c>UltraContrast_Histogram_Romulus</c>
    /// </title>
    internal unsafe class UltraContrast_Histogram_Romulus
    {
        public UltraContrast_Histogram_Romulus()
        {
            // The range stays zero and no buckets exist until Process runs.
            bucketsLength = 0;
            _minValue = 0.0F;
            _maxValue = 0.0F;
        }

        public void Process(float* originalData, uint originalDataLength, int bucketCount, float minValue, float maxValue)
        {
            // Each call replaces the previous bins. bucketCount must be at least 1, because bucket
            // 0 is written unconditionally.
            bucketsLength = System.Convert.ToUInt32(bucketCount);

            try
            {
                this.buckets = new UltraContrast_HistogramBucket_Romulus[this.bucketsLength];
            }
            catch (System.OutOfMemoryException)
            {
                this.buckets = null;
            }

            int bucketIndex;
            double curVal;
            double binIncrement;
            double curBin = minValue;
            double currentMinBinValue = System.Convert.ToDouble(minValue);
            _minValue = System.Convert.ToDouble(curBin);

            double currentMaxBinValue = System.Convert.ToDouble(maxValue);
            _maxValue = System.Convert.ToDouble(currentMaxBinValue);

            double aveDistance = System.Convert.ToDouble(currentMinBinValue);

            // Bins have equal width (max - min) / bucketCount, so min 20, max 30 and 10 buckets
            // give 1.0. Widths under 0.001 are raised to 0.01.
            binIncrement = Convert.ToDouble(currentMaxBinValue - currentMinBinValue) / System.Convert.ToSingle(System.Convert.ToDouble(this.bucketsLength));

            if (binIncrement < 0.001)
            {
                binIncrement = 0.01; /* can't have integral increments in dirty floats */
            }

            unsafe
            {
                UltraContrast_HistogramBucket_Romulus[] pUltraContrast_HistogramBucket_Romulus = buckets;
                // Bucket 0 starts exactly at min and ends slightly below min + increment, here
                // just under 21.
                pUltraContrast_HistogramBucket_Romulus[0].Init();
                pUltraContrast_HistogramBucket_Romulus[0].lowestValue_Bin = aveDistance;
                double tempMinVal = binIncrement + aveDistance;
                pUltraContrast_HistogramBucket_Romulus[0].highestValue_Bin = System.Convert.ToDouble((double)tempMinVal - (double)9.999999747378752E-06F);
                aveDistance = tempMinVal;
                bucketIndex = 1;

                if (bucketIndex < System.Convert.ToInt32(this.bucketsLength))
                {
                    do
                    {
                        pUltraContrast_HistogramBucket_Romulus[bucketIndex].Init();
                        // Later lower bounds are truncated to two decimals, so in the example
                        // bucket 3 starts at 23.00 and ends just under 24. aveDistance keeps the
                        // untruncated running position.
                        pUltraContrast_HistogramBucket_Romulus[bucketIndex].lowestValue_Bin = (int)(aveDistance * 100.0) / 100.0;
                        pUltraContrast_HistogramBucket_Romulus[bucketIndex].highestValue_Bin = System.Convert.ToDouble(pUltraContrast_HistogramBucket_Romulus[bucketIndex].lowestValue_Bin + (double)binIncrement - (double)9.999999747378752E-06F);
                        aveDistance = binIncrement + aveDistance;
                        ++bucketIndex;
                    } while (bucketIndex < System.Convert.ToInt32(this.bucketsLength));
                }

                // The last bucket's upper bound is set exactly to max so that the maximum itself
                // falls inside it.
                buckets[System.Convert.ToInt32(this.bucketsLength - 1)].highestValue_Bin = _maxValue;

                int originalDataIndex = 0;

                if (originalDataIndex < System.Convert.ToInt32(originalDataLength))
                {
                    do
                    {
                        curVal = System.Convert.ToDouble(originalData[(originalDataIndex)]);
                        // The first guess is arithmetic: 25.5 gives (25.5 - 20) / 1.0 = 5. Values
                        // below min clamp to bucket 0, and values at or beyond max clamp to the
                        // last bucket, so 30 maps to 9.
                        bucketIndex = (int)((curVal - currentMinBinValue) / binIncrement);

                        if (bucketIndex < 0)
                        {
                            bucketIndex = 0;
                        }
                        else if (bucketIndex >= bucketCount)
                        {
                            bucketIndex = System.Convert.ToInt32(bucketCount - 1);
                        }

                        pUltraContrast_HistogramBucket_Romulus = buckets;

                        // Truncated lower bounds and the gap under each upper bound can make the
                        // guess wrong. If the bin starts above the value, step down until a lower
                        // bound no longer exceeds it or bucket 0 is reached; otherwise step up
                        // while the bin's upper bound is below the value.
                        if ((pUltraContrast_HistogramBucket_Romulus[bucketIndex].lowestValue_Bin > curVal))
                        {
                            if (bucketIndex > 0)
                            {
                                do
                                {
                                    if (!(pUltraContrast_HistogramBucket_Romulus[bucketIndex].lowestValue_Bin > curVal))
                                    {
                                        break;
                                    }

                                    --bucketIndex;
                                } while (bucketIndex > 0);
                            }
                        }
                        else
                        {
                            if ((pUltraContrast_HistogramBucket_Romulus[bucketIndex].highestValue_Bin < curVal))
                            {
                                if ((bucketIndex < bucketCount))
                                {
                                    while ((pUltraContrast_HistogramBucket_Romulus[bucketIndex].highestValue_Bin < curVal))
                                    {
                                        ++bucketIndex;

                                        if ((bucketIndex >= bucketCount))
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // The upward walk can stop at bucketCount, one past the last bin, so the
                        // index is clamped again before the update.
                        if (bucketIndex < 0)
                        {
                            bucketIndex = 0;
                        }
                        else if (bucketIndex >= bucketCount)
                        {
                            bucketIndex = System.Convert.ToInt32(bucketCount - 1);
                        }

                        pUltraContrast_HistogramBucket_Romulus[bucketIndex].Update(curVal);
                        ++originalDataIndex;
                    } while (originalDataIndex < System.Convert.ToInt32(originalDataLength));
                }
            }
        }

        /// <summary>
        /// Scans upward and returns the first bin with a nonzero count. It returns 0 both when bin
        /// 0 is that bin and when every bin is empty or no bins exist.
        /// </summary>
        public uint GetFirstNonemptyBucket()
        {
            uint bucketIndex;
            uint bucketCount;
            UltraContrast_HistogramBucket_Romulus[] pUltraContrast_HistogramBucket_Romulus = buckets;

            if ((pUltraContrast_HistogramBucket_Romulus) != null)
            {
                bucketIndex = 0;
                bucketCount = bucketsLength;

                if (bucketIndex < bucketCount)
                {
                    do
                    {
                        if (pUltraContrast_HistogramBucket_Romulus[Convert.ToInt32(bucketIndex)].count > 0)
                        {
                            return bucketIndex;
                        }

                        ++bucketIndex;
                    } while (bucketIndex < bucketCount);
                }
            }

            return 0;
        }

        public uint GetLastNonemptyBucket()
        {
            uint bucketIndex;
            UltraContrast_HistogramBucket_Romulus[] pUltraContrast_HistogramBucket_Romulus = buckets;

            if ((pUltraContrast_HistogramBucket_Romulus) != null)
            {
                // Scans down from the last bin but stops before bin 0, so 0 is returned when bin 0
                // is the only nonempty bin, when all bins are empty, and when no bins exist.
                bucketIndex = this.bucketsLength - 1;

                if ((bucketIndex > 0))
                {
                    do
                    {
                        if (pUltraContrast_HistogramBucket_Romulus[System.Convert.ToInt32(bucketIndex)].count > 0)
                        {
                            return bucketIndex;
                        }

                        --bucketIndex;
                    } while (bucketIndex > 0);
                }
            }

            return 0;
        }

        public int FindBucketEntry(float Value)
        {
            int retVal = -1;

            if (null != (buckets))
            {
                // Proportional position with no clamping: min 20, max 30, 10 bins and value 25
                // give 5. The result is -1 only when no bins exist.
                double range = _maxValue - _minValue;
                double curValue = Value - _minValue;
                double result = ((double)curValue / (double)range) * System.Convert.ToDouble(bucketsLength);
                retVal = (int)(uint)result;
            }

            return retVal;
        }

        public uint FindBucketEntry(double temperatureC)
        {
            uint bucketIndex;
            uint numBuckets = this.bucketsLength;
            double range;
            uint lastBucket = numBuckets - 1;
            bucketIndex = lastBucket;

            if (null != (buckets))
            {
                // Same proportional index, but results of numBuckets or more fall back to the last
                // bin, so 35 gives 15, which becomes 9. Without bins the last index is returned.
                range = this._maxValue - this._minValue;
                bucketIndex = (uint)(((temperatureC - this._minValue) / range) * numBuckets);
            }

            return ((bucketIndex < numBuckets)) ? bucketIndex : lastBucket;
        }

        public void UpdateBinLogCounts()
        {
            if (null != (buckets))
            {
                int numShifts;
                int bucketIndex;

                uint bucketEntryValue;
                uint bucketEntryCount = 0;
                bucketIndex = 0;

                if (bucketIndex < System.Convert.ToInt32(bucketsLength))
                {
                    do
                    {
                        /* simple version of doing log2() on the raw bucket entry count,
                         * where log base 2 is computed by right shifting the value until it's zero,
                         * and totaling the number of shifts required
                         */
                        UltraContrast_HistogramBucket_Romulus[] pUltraContrast_HistogramBucket_Romulus = buckets;
                        // Counting the shifts of count >> 1 gives the integer base-2 logarithm: 8
                        // becomes 4, 2, 1, 0 in three shifts, giving 3, and 0 and 1 both give 0.
                        // The cap of 15 shifts makes every count of 32768 or more contribute 15.
                        bucketEntryValue = pUltraContrast_HistogramBucket_Romulus[bucketIndex].count >> 1;
                        numShifts = 0;

                        while (bucketEntryValue > 0)
                        { /* prevent runaway if bogus data are supplied */
                            bucketEntryValue >>= 1;
                            ++numShifts;

                            if ((numShifts >= 15))
                            {
                                break;
                            }
                        }

                        // Each bin stores the running total up to and including itself, so counts
                        // 1, 8, 0, 4 yield 0, 3, 3, 5.
                        bucketEntryCount = (System.Convert.ToUInt32(numShifts) + bucketEntryCount);
                        pUltraContrast_HistogramBucket_Romulus[bucketIndex].cumulativeProcessedCount = bucketEntryCount;
                        ++bucketIndex;
                    } while (bucketIndex < System.Convert.ToInt32(bucketsLength));
                }
            }
        }

        /// <summary>
        /// Same capped floor-log2 as UpdateBinLogCounts, applied to a single count without touching
        /// any bin.
        /// </summary>
        public uint FloorLog2OfCount(uint count)
        {
            int numShifts;

            uint value = count >> 1;
            numShifts = 0;

            while (value > 0)
            { /* prevent runaway if bogus data are supplied */
                value >>= 1;
                ++numShifts;

                if ((numShifts >= 15))
                {
                    break;
                }
            }

            return Convert.ToUInt32(numShifts);
        }

        /// <summary>
        /// Public state left by Process: the bins, their count, and the min and max used by the
        /// index lookups.
        /// </summary>
        public UltraContrast_HistogramBucket_Romulus[] buckets;
        public uint bucketsLength;
        public double _minValue;
        public double _maxValue;
    }
}
