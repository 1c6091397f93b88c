/*
 * Captures the counters of a live input device into a serializable dictionary of SnapshotCounter
 * objects, while the parameterless constructor gives an empty dictionary. Counters whose capture
 * throws are traced and left out, so the snapshot may hold fewer keys than the source.
 */
using Nordevia.RGBCounts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace Nordevia.DiagSuite.Services
{
    [Serializable()]
    [KnownType(typeof(SnapshotCounter))]
    public class SnapshotInputDevice : IInputDevice
    {
        public SnapshotInputDevice()
        {
            Counters = new Dictionary<string, ICounter>();
        }

        public SnapshotInputDevice(IInputDevice input)
        {
            Counters = input.Counters
                .Select(kv =>
                {
                    // Returning a null value here and filtering it out below drops only the failed
                    // counter rather than losing the whole snapshot.
                    try
                    {
                        return new KeyValuePair<string, ICounter>(kv.Key, new SnapshotCounter(kv.Value));
                    }
                    catch(Exception ex)
                    {
                        Trace.WriteLine($"Could not determine value of counter {kv.Key} for snapshot input due to an exception: {ex.Message}");
                        return new KeyValuePair<string, ICounter>(kv.Key, null);
                    }
                })
                .Where(kv => kv.Value != null)
                .ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        public Dictionary<string, ICounter> Counters
        {
            get;
        }
    }
}
