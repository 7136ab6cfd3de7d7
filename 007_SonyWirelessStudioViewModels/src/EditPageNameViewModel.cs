/*
 * Checks a proposed page name against names in use. The names are copied into a private list at
 * construction, so later changes to the caller's collection are not seen. Matching is exact and
 * case-sensitive.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ViewModels
{
    public class EditPageNameViewModel : ViewModelBase
    {
        private List<string> NamesInUse { get; }


        public EditPageNameViewModel(IEnumerable<string> namesInUse)
        {
            this.NamesInUse = new List<string>(namesInUse);
        }

        public string PageName { get; set; }

        public bool ConflictsName(string name)
        {
            if (this.NamesInUse == null)
            {
                return false;
            }

            return this.NamesInUse.Exists(s => string.Equals(s, name));
        }
    }
}
