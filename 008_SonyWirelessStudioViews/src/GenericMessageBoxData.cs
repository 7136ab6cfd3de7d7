/*
 * Holds the optional detail section of the generic message box. It has a flag that turns the
 * section on, two column titles, and a row list where each row carries a number and two text
 * fields.
 */
using System.Collections.Generic;

namespace Sony.WirelessStudio.Views
{
    public class GenericMessageBoxData
    {
        //GenericMessageBoxで表示する詳細情報用データ

        public GenericMessageBoxData(IEnumerable<GenericMessageBoxDetailItem> detailItems = null)
        {
            // The given sequence is copied into a new list, so later changes to the caller's
            // collection do not show here. With null, the rows start as an empty list rather than
            // null.
            if (detailItems != null)
            {
                DetailItems = new List<GenericMessageBoxDetailItem>(detailItems);
            }
            else
            {
                DetailItems = new List<GenericMessageBoxDetailItem>();
            }
        }

        public bool DetailEnabled { get; set; }

        public string Description1Title { get; set; }
        public string Description2Title { get; set; }

        public IEnumerable<GenericMessageBoxDetailItem> DetailItems { get; }
    }

    public class GenericMessageBoxDetailItem
    {
        //詳細情報用データ

        public int Number { get; set; }
        public string Description1 { get; set; }
        public string Description2 { get; set; }
    }
}
