using System;

namespace Mp4Boxes
{
    /// <summary>
    /// Describes the camera's built-in plate recognition analyst, using slot 3 of the shared id
    /// table.
    /// </summary>
    public class PlateRecognitionAnalyst : AnalystInfoBase
    {
        private readonly Guid AnalystGuid = AnalystIds.AnalystIdSlot3;

        private readonly string AnalystName = "Plugins.Cameras.Analysts.PlateRecognitionAnalystName";

        private readonly string AnalystResourceName = string.Empty;

        public override Guid GetId()
        {
            return AnalystGuid;
        }

        public override string GetName()
        {
            return AnalystName;
        }

        public override string GetResourceName()
        {
            return AnalystResourceName;
        }
    }
}
