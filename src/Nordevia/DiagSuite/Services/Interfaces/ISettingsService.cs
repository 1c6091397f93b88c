/*
 * Defines the WCF operations a client uses to read, create, update and delete named
 * SettingsSetModel sets, with IServiceUpdated as the channel for calls from the service back to
 * the client.
 */
using Nordevia.DiagSuite.Models;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Nordevia.DiagSuite.Services.Interfaces
{
    /// <summary>
    /// Setting a callback contract makes this a duplex contract, so any endpoint exposing it needs
    /// a binding that supports duplex communication.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IServiceUpdated))]
    public interface ISettingsService : IService, IDisposable
    {
        #region Methods

        [OperationContract]
        void Register();

        [OperationContract]
        SettingsSetModel CreateSettings();

       
        [OperationContract]
        SettingsSetModel GetDefaultSettings();

       [OperationContract]
        int GetCurrentIntValue(string settingName, int defaultValue);

        [OperationContract]
        SettingsSetModel GetSettings(string setName);

        [OperationContract]
        List<SettingsSetModel> GetAllSettings();

        [OperationContract]
        void UpdateSetings(string oldSetName, string newSetName, SettingsSetModel newValues);

        [OperationContract]
        void DeleteSetings(string setName);

        #endregion
    }
}
