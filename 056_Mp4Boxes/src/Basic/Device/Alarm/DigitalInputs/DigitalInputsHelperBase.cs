/*
 * Turns each batch of digital-input data into callbacks only for ports whose index/value pair is
 * new or changed since the previous batch. ProcessAlarmInData clears the current snapshot and lets
 * the subclass fill it through AddCurrentDigitalInput(s) or InvertDigitalPortValue. It then diffs
 * that snapshot against the saved one with a value-based comparer, fires the handler once per
 * difference, and replaces the saved snapshot. Both snapshot lists persist across calls without
 * locking, and errors are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mp4Boxes;

namespace Basic.Device.Alarm.DigitalInputs
{
	public abstract class DigitalInputsHelperBase<TData> : IAlarmProcessor<TData>
	{
		protected abstract void _ProcessDigitalInputsData(TData digitalInputsData);

		protected virtual bool IsNullableDataAllowed => false;

		readonly List<ArchiveReadContext.ChannelStatus> _previousDigitalInputsStates = new List<ArchiveReadContext.ChannelStatus>();
		readonly List<ArchiveReadContext.ChannelStatus> _currentDigitalInputsStates = new List<ArchiveReadContext.ChannelStatus>();
		readonly DigitalInputComparer _digitalsInputComparer = new DigitalInputComparer();
		readonly PortValueHandler _processDigitalInputsSignal;

		[Obsolete("Использовать конструктор с делегатом ProcessDigitalInputsSignal")]
		protected DigitalInputsHelperBase(Action<int, int> processDigitalInputsSignal)
		{
			// Adapts the legacy action to the handler delegate through its Invoke method group, so
			// both constructors fill the same field.
			_processDigitalInputsSignal = processDigitalInputsSignal.Invoke;
		}

		protected DigitalInputsHelperBase(PortValueHandler processDigitalInputsSignal)
		{
			_processDigitalInputsSignal = processDigitalInputsSignal;
		}

		protected void AddCurrentDigitalInput(ArchiveReadContext.ChannelStatus newInputPort)
		{
			// Keeps at most one entry per port index, so a later status for the same index in one
			// batch overwrites the earlier one.
			var existingPortInfoIndex = _currentDigitalInputsStates.FindIndex(port => port.Index == newInputPort.Index);
			if (existingPortInfoIndex == -1)
				_currentDigitalInputsStates.Add(newInputPort);
			else
				_currentDigitalInputsStates[existingPortInfoIndex] = newInputPort;
		}

		protected void InvertDigitalPortValue(int portIndex)
		{
			// Flips against the previous batch, not the current one: a port last seen as nonzero
			// becomes 0, and a port that was 0 or never seen becomes 1.
			var currentPortValue = (_previousDigitalInputsStates.FirstOrDefault(p => p.Index == portIndex)?.Value ?? 0) != 0 ? 0 : 1;
			var newPort = new ArchiveReadContext.ChannelStatus(portIndex, currentPortValue);
			AddCurrentDigitalInput(newPort);
		}

		protected void AddCurrentDigitalInputs(List<ArchiveReadContext.ChannelStatus> digitalPorts)
		{
			foreach (var port in digitalPorts)
				AddCurrentDigitalInput(port);
		}

		public void ProcessAlarmInData(TData digitalInputsData)
		{
			try
			{
				// Cleared before the null check, so a rejected null input fires nothing and leaves
				// the saved snapshot intact.
				_currentDigitalInputsStates.Clear();
				if (digitalInputsData == null && !IsNullableDataAllowed)
					return;

				_ProcessDigitalInputsData(digitalInputsData);

				// Only ports present now whose pair was absent before will fire. Ports missing
				// from this batch raise no signal, but once the snapshot is replaced they are
				// forgotten, so they fire again when they reappear, even with the same value.
				foreach (var alarmIn in _currentDigitalInputsStates.Except(_previousDigitalInputsStates, _digitalsInputComparer))
					_processDigitalInputsSignal(alarmIn.Index, alarmIn.Value);
				
				// Skipped when the subclass or the handler throws, so the next batch is diffed
				// against the older snapshot.
				SaveDigitalInputsStates();
			}
			catch (Exception ex)
			{
				LogHelper.LogError(ex, "88CB652B-3849-45B3-ACF3-705169CE0274");
			}
		}

		void SaveDigitalInputsStates()
		{
			_previousDigitalInputsStates.Clear();

			foreach (var port in _currentDigitalInputsStates)
				_previousDigitalInputsStates.Add(port);
		}

		protected virtual void _FreeResources()
		{

		}

		public void FreeResources()
		{
			try
			{
				_FreeResources();
			}
			catch (Exception ex)
			{
				LogHelper.LogError(ex, "BCFC83BB-86CC-4126-933F-AB454C5B501A");
			}
		}

		class DigitalInputComparer : IEqualityComparer<ArchiveReadContext.ChannelStatus>
		{
			public bool Equals(ArchiveReadContext.ChannelStatus x, ArchiveReadContext.ChannelStatus y)
			{
				return x.Index == y.Index && x.Value == y.Value;
			}

			public int GetHashCode(ArchiveReadContext.ChannelStatus obj)
			{
				// Equal index/value pairs give equal hashes, which Except relies on; for example,
				// index 2 with value 1 hashes to 513.
				return ((obj.Index << 8) ^ obj.Value);
			}
		}
	}
}
