using Frame = Gardalor.Common.FrameData;
using FrameProcessing;
using MaskDetection.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FaceMaskDetection
{
	/// <summary>
	/// Представляет из себя запись о том, что текущий кадр потока был обработан и был получен результат, что на нем есть лицо с низкой точностью или нет.
	/// </summary>
	internal class FaceCandidate
	{
		private readonly Frame image;

		private readonly Rect box;

		private readonly float confidence;

		public Frame GetImage()
		{
			return this.image;
		}

		public Rect GetBox()
		{
			return this.box;
		}

		public float GetConfidence()
		{
			return this.confidence;
		}

		/// <summary>
		/// Создает экземпляр класса <see cref="T:FaceMaskDetection.FaceCandidate" />
		/// </summary>
		/// <param name="image">Обнаруженное лицо</param>
		/// <param name="originalRect">Координаты лица на искомом кадре</param>
		/// <param name="confidence">Точность определения лица</param>
		public FaceCandidate(Frame image, Rect originalRect, float confidence)
		{
			this.image = image;
			this.box = originalRect;
			this.confidence = confidence;
		}
	}

	/// <summary>
	///  Характерные точки лица и соотношение смещения носа от середины между глазами к расстоянию между глазами.
	/// </summary>
	internal sealed class FaceLandmarks
	{
		private readonly float symmetryRatio;

		private readonly System.Drawing.PointF leftEye;

		private readonly System.Drawing.PointF leftMouth;

		private readonly System.Drawing.PointF nose;

		private readonly System.Drawing.PointF rightEye;

		private readonly System.Drawing.PointF rightMouth;

		/// <summary>
		/// Возвращает левый глаз.
		/// </summary>
		public System.Drawing.PointF LeftEye()
		{
			return this.leftEye;
		}

		/// <summary>
		/// Возвращает правый глаз.
		/// </summary>
		public System.Drawing.PointF RightEye()
		{
			return this.rightEye;
		}

		/// <summary>
		/// Возвращает нос.
		/// </summary>
		public System.Drawing.PointF Nose()
		{
			return this.nose;
		}

		/// <summary>
		/// возвращает левый угол губ.
		/// </summary>
		public System.Drawing.PointF LeftMouth()
		{
			return this.leftMouth;
		}

		/// <summary>
		/// Возвращает правый угол губ.
		/// </summary>
		public System.Drawing.PointF RightMouth()
		{
			return this.rightMouth;
		}

		/// <summary>
		/// Возвращает соотношение смещения носа от середины между глазами к расстоянию между глазами.
		/// </summary>
		public float SymmetryRatio()
		{
			return this.symmetryRatio;
		}

		/// <summary>
		/// <see cref="T:FaceMaskDetection.FaceLandmarks" />
		/// </summary>
		/// <param name="facePoints">Информационная точеки характеристик лиц</param>
		public FaceLandmarks(IReadOnlyList<float> facePoints)
		{
			this.leftEye = new System.Drawing.PointF(facePoints[0], facePoints[1]);
			this.rightEye = new System.Drawing.PointF(facePoints[2], facePoints[3]);
			this.nose = new System.Drawing.PointF(facePoints[4], facePoints[5]);
			this.leftMouth = new System.Drawing.PointF(facePoints[6], facePoints[7]);
			this.rightMouth = new System.Drawing.PointF(facePoints[8], facePoints[9]);
			// The ratio depends only on the eyes and the nose; the mouth points are not used.
			this.symmetryRatio = ComputeSymmetryRatio(this.LeftEye(), this.RightEye(), this.Nose());
		}

		public static float ComputeSymmetryRatio(System.Drawing.PointF leftEye, System.Drawing.PointF rightEye, System.Drawing.PointF nose)
		{
			// When both eyes share the same X the width is zero, so the ratio becomes infinity or
			// NaN.
			float num = rightEye.X - leftEye.X;
			// The nose offset is measured from the midpoint between the eyes, e.g. eyes at X 10
			// and 30 with the nose at 24 give 4 / 20 = 0.2.
			float num2 = System.Math.Abs(leftEye.X + num / (float)2 - nose.X);
			return num2 / num;
		}
	}

	/// <summary>
	/// Отслеживает состояние текущей траектории.
	/// </summary>
	internal sealed class Trajectory
	{
		private readonly List<FrameDetection> detections;

		private bool isFirstViolation;

		private int violationCount;

		private readonly Guid id;

		public IReadOnlyList<FrameDetection> GetDetections()
		{
			return this.detections;
		}

		public Guid GetId()
		{
			return this.id;
		}

		/// <summary>
		/// Создает экземпляр класса <see cref="T:FaceMaskDetection.Trajectory" /> 
		/// с указанным результатом трекинга.
		/// </summary>
		/// <param name="detection">Результат трекинга.</param>
		public Trajectory(FrameDetection detection)
		{
			this.detections = new List<FrameDetection> { detection };
			this.id = Guid.NewGuid();
			this.isFirstViolation = false;
			this.violationCount = 0;
		}

		/// <summary>
		/// Добавляет результат трека в текущую траекторию.
		/// </summary>
		/// <param name="track">Результат трекинга.</param>
		public void AddDetection(FrameDetection track)
		{
			this.detections.Add(track);
		}

		/// <summary>
		/// Возвращает состояние текущей траектории.
		/// </summary>
		/// <returns>Состояние текущей траетории.</returns>
		public TrajectoryState GetState()
		{
			// Every call re-checks the window and increases the count while the violation lasts,
			// so the state should be read once per frame; otherwise the count grows too fast.
			if (Trajectory.HasMaskViolation(this.GetDetections()))
			{
				// The flag is true only on the call where the count moves from 0 to 1, so each
				// trajectory reports its first violation only once.
				this.isFirstViolation = (this.violationCount == 0);
				this.violationCount++;
			}
			else
			{
				this.isFirstViolation = false;
			}
			FrameDetection lastDetection = this.GetDetections().Last();
			return new TrajectoryState(lastDetection.resultType, lastDetection.box, lastDetection.timestamp, this.isFirstViolation, this.violationCount);
		}

		private static bool HasMaskViolation(IReadOnlyList<FrameDetection> detections)
		{
			int num = detections.Count;
			// One detection is never enough to count as a violation.
			if (num < 2)
			{
				return false;
			}
			// Only the last 10 detections, or fewer if the trajectory is shorter, are checked.
			int num2 = 10;
			if (num < 10)
			{
				num2 = num;
			}
			int num3 = 0;
			for (int i = num - num2; i < num; i++)
			{
				DetectionResultType resultType = detections[i].resultType;
				// A result with a mask resets the run, while any result that is neither type
				// leaves the count unchanged.
				if (resultType != DetectionResultType.FaceInMask)
				{
					if (resultType == DetectionResultType.FaceWithoutMask)
					{
						num3++;
					}
				}
				else
				{
					num3 = 0;
				}
			}
			// Needs at least two detections without a mask since the last one with a mask, e.g.
			// without, with, without, without gives a violation.
			return num3 >= 2;
		}
	}

	/// <summary>
	/// Представляет из себя запись о том, что текущий кадр потока был обработан и был получен результат, что на нем есть лицо с низкой точностью или нет.
	/// </summary>
	internal class FrameDetection
	{
		public readonly float[] features;

		public readonly Rect box;

		public readonly DateTime timestamp;

		/// <summary>
		/// This field is not read-only, unlike the other fields.
		/// </summary>
		public DetectionResultType resultType;

		/// <summary>
		/// Создает экземпляр класса <see cref="T:FaceMaskDetection.FrameDetection" />.
		/// </summary>
		/// <param name="descriptor">Дескриптор обнаруженного лица.</param>
		/// <param name="rect">Координаты обнаруженного лица.</param>
		/// <param name="time">Время в которое был получен кадр.</param>
		/// <param name="resultType">Результат классификации наличия маски.</param>
		public FrameDetection(float[] descriptor, Rect rect, DateTime time, DetectionResultType resultType)
		{
			this.features = descriptor;
			this.box = rect;
			this.timestamp = time;
			this.resultType = resultType;
		}
	}
}
