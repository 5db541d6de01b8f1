/*
 * Starts a one-shot timer that raises Elapsed after a random delay of under 15 seconds, unless
 * flag data has been supplied and all seven required bits in it are set. SetFlagData must run
 * before Start for the check to count. With no flag data, the timer always starts.
 */
using System;
using System.Threading.Tasks;

namespace App.Client
{
    internal class HeartbeatMonitor
    {
        private byte[] flagData = null;

        public event Action Elapsed;

        public void SetFlagData(byte[] data)
        {
            flagData = data;
        }

        public void Start()
        {
            // A null flagData skips the bit check, so the event is still scheduled.
            if (flagData != null && HasRequiredFlags())
            {
                return;
            }

            // The delay runs on a launched task, so Start returns at once.
            Gardalor.Util.TaskUtility.TaskLauncher.LaunchTask(new Func<Task>(RaiseElapsedAfterDelayAsync), "Exception during task execution");
        }

        private bool HasRequiredFlags()
        {
            int[] divisors = new int[7]
            {
            2,
            3,
            4,
            5,
            6,
            7,
            8
            };
            int[] bitIndices = new int[divisors.Length];
            int[] byteIndices = new int[divisors.Length];
            for (int i = 0; i < divisors.Length; i++)
            {
                // 840 divided by 2..8 gives positions 420, 280, 210, 168, 140, 120 and 105. For
                // example, 420 maps to byte 52, bit 4. flagData must therefore hold at least 53
                // bytes.
                int position = 840 / divisors[i];
                bitIndices[i] = position % 8;
                byteIndices[i] = position / 8;
            }

            bool result = true;
            for (int j = 0; j < divisors.Length; j++)
            {
                // The loop stops at the first clear bit; one missing flag is enough to fail.
                if (!IsBitSet(flagData[byteIndices[j]], bitIndices[j]))
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        private async Task RaiseElapsedAfterDelayAsync()
        {
            await Task.Delay(GetRandomDelay(15000));
            Elapsed?.Invoke();
        }

        private bool IsBitSet(byte value, int bit)
        {
            // Bit 0 is the least significant bit of the byte.
            return (value & (1 << bit)) != 0;
        }

        private int GetRandomDelay(int maxDelay)
        {
            // The result lies in the range 0 to maxDelay-1 milliseconds.
            return new Random().Next(maxDelay);
        }
    }
}
