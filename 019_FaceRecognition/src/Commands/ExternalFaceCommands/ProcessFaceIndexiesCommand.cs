/*
 * Wraps one face-index notification event in a serializable external command; the event is set
 * once in the constructor and exposed read-only, so it travels unchanged to whoever runs the
 * command.
 */
using System;
using System.Text.Json;
using Gardalor.Analysis.FaceRecognition;
using FaceRecognition.Events;

namespace FaceRecognition.Commands.ExternalFaceCommands
{
    [Serializable]
    public class ProcessFaceIndexiesCommand : ExternalFaceCommand
    {
        public ProcessFaceIndexiesCommand(FaceDetectedIndexiesNotifyEvent faceDetectedIndexiesNotifyEvent)
        {
            FaceDetectedIndexiesNotifyEvent = faceDetectedIndexiesNotifyEvent;
        }

        public FaceDetectedIndexiesNotifyEvent FaceDetectedIndexiesNotifyEvent { get; }
    }
}
