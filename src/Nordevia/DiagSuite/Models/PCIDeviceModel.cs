/*
 * A node of a PCI device tree, holding an optional PCIEntry, a parent link and child nodes.
 * Flatten walks the tree depth-first, and Clone rebuilds it with new parent links. Equality
 * compares entries and matches children by location, and GetHashCode combines the child hashes
 * with the entry's hash.
 */
using Nordevia.PCIConfig;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Nordevia.DiagSuite.Models
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class PCIDeviceModel : IEquatable<PCIDeviceModel>
    {
        [DataMember]
        public PCIDeviceModel Parent { get; set; }

        [DataMember]
        public PCIEntry Entry { get; set; }

        [DataMember]
        public List<PCIDeviceModel> Children { get; set; }

        public IEnumerable<PCIDeviceModel> Flatten()
        {
            // A node without an Entry is not yielded, but its children are still visited, and
            // Children must be non-null at every level.
            if (Entry != null)
            {
                yield return this;
            }

            foreach (var device in Children.SelectMany(child => child.Flatten()))
            {
                yield return device;
            }
        }

        public PCIDeviceModel Clone(PCIDeviceModel parent = null)
        {
            // The new node is created before its children so that each child clone can take it as
            // its Parent.
            var pciModel = new PCIDeviceModel
            {
                Parent = parent,
                Entry = Entry
            };
            pciModel.Children = Children.Select(child => child.Clone(pciModel)).ToList();
            return pciModel;
        }

        public override bool Equals(object obj)
        {
            var pciModel = obj as PCIDeviceModel;
            return pciModel != null ? Equals(pciModel) : false;
        }

        public bool Equals(PCIDeviceModel obj)
        {
            // Children of obj are keyed by Entry.Location, so each child needs an Entry. When two
            // children share a location, only the first one is matched below.
            var objDeviceLookup = obj.Children.ToLookup(child => child.Entry.Location);

            // Entries count as equal when both are null, or when both are set and Entry.Equals
            // agrees.
            var entryEquals = false;
            if (Entry != null && obj.Entry != null)
            {
                entryEquals = Entry.Equals(obj.Entry);
            }
            else if (Entry == null && obj.Entry == null)
            {
                entryEquals = true;
            }

            if (entryEquals && Children.Count == obj.Children.Count)
            {
                // With the counts equal, every child here must have its equal at the same location
                // in obj, so a tree with extra children is unequal either way round.
                return Children.Select(child =>
                {
                    // A location missing from obj yields null and therefore false.
                    var objChild = objDeviceLookup[child.Entry.Location].FirstOrDefault();
                    return objChild?.Equals(child) ?? false;
                }).All(x => x);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Each child hash is divided by the child count with integer division before summing,
            // so two children hashing 10 and 7 give 5 + 3 = 8. With no children the sum is 0 and
            // no division happens.
            var hash = Children.Select(child => child.GetHashCode() / Children.Count()).Sum();
            if (Entry != null)
            {
                hash += Entry.GetHashCode();
            }
            return hash;
        }
    }
}
