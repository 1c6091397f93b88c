/*
 * Keeps a block of named settings sets in memory, loaded from and written back to an XML file
 * whose path is given at construction. The constructor writes a default block when the file is
 * missing and then always loads from disk, so the file exists before any other call. Each method
 * that changes the block rewrites the whole file through ResaveSettingsBlock, while lookups read
 * only the in-memory copy. The update and delete paths mark a set as default when none is.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;

namespace Nordevia.DiagSuite.Services
{
  public class LocalSettingsService : ISettingsService, IService, IDisposable
  {
    #region Private Fields

    protected bool _isDisposed;

    private readonly string _settingsBlockFileName;
    private readonly SettingsBlockModel _settingsBlock;

    #endregion

    #region Constructors & Destructors

    public LocalSettingsService(string settingsBlockFileName)
    {
      _settingsBlockFileName = settingsBlockFileName;

      // Create a new settings file if one does not already exist
      if(!File.Exists(settingsBlockFileName))
      {
        _settingsBlock = SettingsBlockModel.CreateDefault();
        this.ResaveSettingsBlock();
      }

      // Reloads even after writing the default, so the in-memory block always matches what a round
      // trip through the file produces.
      _settingsBlock = XmlSerializationUtilities.FromFile<SettingsBlockModel>(settingsBlockFileName);
    }

    /// <summary>
    /// Destructor.
    /// </summary>
    ~LocalSettingsService()
    {
      this.Dispose(false);
    }

    #endregion

    #region Public Properties

    public ServiceMode ServiceMode
    {
      get
      {
        return ServiceMode.Local;
      }
    }

    #endregion

    #region Public Methods

    public void Register()
    {
    }

    /// <summary>
    /// Picks the first free name in the sequence "New Settings", "New Settings 1", "New Settings 2"
    /// and so on; with the first two taken it yields "New Settings 2". The new set is not default
    /// and is saved at once.
    /// </summary>
    public SettingsSetModel CreateSettings()
    {
      string settingName = "New Settings";

      if (this._settingsBlock.Settings.Any(set => set.Name == settingName))
      {
        int number = 1;

        while (this._settingsBlock.Settings.Any(set => set.Name == $"New Settings {number}"))
        {
          number++;
        }

        settingName = $"New Settings {number}";
      }

      var settings = new SettingsSetModel(settingName, false);
      this._settingsBlock.Settings.Add(settings);

      this.ResaveSettingsBlock();

      return settings;
    }

    /// <summary>
    /// When no set is default, the first is flagged in memory only, without saving; an empty list
    /// makes First throw.
    /// </summary>
    public SettingsSetModel GetDefaultSettings()
    {
      if(this._settingsBlock.Settings.All(set => set.IsDefault == false))
      {
        this._settingsBlock.Settings.First().IsDefault = true;
      }

      return this._settingsBlock.Settings.FirstOrDefault(set => set.IsDefault);
    }

    public int GetCurrentIntValue(string settingName, int defaultValue)
    {
      return this.GetDefaultSettings().GetCurrentIntValue(settingName, defaultValue);
    }

    public SettingsSetModel GetSettings(string setName)
    {
      return this._settingsBlock.Settings
        .FirstOrDefault(set => set.Name == setName);
    }

    /// <summary>
    /// ToList returns a new list, so adding or removing in it leaves the block unchanged, though
    /// the set objects themselves are shared.
    /// </summary>
    public List<SettingsSetModel> GetAllSettings()
    {
      return this._settingsBlock.Settings.ToList();
    }

    public void UpdateSetings(string oldSetName, string newSetName, SettingsSetModel newValues)
    {
      if (oldSetName != newSetName && this._settingsBlock.Settings.Count(set => set.Name == newSetName) > 1)
      {
        throw new InvalidOperationException("A settings set with the given name already exists within the settings block");
      }

      // If the new setting is the new default, undefault the others
      if (newValues.IsDefault)
      {
        this._settingsBlock.Settings.ForEach(set => { set.IsDefault = false; });
      }

      // Remove the old settings if the set was renamed
      if(oldSetName != newSetName)
      {
        this._settingsBlock.Settings.RemoveAll(set => set.Name == oldSetName);
      }

      // Runs after the removal, so a rename that dropped the old default still leaves newValues
      // flagged as default when nothing else is.
      if(this._settingsBlock.Settings.All(set => !set.IsDefault))
      {
        newValues.IsDefault = true;
      }

      this.ResaveSettingsBlock();
    }

    public void DeleteSetings(string setName)
    {
      this._settingsBlock.Settings.RemoveAll(set => set.Name == setName);

      // Ensure we always have atleast one settings set
      if (!this._settingsBlock.Settings.Any())
      {
        this._settingsBlock.Settings.Add(new SettingsSetModel("Default", true));
      }

      // Ensure we always have am default
      if (this._settingsBlock.Settings.All(set => set.IsDefault == false))
      {
        this._settingsBlock.Settings.First().IsDefault = true;
      }

      this.ResaveSettingsBlock();
    }
    #endregion

    #region Disposable pattern

    public void Dispose()
    {
      GC.SuppressFinalize(this);
      this.Dispose(true);
    }

    /// <summary>
    /// The flag only turns repeated calls into no-ops; nothing else is released here.
    /// </summary>
    private void Dispose(bool disposing)
    {
      if (_isDisposed)
      {
        return;
      }

      _isDisposed = true;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Serializes the whole block, overwriting the file at the path given to the constructor.
    /// </summary>
    private void ResaveSettingsBlock()
    {
      XmlSerializationUtilities.ToFile(_settingsBlock, this._settingsBlockFileName);
    }

    #endregion
  }
}
