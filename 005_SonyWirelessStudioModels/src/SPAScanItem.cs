/*
 * Holds one named spectrum scan, its name and its frequency/level results, both required and fixed
 * at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SWSL = Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models {
    internal class SPAScanItem : SWSL.ISPAScanItem {
        public SPAScanItem(string name, IEnumerable<ScanResult> results) {
            if (name == null) {
                throw new ArgumentNullException(nameof(name));
            }
            if (results == null) {
                throw new ArgumentNullException(nameof(results));
            }

            this.Name = name;
            // Copying to an array runs a lazy source once and keeps later changes to the caller's
            // sequence out of this item.
            this.Results = results.ToArray();
        }

        public string Name { get; }

        public IEnumerable<ScanResult> Results { get; }
    }
}
