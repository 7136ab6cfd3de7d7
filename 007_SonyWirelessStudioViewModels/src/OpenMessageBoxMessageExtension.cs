/*
 * Fluent helpers that set fields on an OpenMessageBoxMessage and return the same instance, so a
 * caller can build a message box request in one chained expression. The Make... presets chain Do
 * calls with setter lambdas to fill Image, Button and Result in a single step. Presets overwrite
 * only the fields they name, so calling one after another leaves earlier values in the fields the
 * later one skips.
 */
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels
{
    internal static class OpenMessageBoxMessageExtension
    {
        /// <summary>
        /// MessageText をセットし、自身を返します。
        /// </summary>
        public static OpenMessageBoxMessage MessageText(this OpenMessageBoxMessage @this, string messageText)
        {
            // Returns the same instance it changed rather than a copy, which keeps the chain on
            // one message.
            @this.MessageText = messageText;
            return @this;
        }

        public static OpenMessageBoxMessage Caption(this OpenMessageBoxMessage @this, string caption)
        {
            @this.Caption = caption;
            return @this;
        }

        public static OpenMessageBoxMessage OwnerWindow(this OpenMessageBoxMessage @this, Window ownerWindow)
        {
            @this.OwnerWindow = ownerWindow;
            return @this;
        }

        /// <summary>
        /// <para>Button => MessageBoxButton.OK</para>
        /// <para>Result => MessageBoxResult.OK</para>
        /// </summary>
        public static OpenMessageBoxMessage MakeOKOnly(this OpenMessageBoxMessage @this)
        {
            // Image is left as it was, so any value set earlier in the chain survives.
            return @this
                .Do(x => x.Button = MessageBoxButton.OK)
                .Do(x => x.Result = MessageBoxResult.OK);
        }

        /// <summary>
        /// <para>Image => MessageBoxImage.Asterisk</para>
        /// <para>Button => MessageBoxButton.OK</para>
        /// <para>Result => MessageBoxResult.OK</para>
        /// </summary>
        public static OpenMessageBoxMessage MakeSimpleInformation(this OpenMessageBoxMessage @this)
        {
            return @this
                .Do(x => x.Image = MessageBoxImage.Asterisk)
                .Do(x => x.Button = MessageBoxButton.OK)
                .Do(x => x.Result = MessageBoxResult.OK);
        }

        /// <summary>
        /// <para>Image => MessageBoxImage.Hand</para>
        /// <para>Button => MessageBoxButton.OK</para>
        /// <para>Result => MessageBoxResult.OK</para>
        /// </summary>
        public static OpenMessageBoxMessage MakeSimpleError(this OpenMessageBoxMessage @this)
        {
            return @this
                .Do(x => x.Image = MessageBoxImage.Hand)
                .Do(x => x.Button = MessageBoxButton.OK)
                .Do(x => x.Result = MessageBoxResult.OK);
        }

        /// <summary>
        /// <para>Image => MessageBoxImage.Question</para>
        /// <para>Button => MessageBoxButton.YesNo</para>
        /// </summary>
        public static OpenMessageBoxMessage MakeQuestionYesNo(this OpenMessageBoxMessage @this)
        {
            // Result is not set, so it keeps whatever value the message already held, unlike the
            // OK presets.
            return @this
                .Do(x => x.Image = MessageBoxImage.Question)
                .Do(x => x.Button = MessageBoxButton.YesNo);
        }
    }
}
