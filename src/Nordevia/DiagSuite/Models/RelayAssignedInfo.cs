using System;

namespace Nordevia.DiagSuite.Models
{
    /// <summary>
    /// What the relay assigns to a server that announces itself: the id clients authenticate
    /// against.
    /// </summary>
    [Serializable]
    public class RelayAssignedInfo
    {
        public RelayAssignedInfo(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
