/*
 * Command for a manual barrier open; the constructor fills Reasone with the caption text for an
 * open button click.
 */
using System;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class ManualOpenBarrierCommand : CarCommand
    {
        public string Reasone;
        public ManualOpenBarrierCommand()
        {
            Reasone = BarrierReasons.Captions.Texts.OpenButtonClick();
        }
    }
}
