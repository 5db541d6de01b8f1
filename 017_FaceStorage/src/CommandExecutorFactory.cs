/*
 * Maps each supported command type to the executor class that runs it, and builds a new executor
 * for every command handed in. The table is filled once in the constructor. CreateExecutor looks
 * up the command's exact runtime type, so a subclass of a registered command finds no entry.
 */
using System;
using System.Collections.Generic;
using FaceRecognition;
using FaceRecognition.Commands;

namespace FaceStorage
{
    class CommandExecutorFactory
    {
        /// <summary>
        /// Keys are command types and values are executor types. Add throws ArgumentException if a
        /// command type is registered twice, which would fail construction.
        /// </summary>
        private Dictionary<Type, Type> faceCommandExecutors = new Dictionary<Type, Type>();
        public CommandExecutorFactory()
        {
            faceCommandExecutors.Add(typeof(GetGroupsCommand), typeof(GetGroupsCommandExecutor));
            faceCommandExecutors.Add(typeof(AddGroupsCommand), typeof(AddGroupsCommandHandler));
            faceCommandExecutors.Add(typeof(RemoveGroupsCommand), typeof(RemoveGroupsHandler));
            faceCommandExecutors.Add(typeof(UpdateGroupsCommand), typeof(UpdateGroupsHandler));

            faceCommandExecutors.Add(typeof(GetPersonsCommand), typeof(GetPersonsCommandExecutor));
            faceCommandExecutors.Add(typeof(AddPersonCommand), typeof(AddPersonCommandHandler));
            faceCommandExecutors.Add(typeof(UpdatePersonCommand), typeof(UpdatePersonHandler));
            faceCommandExecutors.Add(typeof(RemovePersonsCommand), typeof(RemovePersonsHandler));

            faceCommandExecutors.Add(typeof(GetPortraitsCommand), typeof(StubCommandExecutor));

            faceCommandExecutors.Add(typeof(GetFacePatternsCommand), typeof(GetFacePatternsCommandExecutor));

            faceCommandExecutors.Add(typeof(BuildVisitorReportCommand), typeof(BuildVisitorReportCommandHandler));

            faceCommandExecutors.Add(typeof(FindFaceDataCommand), typeof(FindFaceDataCommandHandler));
            faceCommandExecutors.Add(typeof(FindSimilarRecordsCommand), typeof(FindSimilarRecordsCommandHandler));
            faceCommandExecutors.Add(typeof(FindFaceCommand), typeof(FindFaceCommandHandler));

            faceCommandExecutors.Add(typeof(GetFaceStatusCommand), typeof(GetFaceStatusCommandExecutor));
            faceCommandExecutors.Add(typeof(NeedUpdateIndicesCommand), typeof(NeedUpdateIndicesCommandExecutor));
        }

        public FaceCommandExecutorBase CreateExecutor(FaceCommand command)
        {
            // A null command throws NullReferenceException here. An unregistered type becomes a
            // FaceException whose message uses the command's ToString.
            if (!faceCommandExecutors.TryGetValue(command.GetType(), out var type))
            {
                throw new FaceException($"No executor for command type {command}");
            }

            // Calls the first public constructor with no arguments, so each executor type needs a
            // parameterless one in that position. The cast fails if the type does not derive from
            // FaceCommandExecutorBase.
            FaceCommandExecutorBase instance = (FaceCommandExecutorBase)type.GetConstructors()[0].Invoke(null);
            return instance;
        }
    }
}
