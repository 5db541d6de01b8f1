/*
 * Serializable shapes for the REST settings payload, whose channel part holds only a DbId string.
 */
using System;

namespace PlateRecognition.Rest.Dto
{
    [Serializable]
    internal class RestCalvaraPlateRecognitionSettings
    {
        public RestCalvaraPlateChannelSettings ChannelSettings { get; set; }
    }

    [Serializable]
    internal class RestCalvaraPlateChannelSettings
    {
        public string DbId { get; set; }
    }
}
