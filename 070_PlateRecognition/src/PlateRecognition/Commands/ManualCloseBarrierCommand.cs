/*
 * Command for a manual barrier close; the constructor fills Reasone with the caption text for a
 * close button click.
 */
using System;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class ManualCloseBarrierCommand : CarCommand
    {
        public string Reasone;
        public ManualCloseBarrierCommand()
        {
            Reasone = BarrierReasons.Captions.Texts.CloseButtonClick();
        }
    }
}
