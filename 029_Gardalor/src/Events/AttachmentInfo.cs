using System;
using System.Drawing;

namespace EventAttachments
{
    /// <summary>
    /// The recognised face a face-recognition event carries: the person and the face's box in the frame
    /// (fractions of the frame size). The face plug-in attaches it, the assistant's notifier reads it.
    /// </summary>
    [Serializable]
    public class AttachmentInfo
    {
        public Guid PersonId { get; set; }

        public RectangleF FaceRegion { get; set; }

        public Guid GetPersonId() => PersonId;
    }
}
