/*
 * Lists the modes a service can run in, and a disposable service contract that exposes its mode
 * read-only.
 */
using System;

namespace Nordevia.DiagSuite.Services
{
    public enum ServiceMode
    {
        Snapshot,
        Local,
        Client,
        Server,
        InternetServer,
        InternetClient,
        InternetRelay
    }
}

namespace Nordevia.DiagSuite.Services.Interfaces
{
    public interface IService : IDisposable
    {
        ServiceMode ServiceMode
        {
            get;
        }
    }
}
