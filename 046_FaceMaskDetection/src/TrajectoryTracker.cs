using MaskDetection.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FaceMaskDetection
{
	/// <summary>
	/// Преобразует обнаруженные траектории лиц в траектории лиц с техническими характеристиками. 
	/// Также осуществляется трекинг лиц.
	/// </summary>
	internal sealed class TrajectoryTracker
	{
		private readonly double distanceThresholdSquared;

		private readonly List<Trajectory> trajectories;

		private readonly TimeSpan trajectoryTimeout;

		/// <summary>
		/// Создает экземлпляр класса <see cref="T:FaceMaskDetection.TrajectoryTracker" />
		/// </summary>
		/// <param name="cosineAngle">Порог для евклидова расстояния. 
		/// Если евклидово расстояние меньше, то объект теперь обрабатывается по новой траектории.
		/// </param>
		public TrajectoryTracker(float cosineAngle)
		{
			this.trajectories = new List<Trajectory>();
			// With 0.85 the distance is 11.8 - 3.3 * (0.35 / 0.49) ≈ 9.44, so the squared
			// threshold is about 89.1. A higher cosine gives a smaller distance.
			float n = this.CosineToDistance(cosineAngle);
			this.distanceThresholdSquared = n * n;
			this.trajectoryTimeout = TimeSpan.FromSeconds(1.5);
		}

		/// <summary>
		/// Сопоставляет точку обнаруженного лица с текущей траекторией, 
		/// если нет соответствия создает новую траекторию.
		/// </summary>
		/// <param name="detectionResults">Обнаруженные траектории.</param>
		/// <param name="time">Время текущего кадра с которого были получены траектории.</param>
		/// <returns>Возвращает траектории лиц.</returns>
		public List<Trajectory> Update(IReadOnlyList<FrameDetection> detectionResults, DateTime time)
		{
			// Detections are matched greedily in input order, each joining the first trajectory
			// close enough to it, not necessarily the nearest.
			foreach (FrameDetection item in detectionResults)
			{
				bool flag = false;
				foreach (Trajectory item2 in this.trajectories)
				{
					FrameDetection lastDetection = item2.GetDetections().Last();
					// A trajectory that already took a detection from this frame is skipped, so it
					// receives at most one detection per frame.
					if (!(lastDetection.timestamp == time) && TrajectoryTracker.SquaredDistance(item.features, lastDetection.features) < this.distanceThresholdSquared)
					{
						item2.AddDetection(item);
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					Trajectory item3 = new Trajectory(item);
					this.trajectories.Add(item3);
				}
			}
			List<Guid> staleIds = new List<Guid>();
			foreach (Trajectory item4 in this.trajectories)
			{
				// Trajectories with no detection for more than 1.5 s after this frame's time are
				// dropped, including ones the first loop did not touch.
				if (time - item4.GetDetections().Last().timestamp > this.trajectoryTimeout)
				{
					staleIds.Add(item4.GetId());
				}
			}
			this.trajectories.RemoveAll((Trajectory traj) => staleIds.Contains(traj.GetId()));
			// The live internal list is returned, so the next call changes what callers hold.
			return this.trajectories;
		}

		private float CosineToDistance(float cosineAngle)
		{
			float num = (cosineAngle - 0.5f) / (float)0.49;
			return (float)11.8 + (float)-3.3000002 * num;
		}

		private static float SquaredDistance(IReadOnlyList<float> first, IReadOnlyList<float> second)
		{
			float num = 0f;
			// Assumes both descriptors have the same length; the first one's length decides how
			// many elements are compared.
			for (int i = 0; i < first.Count; i++)
			{
				float num2 = first[i] - second[i];
				float num3 = num2 * num2;
				num += num3;
			}
			return num;
		}
	}
}
