/*
 * One connector on a card, giving its type and the indices it controls as space-separated text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Nordevia.DiagSuite.Models
{
    [Serializable]
    public class CardConnectorInformationModel
    {
        [XmlAttribute("ConnectorType")]
        public ConnectorType ConnectorType { get; set; }

        [XmlAttribute("ControlledIndicies")]
        public string ControlledIndiciesString { get; set; }

        [XmlIgnore]
        public List<int> ControlledIndices
        {
            get
            {
                // Splits the text on single spaces and drops empty tokens, so "0  2 " gives [0,
                // 2]. A non-integer token throws. The list is built anew on each read, so changes
                // to it are not saved.
                return ControlledIndiciesString
                    .Split(' ')
                    .Where(s => !string.IsNullOrWhiteSpace(s))
                    .Select(int.Parse)
                    .ToList();
            }
        }
    }
}
