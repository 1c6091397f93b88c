/*
 * Base for hardware information services: subclasses supply the hardware snapshot through
 * GetHardwareInformation and the range lookup for each parameter kind, while this class searches
 * that snapshot for backplanes and cards. Each lookup fetches a fresh snapshot and then scans one
 * of its lists. Dispose suppresses finalization and then calls Dispose(true); the finalizer calls
 * Dispose(false).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Validation.Config;
using SDK.HWMonitorManaged;

namespace Nordevia.DiagSuite.Services
{
  public abstract class BaseHardwareInformationService : IHardwareInformationService
  {
    protected bool _isDisposed;

    ~BaseHardwareInformationService()
    {
      Dispose(false);
    }

    public abstract ServiceMode ServiceMode { get; }
    public void Dispose()
    {
      // Finalization is suppressed first, so it stays suppressed even if Dispose(true) throws.
      GC.SuppressFinalize(this);

      Dispose(true);
    }

    public virtual void Register()
    {
    }

    public BackplaneInformationModel GetBackplaneByDeviceId(int deviceId, int slotCount)
    {
      HardwareInformationModel info = GetHardwareInformation();

      // Returns the first backplane whose chip identifier and bus slot count both match, or null
      // when none does.
      return info.Backplanes.Find(dev =>
        dev.ChipIdentifier == deviceId &&
        dev.BusSlotCount == slotCount);
    }

    public CaptureCardInformationModel GetCaptureCardByDeviceIds(IEnumerable<int> deviceIds)
    {
      HardwareInformationModel info = GetHardwareInformation();

      foreach (var card in info.CaptureCards)
      {
        IEnumerable<int> actDeviceIds = card.Devices.Select(dev => dev.DeviceCode);

        // A card matches when any of its device codes appears in deviceIds; cards are checked in
        // list order and the first match wins. For example, deviceIds {5, 7} matches a card with
        // codes {3, 7}. An empty deviceIds never matches, so the method returns null.
        if (actDeviceIds.Any(actId => deviceIds.Any(expId => expId == actId)))
        {
          return card;
        }
      }

      return null;
    }

    public DisplayCardInformationModel GetDisplayCardByDeviceIds(IEnumerable<int> deviceIds)
    {
      HardwareInformationModel info = GetHardwareInformation();

      foreach (var card in info.DisplayCards)
      {
        IEnumerable<int> actDeviceIds = card.Devices.Select(dev => dev.DeviceCode);

        if (actDeviceIds.Any(actId => deviceIds.Any(expId => expId == actId)))
        {
          return card;
        }
      }

      return null;
    }

    public JALNOVIOCardInformationModel GetJALNOVIOCardBySubsystemDeviceIds(IEnumerable<int> subSystemDeviceIds)
    {
      HardwareInformationModel info = GetHardwareInformation();

      foreach (var card in info.JALNOVIOCards)
      {
        IEnumerable<int> actDeviceIds = card.Devices.Select(dev => dev.DeviceCode);

        // The given subsystem ids are compared against each card's device codes, using the same
        // first-match rule as the other card lookups.
        if (actDeviceIds.Any(actId => subSystemDeviceIds.Any(expId => expId == actId)))
        {
          return card;
        }
      }

      return null;
    }

    public abstract HardwareMonitorRangeConfig FindParameterRange(ChassisParameter param, string name);
    public abstract HardwareMonitorRangeConfig FindParameterRange(ChassisPsuParameter param, string name);
    public abstract HardwareMonitorRangeConfig FindParameterRange(CpuParameter param, string name);
    public abstract HardwareMonitorRangeConfig FindParameterRange(GpuParameter param, string name);
    public abstract HardwareMonitorRangeConfig FindParameterRange(VisionParameter param, string name);
    public abstract HardwareMonitorRangeConfig FindParameterRange(JalnovioParameter param, string name);
    public abstract HardwareInformationModel GetHardwareInformation();

    protected virtual void Dispose(bool disposing)
    {
      // Calls from the finalizer, and any call after the first disposal, return without doing
      // anything.
      if (!disposing || _isDisposed)
      {
        return;
      }

      _isDisposed = true;
    }
  }
}
