using System;
using System.Collections.Generic;

namespace AccessRules
{
    [Serializable]

    public class ScenarioActionRegistry
    {
        public static ScenarioActionRegistry GetInstance() => Instance;

        private static readonly ScenarioActionRegistry Instance = new ScenarioActionRegistry();

        public List<object> Actions { get; } = new List<object>();

        public void RegisterAction(object action) => Actions.Add(action);
    }
}
