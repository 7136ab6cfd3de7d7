/*
 * Builds a view model whose Items list holds 100 rows, each with its loop index as Number and the
 * same fixed Band and GpChAndFrequency text.
 */
using System.Collections.Generic;

namespace Sony.WirelessStudio.ViewModels
{
    public class RecommendedGpChViewModel
    {
        public List<Item> Items { get; }

        public RecommendedGpChViewModel()
        {
            this.Items = new List<Item>();

            // Numbers run from 0 to 99, so the first row shows "0", not "1".
            for (int i = 0; i < 100; i++)
            {
                this.Items.Add(new Item { Number = i.ToString(), Band = "TV13-16", GpChAndFrequency = "D9/13-025 [470.625MHz]" });
            }
        }

        ~RecommendedGpChViewModel()
        {
        }

        public class Item
        {
            public string Number { get; set; }
            public string Band { get; set; }
            public string GpChAndFrequency {get; set;}
        }
    }
}
