/*
 * A WPF Menu whose IsGainMode dependency property rewrites the text headers of its child items:
 * when the property changes, the callback walks the items from index 4 onward and adds or strips a
 * leading minus sign.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sony.WirelessStudio.Views.Controls
{
    internal class ATTGroupSettingMenu : Menu
    {
        /// <summary>
        /// Defaults to false; the metadata callback is what triggers header rewriting, so both the
        /// CLR wrapper and bindings reach it.
        /// </summary>
        public static readonly DependencyProperty IsGainModeProperty = DependencyProperty.Register(
            "IsGainMode",
            typeof(bool),
            typeof(ATTGroupSettingMenu),
            new FrameworkPropertyMetadata(false, OnIsGainModeChanged)
        );

        public ATTGroupSettingMenu()
        {
        }

        public bool IsGainMode
        {
            get { return (bool)GetValue(IsGainModeProperty); }
            set { SetValue(IsGainModeProperty, value); }
        }

        private static void OnIsGainModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ATTGroupSettingMenu)?.UpdateChildMenuItemsHeaders();
        }

        private void UpdateChildMenuItemsHeaders()
        {
            var isGainMode = IsGainMode;
            var childItems = this.Items;
            // The first four items are never touched, and items added later are not rewritten
            // until the property changes again.
            for (var index = 4; index < childItems.Count; index++)
            {
                var childItem = childItems[index] as MenuItem;
                if (childItem == null)
                {
                    // Child item is not a MenuItem
                    continue;
                }

                var header = childItem.Header as string;
                if (header == null)
                {
                    // Is not a string header
                    continue;
                }

                if (isGainMode)
                {
                    // The prefix check keeps the rewrite idempotent: a header already "-6" stays
                    // "-6" rather than becoming "--6".
                    if (!header.StartsWith("-"))
                    {
                        childItem.Header = "-" + header;
                    }
                }
                else if (header.StartsWith("-"))
                {
                    // Removes only the first character, e.g. "-6" becomes "6"; headers without a
                    // leading minus are left as they are.
                    childItem.Header = header.Remove(0, 1);
                }
            }
        }
    }
}
