/*
 * Pairs a batch id with its recognized plate events. The list is stored and returned by reference,
 * so changes made through GetPlateEvents are seen by every holder of the batch.
 */
using System;
using System.Collections.Generic;
using AutoVPRSPlugin;

namespace PlateExport
{
    public sealed class PlateEventBatch
    {
        private readonly List<PlateRecognizedEvent> _plateEvents;
        private readonly Guid _batchId;

        public PlateEventBatch(Guid batchId, List<PlateRecognizedEvent> plateEvents)
        {
            _plateEvents = plateEvents;
            _batchId = batchId;
        }

        public List<PlateRecognizedEvent> GetPlateEvents()
        {
            return _plateEvents;
        }

        public Guid GetBatchId()
        {
            return _batchId;
        }
    }
}
