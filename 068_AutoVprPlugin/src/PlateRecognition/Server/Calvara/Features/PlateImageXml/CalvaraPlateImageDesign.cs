/*
 * Holds display settings that XmlSerializer reads from a Design element's attributes. Every value
 * stays a raw string, so colors and sizes are neither checked nor converted here.
 */
using System;
using System.Xml.Serialization;

namespace PlateRecognition.Server.Calvara.Features.PlateImageXml {
[Serializable]
public class CalvaraPlateImageDesign
{
    [XmlAttribute("FontColor")]
    public string FontColor { get; set; }

    [XmlAttribute("FontFamily")]
    public string FontFamily { get; set; }

    [XmlAttribute("FontSize")]
    public string FontSize { get; set; }

    [XmlAttribute("Theme")]
    public string Theme { get; set; }

    [XmlAttribute("TreeViewColor")]
    public string TreeViewColor { get; set; }

    [XmlAttribute("WindowColor")]
    public string WindowColor { get; set; }
}
}
