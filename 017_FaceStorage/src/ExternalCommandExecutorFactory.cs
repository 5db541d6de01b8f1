/*
 * Uses the same lookup-and-construct scheme as the internal factory, but for external commands. It
 * has two entries, and its executors derive from ExternalFaceCommandExecutorBase.
 */
using System;
using System.Collections.Generic;
using Gardalor.Analysis.FaceRecognition;
using FaceRecognition;
using FaceRecognition.Commands.ExternalFaceCommands;

namespace FaceStorage
{
    class ExternalCommandExecutorFactory
    {
        private Dictionary<Type, Type> faceCommandExecutors = new Dictionary<Type, Type>();
        public ExternalCommandExecutorFactory()
        {
            faceCommandExecutors.Add(typeof(GetFaceCommand), typeof(GetFaceCommandHandler));
            faceCommandExecutors.Add(typeof(ProcessFaceIndexiesCommand), typeof(ProcessFaceIndexesHandler));
        }

        public ExternalFaceCommandExecutorBase CreateExecutor(ExternalFaceCommand command)
        {
            if (!faceCommandExecutors.TryGetValue(command.GetType(), out var type))
            {
                throw new FaceException($"No executor for command type {command}");
            }

            // A new executor is built on each call through its first public constructor with no
            // arguments, and nothing is cached between commands.
            ExternalFaceCommandExecutorBase instance = (ExternalFaceCommandExecutorBase)type.GetConstructors()[0].Invoke(null);
            return instance;
        }
    }
}
