/*
 * One Node of the tree, whose nested Node elements deserialize recursively into ChildNodes. A
 * missing integer attribute leaves 0, while non-numeric text makes XmlSerializer throw
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PlateRecognition.Server.Calvara.Features.PlateImageXml {
[Serializable]
public class CalvaraPlateImageTreeNode
{
    [XmlAttribute("DefaultState")]
    public int DefaultState { get; set; }

    [XmlAttribute("ID")]
    public int Id { get; set; }

    [XmlAttribute("Ignorable")]
    public int Ignorable { get; set; }

    [XmlAttribute("Image")]
    public string ImagePath { get; set; }

    [XmlAttribute("Title")]
    public string Title { get; set; }

    [XmlElement("Node")]
    public List<CalvaraPlateImageTreeNode> ChildNodes { get; set; }
}
}
