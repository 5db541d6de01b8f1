/*
 * Defines the barrier-close command event. It carries a flag telling whether the system generated
 * the command, and the sender's name stored as a char array. The flag alone chooses which
 * localized message the event description shows.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using PlateRecognition.Settings;
using System.Runtime.InteropServices;
using Markers;

namespace AutoVPRSPlugin
{
    /// <summary>
    /// Событие - закрыть шлагбаум (команда)
    /// </summary>
    [Serializable]
    [EventMarker]
    [Guid("90E32FEA-F091-467C-AC2E-9767A2F257E8")]
    [EventSource("5E779E1C-6AC9-4561-A004-1F4B11760B31")]
    [EventLocalizedName("AutoVPRSPlugin.Messages.BarrierNeedClosed")]
    [EventTreePath("EventTree.Analysers", "EventTree.AutoVPRSPlugin")]
    [EventSourceAttribute("B102C212-4E53-3BA0-83A3-E761274BCBA9")]
    [EventIsUsedInHttpApiAttribute]
    [EventSaveable(EventSaveMode.Always, "cmdDownBarrier", EventGenerationFrequency.Often)]
    public class CmdDownBarrierEvent : CmdBarrierEvent
    {
        /// <summary>
        /// 0 - Флаг автоматически сгенерированного события, 
        /// добавляется, если событие создается системой и приходит в плагин 
        /// </summary>
        [EventFieldSaveableOrScenariesUsable(0, true, true)]
        [EventFieldIsUsedInHttpApiAttribute]
        public bool IsGeneratedAutomatic;
        
        /// <summary>
        /// Sender name is saved at slot 1 of the event fields. The default constructor sets it to
        /// an empty array, so it is non-null unless assigned null later.
        /// </summary>
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldSaveableOrScenariesUsable(1, true)]
        public char[] senderName;

        public CmdDownBarrierEvent()
        {
            senderName = string.Empty.ToCharArray();
            IsGeneratedAutomatic = false;
        }

        /// <summary>
        /// this() sets the defaults first, and then both fields are overwritten. Passing a null
        /// senderName throws NullReferenceException at ToCharArray.
        /// </summary>
        public CmdDownBarrierEvent(string senderName, bool isGeneratedAutomatic) : this()
        {           
            this.senderName = senderName.ToCharArray();
            IsGeneratedAutomatic = isGeneratedAutomatic;
        }

        /// <summary>
        /// The converter is not used. If IsGeneratedAutomatic is true, the automatic-close message
        /// is shown; otherwise the plain closed message is shown. The sender name never appears in
        /// the text.
        /// </summary>
        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            return new Gardalor.Common.TextCollection(IsGeneratedAutomatic
                ? BarrierReasons.Resources.EventMessages.BarrierIsClosedAuto()
                : BarrierReasons.Resources.EventMessages.BarrierIsClosed());
        }
    }

}
