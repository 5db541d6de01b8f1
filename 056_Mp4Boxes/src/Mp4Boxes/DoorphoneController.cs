/*
 * Tracks the state of one doorphone call and raises ring, call-ended and door-unlocked
 * notifications. StartRinging records the start tick, marks the phone as ringing and raises ring.
 * User actions are accepted only while it rings. CheckTimeout is polled from outside and ends a
 * ringing call that is not yet accepted once the timeout policy approves. State fields are
 * volatile because polling, user actions and ringing may come from different threads. Handlers are
 * added and removed with the same lock-free compare-exchange loop used elsewhere.
 */
using System;
using System.Threading;

using Basic.Device.Doorphone;

namespace Mp4Boxes
{
    public class DoorphoneController
    {
        /// <summary>
        /// CheckTimeout consults this policy; the public constructor uses DelayPolicy, and the
        /// internal one lets another policy be passed in.
        /// </summary>
        private readonly IValueValidator timeoutPolicy;

        /// <summary>
        /// Holds Environment.TickCount from StartRinging, in milliseconds since system start; the
        /// value can wrap negative.
        /// </summary>
        private volatile Int32 currentTimeInMs;

        /// <summary>
        /// Set by StartRinging and cleared only by EndOfCall; while false, every user action
        /// throws.
        /// </summary>
        private volatile bool isRinging;

        /// <summary>
        /// Set by CallAccepted; while true, CheckTimeout never ends the call.
        /// </summary>
        private volatile bool isInCall;

        /// <summary>
        /// ring is raised by StartRinging, ringCanceled by EndOfCall (exposed as the call-ended
        /// handlers), doorUnlocked by the DoorUnlocked action.
        /// </summary>
        private Action ring;
        private Action ringCanceled;
        private Action doorUnlocked;

        public DoorphoneController() : this(new DelayPolicy())
        {
        }

        internal DoorphoneController(IValueValidator timeoutPolicy)
        {
            this.timeoutPolicy = timeoutPolicy;
        }

        public void AddRingingHandler(Action value)
        {
            // The compare-exchange retry loop is the same one used for every handler list in this
            // class.
            var initial = this.ring;
            Action original;
            do
            {
                original = initial;
                var computed = original + value;
                initial = Interlocked.CompareExchange(ref this.ring, computed, original);
            }
            while (!ReferenceEquals(initial, original));
        }

        public void RemoveRingingHandler(Action value)
        {
            var initial = this.ring;
            Action original;
            do
            {
                original = initial;
                var computed = original - value;
                initial = Interlocked.CompareExchange(ref this.ring, computed, original);
            }
            while (!ReferenceEquals(initial, original));
        }

        public void AddCallEndedHandler(Action value)
        {
            var initial = this.ringCanceled;
            Action original;
            do
            {
                original = initial;
                var computed = original + value;
                initial = Interlocked.CompareExchange(ref this.ringCanceled, computed, original);
            }
            while (!ReferenceEquals(initial, original));
        }

        public void RemoveCallEndedHandler(Action value)
        {
            var initial = this.ringCanceled;
            Action original;
            do
            {
                original = initial;
                var computed = original - value;
                initial = Interlocked.CompareExchange(ref this.ringCanceled, computed, original);
            }
            while (!ReferenceEquals(initial, original));
        }

        public void AddDoorUnlockedHandler(Action value)
        {
            var initial = this.doorUnlocked;
            Action original;
            do
            {
                original = initial;
                var computed = original + value;
                initial = Interlocked.CompareExchange(ref this.doorUnlocked, computed, original);
            }
            while (!ReferenceEquals(initial, original));
        }

        public void RemoveDoorUnlockedHandler(Action value)
        {
            var initial = this.doorUnlocked;
            Action original;
            do
            {
                original = initial;
                var computed = original - value;
                initial = Interlocked.CompareExchange(ref this.doorUnlocked, computed, original);
            }
            while (!ReferenceEquals(initial, original));
        }

        public void StartRinging()
        {
            // The tick is written before the volatile isRinging flag, so a thread that sees
            // isRinging true also reads this start time.
            this.currentTimeInMs = Environment.TickCount;

            this.isRinging = true;

            // Calling this again while already ringing restarts the timer and raises ring again,
            // but it leaves isInCall unchanged.
            this.ring?.Invoke();
        }

        /// <summary>
        /// Returns false for integers outside the CallAccepted..DoorUnlocked range. An in-range
        /// value that arrives while the phone is not ringing throws InvalidOperationException
        /// instead of returning false.
        /// </summary>
        public Boolean ControlByUserAction(Int32 doorphoneUserAction)
        {
            var eDoorphoneUserAction = (DoorphoneUserAction)doorphoneUserAction;

            if (eDoorphoneUserAction < DoorphoneUserAction.CallAccepted ||
                eDoorphoneUserAction > DoorphoneUserAction.DoorUnlocked)
            {
                return false;
            }

            this.ControlByUserAction(eDoorphoneUserAction);

            return true;
        }

        public void CheckTimeout()
        {
            // No timeout applies when nothing is ringing or the call has been accepted.
            if (!this.isRinging || this.isInCall)
                return;

            // The policy receives the start tick and 60000; a true result ends the call as if it
            // were declined.
            if (this.timeoutPolicy.IsWithinRange(this.currentTimeInMs, 60000))
                this.EndOfCall();
        }

        private void ControlByUserAction(DoorphoneUserAction action)
        {
            if (!this.isRinging)
                throw new InvalidOperationException("Cannot control doorphone while it is not ringing.");

            switch (action)
            {
                // Accepting only sets the flag; it raises no event, and from then on only
                // CallDeclined or CallFinished ends the call.
                case DoorphoneUserAction.CallAccepted:
                    this.isInCall = true;
                    break;

                // Unlocking changes no state, so it can be repeated during one call.
                case DoorphoneUserAction.DoorUnlocked:
                    this.doorUnlocked?.Invoke();
                    break;

                case DoorphoneUserAction.CallDeclined:
                case DoorphoneUserAction.CallFinished:
                    this.EndOfCall();
                    break;
            }
        }

        /// <summary>
        /// Both flags are cleared before handlers run, so a handler sees an idle controller and may
        /// start ringing again.
        /// </summary>
        private void EndOfCall()
        {
            this.isRinging = false;
            this.isInCall = false;
            this.ringCanceled?.Invoke();
        }
    }
}
