/*
 * Translates scenario actions between the internal `Gardalor.Scenario.ScenarioAction` and the REST
 * form, whose parameters travel as a typed JSON body. Outbound, `CreateRestAction` turns
 * conditions from field order numbers and enum integers into field names and enum names. It picks
 * a params subclass from the action's runtime type and serializes it. Inbound, `ToScenarioAction`
 * picks the params type from `ActionType` and deserializes the body. It then checks each condition
 * against the event's field descriptions from `AppEnvironment.AnalystRegistry`: field name,
 * comparison operator, enum name and database type. A fixed table maps event GUIDs to REST event
 * types in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using ConfigStorage.Rest.Configure.Objects.Channels.Scenarios;
using Newtonsoft.Json;

namespace AnalystConfiguration
{
    class ScenarioActionConverter
    {
        /// <summary>
        /// Used both ways: enum name to integer when parsing, integer to name when building.
        /// </summary>
        private readonly EnumNameConverter enumNameConverter;
        /// <summary>
        /// Used only when parsing, to reject operators the field does not allow.
        /// </summary>
        private readonly Gardalor.Scenario.ScenarioConditionComparisonProvider comparisonProvider;
        /// <summary>
        /// Used only when parsing, to check the final condition value against the field's database
        /// type.
        /// </summary>
        private readonly ArchiveDbTypeChecker dbTypeChecker;

        /// <summary>
        /// Two-way lookup. Each REST event type occurs once here, so the reverse search in
        /// `GetEventTypeGuid` has a single possible answer. Guid parsing ignores case, so the
        /// mixed-case strings are ordinary keys.
        /// </summary>
        private readonly Dictionary<Guid, RestScenarioEventType> eventTypes = new Dictionary<Guid, RestScenarioEventType>()
        {
            { new Guid("00000000-0000-0000-0000-000000000033"), RestScenarioEventType.MotionFact},
            { new Guid("eb0bb455-b85f-4ac4-851f-f30a11797579"), RestScenarioEventType.MotionBegin},
            { new Guid("e4b1f78d-35d6-4092-9fd8-72e66de82e01"), RestScenarioEventType.MotionEnd},
            { new Guid("e37ac864-824f-4848-bc25-7dc87fb145c7"), RestScenarioEventType.CameraLostConnection},
            { new Guid("8ee14b08-fc12-4b0f-a11b-3c859d4f4848"), RestScenarioEventType.CameraEstablishConnection},
            { new Guid("ec94ad4b-6df0-4cd7-b2f7-9b4eff7e6413"), RestScenarioEventType.CameraNoConnection},
            { new Guid("b19168ea-f3bb-473d-96b8-e82d278b3e7e"), RestScenarioEventType.CameraInput},
            { new Guid("8B5110F3-57D9-48F5-B3A2-EC698C9CFF8D"), RestScenarioEventType.UserAlarm},
            { new Guid("427F1CC3-2C2F-4F50-8865-56AE99C3610D"), RestScenarioEventType.FaceDetected},
            { new Guid("D6F631E7-5F67-420A-9103-99E7AC54E723"), RestScenarioEventType.LargeNumberOfPeopleInQueue},
        };

        public ScenarioActionConverter(EnumNameConverter enumConverter, Gardalor.Scenario.ScenarioConditionComparisonProvider provider, 
            ArchiveDbTypeChecker typeChecker)
        {
            enumNameConverter = enumConverter;
            comparisonProvider = provider;
            dbTypeChecker = typeChecker;
        }

        /// <summary>
        /// Returns null for any event id outside the table, rather than throwing.
        /// </summary>
        public RestScenarioEventType? TryGetEventType(Guid eventId)
        {
            if (eventTypes.TryGetValue(eventId, out RestScenarioEventType eventType))
            {
                return eventType;
            }

            return null;
        }

        public Guid? GetEventTypeGuid(RestScenarioEventType eventType)
        {
            // Without this check, `First` would throw for a type missing from the table.
            if (!eventTypes.ContainsValue(eventType))
            {
                return null;
            }

            return eventTypes.First(x => x.Value == eventType).Key;
        }

        /// <summary>
        /// Returns null when the action's runtime type has no REST counterpart, so callers must
        /// handle null. ActionType is taken from the params instance, so it always matches the type
        /// serialized into the JSON body.
        /// </summary>
        public RestScenarioAction CreateRestAction(Gardalor.Scenario.ScenarioAction action, Guid eventId)
        {
            RestActionParams actionParams = CreateActionParams(action, eventId);
            if (actionParams == null)
            {
                return null;
            }

            string json = JsonConvert.SerializeObject(actionParams);

            var restAction = new RestScenarioAction
            {
                ActionType = actionParams.GetScenarioActionType(),
                ActionBodyJson = json,
            };

            return restAction;
        }

        public RestScenarioAction CreateRestActionByEvent(Gardalor.Scenario.ScenarioAction action, RestScenarioEventType eventType)
        {
            // Event types outside the table give null here, and the method then returns null.
            Guid? eventId = GetEventTypeGuid(eventType);
            if (!eventId.HasValue)
            {
                return null;
            }

            return CreateRestAction(action, eventId.Value);
        }

        /// <summary>
        /// Throws `NotSupportedException` for an unknown ActionType and `RestParsingException` for
        /// a bad condition. The target list holds only the owner channel. Conditions stay null when
        /// the body has none.
        /// </summary>
        public Gardalor.Scenario.ScenarioAction ToScenarioAction(Guid channelId, RestScenarioAction restAction, Guid eventId)
        {
            RestActionParams actionParams = ParseActionParams(restAction);
            List<Gardalor.Scenario.ScenarioCondition> conditions = ParseConditions(eventId, actionParams.Conditions);

            var action = new Gardalor.Scenario.ScenarioAction
            {
                OwnerChannelId = channelId,
                ChannelIdList = new List<Guid>() { channelId },
                Action = actionParams.ToAction(),
                RepeatIntervalMs = actionParams.RepeatIntervalMs,
                Conditions = conditions,
            };

            return action;
        }

        /// <summary>
        /// Each REST condition becomes an internal one keyed by field order number; the first
        /// invalid condition throws and nothing is returned.
        /// </summary>
        private List<Gardalor.Scenario.ScenarioCondition> ParseConditions(Guid eventId, List<RestScenarioCondition> restConditions)
        {
            if (restConditions == null)
            {
                return null;
            }

            var permissionEventDescription = AppEnvironment.AnalystRegistry.GetEventRegistry().EventDescriptions[eventId];
            var conditions = new List<Gardalor.Scenario.ScenarioCondition>();

            foreach (var restCondition in restConditions)
            {
                // The request name is lowercased, then compared exactly to the stored Name.
                // Example: "Speed" becomes "speed", which matches a stored "speed" but not a
                // stored "Speed".
                var field = permissionEventDescription.FieldsDescription.FirstOrDefault(q => q.Value.Name == restCondition.ConditionFieldName.ToLower());
                // When nothing matches, `FirstOrDefault` returns a default pair whose Value is
                // null, so the pair's Value is tested.
                if (field.Value == null)
                {
                    throw new Gardalor.Rest.Exceptions.RestParsingException("unknown condition field name. Field \"" + 
                        restCondition.ConditionFieldName + "\" does not exist");
                }

                // The field's key is stored instead of its name; `BuildRestConditions` indexes by
                // this number to recover the name.
                var fieldOrderNum = field.Key;
                var fieldDescription = field.Value;
                Gardalor.Scenario.ScenarioConditionComparison comparison = restCondition.Comparison;
                if (!comparisonProvider.IsComparisonAvailable(comparison, fieldDescription))
                {
                    throw new Gardalor.Rest.Exceptions.RestParsingException("invalid condition comparison operator. Field \"" +
                        restCondition.ConditionFieldName + "\" cannot use operator \"" + restCondition.Comparison +
                        "\" for comparison");
                }

                object value = restCondition.Value;

                // For enum fields the client sends the member name. The value's `ToString` is
                // resolved to the integer that gets stored.
                if (fieldDescription.EnumDescription != null)
                {
                    string valueName = restCondition.Value.ToString();
                    Type enumType = fieldDescription.EnumDescription;

                    if (!enumNameConverter.TryGetEnumValueByName(valueName, enumType, out int enumValue))
                    {
                        throw new Gardalor.Rest.Exceptions.RestParsingException("invalid condition value. " + 
                            $"Value \"{restCondition.Value}\" is out of range for \"{restCondition.ConditionFieldName}\" field");
                    }

                    value = enumValue;
                }

                // Runs after the enum conversion, so an enum field is checked as its integer, not
                // as the name string.
                ArchiveDbDataType dbType = fieldDescription.Type;
                if (!dbTypeChecker.MatchesDbType(value, dbType))
                {
                    throw new Gardalor.Rest.Exceptions.RestParsingException("invalid condition value type. " +
                        $"Value \"{restCondition.Value}\" has invalid type for \"{restCondition.ConditionFieldName}\" field");
                }

                var condition = new Gardalor.Scenario.ScenarioCondition()
                {
                    FieldOrderNum = fieldOrderNum,
                    Comparison = restCondition.Comparison,
                    Value = value,
                };

                conditions.Add(condition);
            }
            
            return conditions;
        }


        /// <summary>
        /// Reverses `ParseConditions`. An empty event id skips the registry lookup and yields an
        /// empty list; null conditions also yield an empty list.
        /// </summary>
        private List<RestScenarioCondition> BuildRestConditions(Guid eventId, List<Gardalor.Scenario.ScenarioCondition> conditions)
        {
            if (eventId == Guid.Empty)
            {
                return new List<RestScenarioCondition>();
            }

            var permissionEventDescription = AppEnvironment.AnalystRegistry.GetEventRegistry().EventDescriptions[eventId];
            var restConditions = new List<RestScenarioCondition>();

            foreach (var condition in conditions ?? new List<Gardalor.Scenario.ScenarioCondition>())
            {
                // Looks up the field description by the order number saved during parsing.
                var fieldDescription = permissionEventDescription.FieldsDescription[condition.FieldOrderNum];
                string fieldName = fieldDescription.Name;
                object value = condition.Value;
                Type enumType = fieldDescription.EnumDescription;

                if (enumType != null)
                {
                    // `Convert.ToInt32` accepts any boxed numeric type, for example a long 3
                    // becomes 3.
                    int enumValue = Convert.ToInt32(condition.Value);

                    // An enum value with no name is dropped from the REST view, not reported as an
                    // error.
                    if (!enumNameConverter.TryGetEnumNameByValue(enumValue, enumType, out var enumName))
                    {
                        continue;
                    }

                    value = enumName;
                }

                var restCondition = new RestScenarioCondition
                {
                    ConditionFieldName = fieldName,
                    Comparison = condition.Comparison,
                    Value = value,
                };

                restConditions.Add(restCondition);
            }

            return restConditions;
        }

        /// <summary>
        /// Dispatches on the action's runtime type; the first matching `is` wins. Each branch
        /// copies RepeatIntervalMs and the already-built conditions, and an unmatched type gives
        /// null.
        /// </summary>
        private RestActionParams CreateActionParams(Gardalor.Scenario.ScenarioAction action, Guid eventId)
        {
            List<RestScenarioCondition> conditions = BuildRestConditions(eventId, action.Conditions);

            if (action.Action is Gardalor.Action_.EnableRecAction enableRec)
            {
                return new RestArchiveRecordingOnActionParams
                {
                    RepeatIntervalMs = action.RepeatIntervalMs,
                    RecordingDurationMs = enableRec.TimeInterval,
                    Conditions = conditions,
                };
            }

            if (action.Action is Gardalor.Action_.DisableRecAction)
            {
                return new RestArchiveRecordingOffActionParams
                {
                    RepeatIntervalMs = action.RepeatIntervalMs,
                    Conditions = conditions,
                };
            }

            if (action.Action is Gardalor.Action_.SendEmailAction sendEmail)
            {
                return new RestSendingEmailActionParams
                {
                    RepeatIntervalMs = action.RepeatIntervalMs,
                    EmailFrom = sendEmail.AdressFrom,
                    EmailTo = sendEmail.AdressTo,
                    EmailBody = sendEmail.MailMessage,
                    FrameAttachmentEnabled = sendEmail.AttachFrame,
                    EmailServerIndex = sendEmail.ServerIndex,
                    Conditions = conditions,
                };
            }

            if (action.Action is Gardalor.Action_.SetCameraOutputAction cameraOutput)
            {
                return new RestExecutingCameraOutputActionParams
                {
                    RepeatIntervalMs = action.RepeatIntervalMs,
                    OutputNumber = cameraOutput.PortID,
                    OutputValue = cameraOutput.Value,
                    Conditions = conditions,
                };
            }

            if (action.Action is Gardalor.Action_.GenerateAlarmAction)
            {
                return new RestAlarmGenerationActionParams
                {
                    RepeatIntervalMs = action.RepeatIntervalMs,
                    Conditions = conditions,
                };
            }

            if (action.Action is Gardalor.Action_.MobilePushServiceAction mobilePush)
            {
                // Only user names go out; the rest of each push-user entry is left behind.
                var userNames = mobilePush.UsersList.Select(user => user.UserForPush.Name).ToList();

                return new RestMobilePushMessageActionParams
                {
                    TextToSend = mobilePush.TextToSend,
                    UsersList = userNames,
                    RepeatIntervalMs = action.RepeatIntervalMs,
                    Conditions = conditions,
                };
            }

            return null;
        }

        /// <summary>
        /// Inverse of `CreateActionParams`. Each of the six ActionType values maps to the same
        /// params subclass used outbound; any other value throws `NotSupportedException`.
        /// </summary>
        private RestActionParams ParseActionParams(RestScenarioAction restAction)
        {
            if (restAction.ActionType == RestScenarioActionType.ArchiveRecordingOn)
            {
                return JsonConvert.DeserializeObject<RestArchiveRecordingOnActionParams>(restAction.ActionBodyJson);
            }
            
            if (restAction.ActionType == RestScenarioActionType.ArchiveRecordingOff)
            {
                return JsonConvert.DeserializeObject<RestArchiveRecordingOffActionParams>(restAction.ActionBodyJson);
            }
            
            if (restAction.ActionType == RestScenarioActionType.SendingEmail)
            {
                return JsonConvert.DeserializeObject<RestSendingEmailActionParams>(restAction.ActionBodyJson);
            }

            if (restAction.ActionType == RestScenarioActionType.ExecutingCameraOutput)
            {
                return JsonConvert.DeserializeObject<RestExecutingCameraOutputActionParams>(restAction.ActionBodyJson);
            }

            if (restAction.ActionType == RestScenarioActionType.AlarmGeneration)
            {
                return JsonConvert.DeserializeObject<RestAlarmGenerationActionParams>(restAction.ActionBodyJson);
            }

            if (restAction.ActionType == RestScenarioActionType.MobilePushMessage)
            {
                return JsonConvert.DeserializeObject<RestMobilePushMessageActionParams>(restAction.ActionBodyJson);
            }

            throw new NotSupportedException();
        }
    }
}
