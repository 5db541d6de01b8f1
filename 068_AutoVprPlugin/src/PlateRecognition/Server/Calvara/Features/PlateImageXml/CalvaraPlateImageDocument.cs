/*
 * Root of the XmlSerializer "Tree" document: one Design element plus the top-level Node elements,
 * which become CountryNodes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PlateRecognition.Server.Calvara.Features.PlateImageXml {
[Serializable]
[XmlRoot("Tree")]
public class CalvaraPlateImageDocument
{
    [XmlElement("Design")]
    public CalvaraPlateImageDesign Design { get; set; }

    [XmlElement("Node")]
    public List<CalvaraPlateImageTreeNode> CountryNodes { get; set; }
}
}
