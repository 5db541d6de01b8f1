using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
    [Serializable]

    public class MobilePushServiceAction : IAction
    {
        public void Initialize(IActionHost host)
        {
            Host = host;
        }

        public IActionHost Host { get; private set; }

        public bool IsConfigurated => true;

        public string Description => "MobilePushServiceAction";

        public bool IsChannelIndependent => false;

        public List<MobilePushUser> UsersList { get; set; } = new List<MobilePushUser>();
        public string TextToSend { get; set; }
        public void AddUserByName(string userName) { UsersList.Add(new MobilePushUser { UserForPush = new Gardalor.Config.User { Name = userName } }); }
    }

    /// <summary>One user a push message goes to.</summary>
    [Serializable]
    public class MobilePushUser
    {
        public Gardalor.Config.User UserForPush { get; set; }
    }
}
