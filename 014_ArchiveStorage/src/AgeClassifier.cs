/*
 * Sorts a copy of the given age bounds and maps each file's age value to a bucket index, from 0 up
 * to the number of bounds.
 */
using System.Collections.Generic;
using MacroscopSdk;

namespace ArchiveStorage
{
	class AgeClassifier
	{
		[System.Runtime.CompilerServices.SpecialName]
		public int BucketCount()
		{
			return bounds.Count + 1;
		}


		private readonly List<double> bounds;
		public AgeClassifier(List<double> bounds)
		{
			this.bounds = new List<double>(bounds);
			this.bounds.Sort();
		}

		public int GetBucket(IFileContainer file)
		{
			int num = bounds.Count;
			double age = file.FileHeader.Attributes.Y;
			// Non-positive ages share the last bucket with ages above every bound; with bounds 30,
			// 90, 365, 730, age 100 gives bucket 2 and age 0 gives bucket 4.
			if (Point2D.IsNonPositive(age))
			{
				return num;
			}

			for (int i = 0; i < bounds.Count; i++)
			{
				if (age <= bounds[i])
				{
					return i;
				}
			}

			return num;
		}
	}
}
