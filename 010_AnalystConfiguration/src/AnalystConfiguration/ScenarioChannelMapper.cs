/*
 * Translates a channel's event handlers into REST scenarios and merges REST scenarios back into
 * them. Each handler pairs an event type with an ordered list of scenario actions. Every
 * conversion of event types and actions goes through one ScenarioActionConverter. Only the event
 * types and actions that this converter can express in REST are read, replaced or removed, and all
 * other handlers and actions stay where they are. Applying is done per event type and by position:
 * ProcessActions matches REST actions in order against the channel's convertible actions, then
 * RemoveOutScope trims any surplus.
 */
using Gardalor.Scenario;
using ConfigStorage.Rest.Configure.Objects.Channels.Scenarios;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnalystConfiguration
{
    class ScenarioChannelMapper
    {
        private readonly ScenarioActionConverter _scenarioProvider;
        /// <summary>
        /// The converter is built once here from the injected helpers, and every method of this
        /// class shares it.
        /// </summary>
        public ScenarioChannelMapper(EnumNameConverter enumNameConverter, ScenarioConditionComparisonProvider comparisonProvider, ArchiveDbTypeChecker archiveDbTypeChecker) 
        {
            _scenarioProvider = new ScenarioActionConverter(enumNameConverter, comparisonProvider, archiveDbTypeChecker);
        }

        /// <summary>
        /// Возращает массив сценариев для камеры вызвавших события
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public List<RestScenario> ToRestScenarios(Gardalor.Config.SecChannel channel)
        {
            var list = new List<RestScenario>();
            foreach(var pair in channel.EventHandlers)
            {
                // A null result means the internal event type has no REST counterpart, so its
                // handler is left out of the result entirely.
                var restEventType = _scenarioProvider.TryGetEventType(pair.Key);
                if (restEventType == null) // Такого события не существует для Rest Контракта
                    continue;

                var restScrenario = CreateScenario(restEventType.Value, pair.Value);
                list.Add(restScrenario);
            }
            return list;
        }

        /// <summary>
        /// Устанавливает список сценариев для настроек камеры Gardalor. То есть заменяют значения списка сценариев
        /// в камере.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="restScenarios"></param>
        public void ApplyScenarios(Gardalor.Config.SecChannel channel, List<RestScenario> restScenarios)
        {
            // Действия, относящиеся к типам событий из restScenarios:
            //добавляем в обработчик событий отсутвующие
            foreach (var restScenario in restScenarios)
                AddToScenario(channel, restScenario);

            // Обработчики событий, которых нет в списке Rest-сценариев, удаляем
            var removingHandlers = channel.EventHandlers
                .Where(pair => _scenarioProvider.TryGetEventType(pair.Key) != null)
                .Where(pair => restScenarios.All(scenario => scenario.EventType != _scenarioProvider.TryGetEventType(pair.Key)))
                .ToList();
            // This runs after every REST scenario has been merged. It drops handlers whose event
            // type has a REST counterpart but appears in no scenario. The handlers are collected
            // into a list first so the collection is not modified while it is being enumerated.
            // Handlers without a REST counterpart are never removed.
            foreach (var removingKey in removingHandlers)
                channel.EventHandlers.Remove(removingKey.Key);
        }

        private void AddToScenario(Gardalor.Config.SecChannel channel, RestScenario restScenario)
        {
            // This returns a nullable Guid. An unknown REST event type makes the whole scenario a
            // no-op.
            var eventType = _scenarioProvider.GetEventTypeGuid(restScenario.EventType);
            if (eventType == null) //типа такого события не сущесвует
                return;

            // A missing handler is created with an empty action list, so the lookup on the next
            // line always finds an entry.
            if (!channel.EventHandlers.Where(pair => pair.Key == eventType).ToList().Any())
                channel.EventHandlers.Add(eventType.Value, new List<ScenarioAction>());
            var actons = channel.EventHandlers.Where(pair => pair.Key == eventType).First().Value;
            // A null action list counts as empty, so ProcessActions inserts nothing and
            // RemoveOutScope removes every convertible action for this event.
            var restActions = restScenario.Actions ?? new List<RestScenarioAction>();

            ProcessActions(channel.Id, actons, restActions, eventType.Value);
        }

        private RestScenario CreateScenario(RestScenarioEventType type, List<Gardalor.Scenario.ScenarioAction> actions)
        {
            // Actions that cannot be expressed for this event type are filtered out, so the REST
            // list can be shorter than the stored one.
            var restActions = actions
                .Select(actions => _scenarioProvider.CreateRestActionByEvent(actions, type))
                .Where(restScenarioAction => restScenarioAction != null).ToList();

            //Создаем список rest actions для текущего события
            return new RestScenario() { EventType = type, Actions = restActions };
        }

        /// <summary>
        /// Merges by position. Example: the convertible actions are [A of type X, B of type Y] and
        /// the REST list is [X, Z]. At i=0 the types match, so A is replaced in place. At i=1 the
        /// type at that position is Y, not Z, so the new action goes right after the replaced A.
        /// This gives [A', Z', B], assuming Z' converts back, and RemoveOutScope then drops B.
        /// </summary>
        private void ProcessActions(Guid channelId, List<ScenarioAction> scenarioActions, List<RestScenarioAction> restScenarioActions, Guid eventType)
        {
            for (int i = 0; i < restScenarioActions.Count; i++)
            {
                // The filter is rebuilt on every pass because earlier passes inserted or replaced
                // entries. Position i refers to the REST-visible actions only, not the full list.
                var scenarioActionsWithType = scenarioActions.Where(action => _scenarioProvider.CreateRestAction(action, eventType) != null).ToList();
                var restAction = restScenarioActions[i];
                var txAction = _scenarioProvider.ToScenarioAction(channelId, restAction, eventType);

                if (GetTypeFromList(scenarioActionsWithType, i, eventType) != restAction.ActionType)
                {
                    //такого действия нет
                    if (txAction.Conditions == null)
                        txAction.Conditions = new List<Gardalor.Scenario.ScenarioCondition>();

                    // With no previous visible action, the new one goes to the front. Otherwise it
                    // goes directly after the visible action matched at i-1, so that
                    // non-convertible actions between them keep their places.
                    if (i == 0) //Если на блок поиска попадает найден ноль то ставим в начало списка
                        scenarioActions.Insert(0, txAction);
                    else // если найден не ноль, то ищем действие до на предыдущей итерации,пополняем список
                    {
                        var prevAction = scenarioActionsWithType[i - 1];
                        var id = scenarioActions.FindIndex(action => action == prevAction); //Ищем индекс action
                        scenarioActions.Insert(id + 1, txAction);
                    }
                }
                else
                {
                    //действие найдено. Подгружаем натсройки и меняем на найденный индекс
                    var restTxActions = scenarioActionsWithType[i];
                    // When the REST action carries no conditions, the conditions of the replaced
                    // action are kept.
                    if (txAction.Conditions == null)
                        txAction.Conditions = restTxActions.Conditions;
                    // The replacement goes into the same index, so the action's place among the
                    // non-convertible actions is kept.
                    var indexRemoving = scenarioActions.FindIndex(action => action == restTxActions); // Ищем индекс , который уже удяляем
                    scenarioActions.RemoveAt(indexRemoving);
                    scenarioActions.Insert(indexRemoving, txAction);
                }
            }

            // Runs once after all positions are merged, because insertions can leave more visible
            // actions than REST actions.
            RemoveOutScope(scenarioActions, restScenarioActions, eventType);

        }

        private RestScenarioActionType? GetTypeFromList(List<ScenarioAction> actions, int actionIndexInList, Guid eventType)
        {
            // A position past the end gives null. That never equals a REST action type, so any
            // extra REST actions are inserted.
            if (actionIndexInList >= actions.Count)
                return null;
            return _scenarioProvider.CreateRestAction(actions[actionIndexInList], eventType)?.ActionType;
        }

        private void RemoveOutScope(List<ScenarioAction> scenarioActions, List<RestScenarioAction> restActions, Guid eventType)
        {
            var scenarioActionsWithType = scenarioActions.Where(action => _scenarioProvider.CreateRestAction(action, eventType) != null).ToList();
            // Removes the last visible action until the counts match, and recomputes the filter
            // after each removal. If there are fewer visible actions than REST actions, nothing is
            // removed.
            while (restActions.Count < scenarioActionsWithType.Count)
            {
                scenarioActions.Remove(scenarioActionsWithType.Last());
                scenarioActionsWithType = scenarioActions.Where(action => _scenarioProvider.CreateRestAction(action, eventType) != null).ToList();
            }
        }
    }
}
