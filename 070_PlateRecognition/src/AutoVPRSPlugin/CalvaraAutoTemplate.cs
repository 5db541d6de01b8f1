/*
 * Serializable record that pairs a template number with its image bytes and an image file path.
 */
using System;
using Markers;

namespace AutoVPRSPlugin
{
    [Serializable]
    [EventMarker]
    public class CalvaraAutoTemplate
    {
        public int TemplateNumber { get; set; }

        public byte[] TemplateImage { get; set; }

        public string TemplateImagePath { get; set; }
    }
}
