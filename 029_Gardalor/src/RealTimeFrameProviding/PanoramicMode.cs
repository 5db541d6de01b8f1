/*
 * Serializable panoramic view mode identified by a name. NewName is the current name and the only
 * one used for equality and hashing. The obsolete Name property stays in the serialized form: it
 * is filled from NewName before writing, and after reading it fills NewName when the data lacks
 * that field.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [SerializationMarker]
    public class PanoramicMode
    {
        private string _newName;

        public PanoramicMode(string name)
        {
            NewName = name;
        }

        /// <summary>
        /// Its backing field is still serialized, which lets data carrying only this name be read.
        /// </summary>
        [Obsolete("Name is deprecated in 29.10.2015. Use NewName instead.")]
        public virtual string Name { get; private set; }

        public string NewName
        {
            get => _newName;
            private set => _newName = value;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            #pragma warning disable CS0612
            // Data that has no NewName value leaves _newName null, so the Name value is taken
            // instead.
            if (_newName == null)
            {
                _newName = Name;
            }
            #pragma warning restore CS0612
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            #pragma warning disable CS0612
            // Keeps the Name field equal to NewName in what is written, so readers that look only
            // at Name get the same value.
            Name = NewName;
            #pragma warning restore CS0612
        }

        public override bool Equals(object obj)
        {
            #pragma warning disable CS0612
            if (obj == null)
                return false;

            var panoramicModeToCompare = obj as PanoramicMode;

            if (panoramicModeToCompare == null)
                return false;

            #pragma warning restore CS0612
            // Names compare ordinally and case-sensitively, and two null names count as equal.
            return String.Equals(NewName, panoramicModeToCompare.NewName);
        }

        public bool Equals(PanoramicMode panoramicModeToCompare)
        {
            #pragma warning disable CS0612
            return panoramicModeToCompare != null && String.Equals(NewName, panoramicModeToCompare.NewName);
            #pragma warning restore CS0612
        }

        public override int GetHashCode()
        {
            return NewName.GetHashCode();
        }
    }
}
