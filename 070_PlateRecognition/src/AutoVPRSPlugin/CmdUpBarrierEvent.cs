/*
 * Defines the barrier-open command event, mirroring the close command. It holds a flag marking
 * system-generated commands and the sender's name as a char array. The flag selects which
 * localized open message describes the event.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using PlateRecognition.Settings;
using System.Runtime.InteropServices;
using Markers;

namespace AutoVPRSPlugin
{
    /// <summary>
    /// Событие - открыть шлагбаум (команду)
    /// </summary>
    [Serializable]
    [Guid("99FFF35A-0902-4AB3-A6CF-74CEA73DFFD6")]
    [EventMarker]
    [EventSource("5E779E1C-6AC9-4561-A004-1F4B11760B31")]
    [EventLocalizedName("AutoVPRSPlugin.Messages.BarrierNeedOpened")]
    [EventTreePath("EventTree.Analysers", "EventTree.AutoVPRSPlugin")]
    [EventSourceAttribute("B102C212-4E53-3BA0-83A3-E761274BCBA9")]
    [EventIsUsedInHttpApiAttribute]
    [EventSaveable(EventSaveMode.Always, "cmdUpBarrier", EventGenerationFrequency.Often)]
    public class CmdUpBarrierEvent : CmdBarrierEvent
    {
        /// <summary>
        /// Флаг автоматически сгенерированного события, 
        /// добавляется, если событие создается системой 
        /// </summary>
        [EventFieldSaveableOrScenariesUsable(0, true,true)]
        [EventFieldIsUsedInHttpApiAttribute]
        public bool IsGeneratedAutomatic;

        /// <summary>
        /// Sender name is saved at slot 1. The default constructor makes it an empty array rather
        /// than null.
        /// </summary>
        [EventFieldSaveableOrScenariesUsable(1, true)]
        [EventFieldIsUsedInHttpApiAttribute]
        public char[] senderName;

        public CmdUpBarrierEvent()
        {
            senderName = string.Empty.ToCharArray();
            IsGeneratedAutomatic = false;
        }

        /// <summary>
        /// this() runs the defaults before both fields are replaced. A null senderName throws
        /// NullReferenceException at ToCharArray.
        /// </summary>
        public CmdUpBarrierEvent(string senderName, bool isGeneratedAutomatic) : this()
        {           
            this.senderName = senderName.ToCharArray();
            IsGeneratedAutomatic = isGeneratedAutomatic;
        }

        /// <summary>
        /// The converter is ignored. A true IsGeneratedAutomatic gives the automatic-open message,
        /// and false gives the plain open message.
        /// </summary>
        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            return new Gardalor.Common.TextCollection(IsGeneratedAutomatic? BarrierReasons.Resources.EventMessages.BarrierIsOpenAuto() :  BarrierReasons.Resources.EventMessages.BarrierIsOpen());
        }
    }

}
