using System;
using System.Collections.Concurrent;
using Gardalor.Common;

namespace Gardalor.Analysis.FaceRecognition
{
    /// <summary>
    /// Команда для внешнего провайдера
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public class ExternalFaceCommand
    {
    }

    /// <summary>
    /// Результат команды для внешнего провайдера
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public class ExternalFaceCommandResult
    {
    }
} 
