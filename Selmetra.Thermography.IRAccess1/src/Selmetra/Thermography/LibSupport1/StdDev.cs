using System;

namespace Selmetra.Thermography.LibSupport1
{
	/// <summary>
	/// Running count, sum and sum of squares; a mutable struct, so copies accumulate independently.
	/// </summary>
	internal struct StdDev
	{
		private uint numSamples;
		private double sumOfSquares;
		private double sumOfValues;

		public static StdDev GetEmpty()
		{
			StdDev ret = new StdDev();

			ret.numSamples = 0;
			ret.sumOfSquares = 0.0;
			ret.sumOfValues = 0.0;
			return ret;
		}

		// We don't need any checks for overflow. 
		// double can go as big as 10^308 - much bigger than we need
		// 640x480 image is 3.07 x 10^5 - this can give us 30 years of measurement
		public void AppendValue(float value)
		{
			// Squares are taken in double, so large float values lose no precision in the square.
			double valD = value;

			numSamples++;
			sumOfValues += valD;
			sumOfSquares += (valD * valD);
		}

		public void AppendValue(double value)
		{
			numSamples++;
			sumOfValues += value;
			sumOfSquares += (value * value);
		}

		public uint GetSamplesCount()
		{
			return numSamples;
		}

		public double GetVariance()
		{
			// With 0 or 1 samples the variance is defined here as 0 rather than NaN or a division
			// by zero.
			if (numSamples < 2)
				return 0.0; // can't calculate variance with less than 2 samples

			// Sample variance with an n−1 divisor; for samples 2 and 4, (20−36/2)/1 = 2.
			return Math.Max(0.0, (sumOfSquares - (sumOfValues * sumOfValues / numSamples)) / (numSamples - 1));
		}

		public double GetAvg()
		{
			// With 0 samples this is 0, and with 1 sample it is that sample itself.
			if (numSamples <= 1)
				return sumOfValues;

			return sumOfValues / numSamples;
		}

		public double GetStdDeviation()
		{
			return Math.Sqrt(GetVariance());
		}
	} // struct StdDev
}
