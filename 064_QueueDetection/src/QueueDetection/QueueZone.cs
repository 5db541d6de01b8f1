/*
 * Holds the state of one queue zone. Its fixed settings come from the constructor: the polygon and
 * its bounding rectangle, the detection threshold mapped from the sensitivity, the smoothing
 * window mapped from the mode, the window size and the enabled flag. It also keeps mutable
 * timestamps, active slot flags and the current count. AddCount appends a timestamped raw count to
 * a history and trims the history by the given period. It then stores the rounded weighted mean as
 * the current count, which the REST responses report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using QueueCounter.Common;

namespace QueueDetection
{
internal sealed class QueueZone
{
	/// <summary>
	/// Created on the first AddCount, so it is null until then.
	/// </summary>
	private List<KeyValuePair<DateTime, int>> history;

	private readonly Guid id;

	private readonly string name;

	private readonly int windowSize;

	private readonly Point[] polygon;

	private readonly Rect bounds;

	private readonly float sensitivityFactor;

	private readonly bool enabled;

	private readonly TimeSpan smoothingPeriod;

	private DateTime lastUpdate;

	private DateTime lastReset;

	private bool[] activeSlots;

	private int currentCount;

	public QueueZone(Guid zoneId, string zoneName, Point[] points, Sensitivity sensitivity, int size, SmoothingMode smoothingMode, bool isEnabled)
	{
		id = zoneId;
		name = zoneName;
		sensitivityFactor = SettingsMapper.GetDetectionThreshold(sensitivity);
		windowSize = size;
		smoothingPeriod = SettingsMapper.GetSmoothingWindow(smoothingMode);
		polygon = points;
		bounds = RectHelper.GetBoundingRect(points);
		enabled = isEnabled;
		// Both timestamps start at DateTime.MinValue, which is earlier than any real time.
		SetLastUpdate(DateTime.MinValue);
		SetLastReset(DateTime.MinValue);
	}

	public Guid GetId()
	{
		return id;
	}

	public string GetName()
	{
		return name;
	}

	public int GetWindowSize()
	{
		return windowSize;
	}

	public Point[] GetPolygon()
	{
		return polygon;
	}

	public Rect GetBounds()
	{
		return bounds;
	}

	public float GetSensitivityFactor()
	{
		return sensitivityFactor;
	}

	public bool GetEnabled()
	{
		return enabled;
	}

	public TimeSpan GetSmoothingPeriod()
	{
		return smoothingPeriod;
	}

	public DateTime GetLastUpdate()
	{
		return lastUpdate;
	}

	public void SetLastUpdate(DateTime value)
	{
		lastUpdate = value;
	}

	public DateTime GetLastReset()
	{
		return lastReset;
	}

	public void SetLastReset(DateTime value)
	{
		lastReset = value;
	}

	/// <summary>
	/// Returns the stored array itself, so callers can change its elements. It is null until
	/// SetActiveSlots is called.
	/// </summary>
	public bool[] GetActiveSlots()
	{
		return activeSlots;
	}

	public void SetActiveSlots(bool[] value)
	{
		activeSlots = value;
	}

	public int GetCurrentCount()
	{
		return currentCount;
	}

	public void SetCurrentCount(int value)
	{
		currentCount = value;
	}

	public void AddCount(KeyValuePair<DateTime, int> entry, TimeSpan period)
	{
		if (history == null)
		{
			history = new List<KeyValuePair<DateTime, int>>();
		}
		history.Add(entry);
		// Trimming happens before averaging, so dropped entries do not affect the mean. The period
		// argument controls the trim, not smoothingPeriod.
		CountStatistics.TrimHistory(history, period);
		List<int> values = (from pair in history
			select pair.Value).ToList();
		// Math.Round rounds halves to even by default, so a mean of 2.5 gives 2 and a mean of 3.5
		// gives 4.
		SetCurrentCount((int)Math.Round(CountStatistics.ComputeWeightedMean(values)));
	}
}
}
