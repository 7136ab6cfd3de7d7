/*
 * Turns device error lists into message boxes, each sent as an OpenMessageBoxMessage.
 * RespondErrors is the entry point: it checks blocking errors in a fixed priority (region, then
 * unsupported version, then over-maximum registration count), shows only the first kind found and
 * stops. If none is found, it shows a box for each warning kind present, PB configuration changes
 * and IP address conflicts. Its result tells the caller whether anything was shown. Filtering by
 * domain and code comes from ErrorUtility, and the boxes built with Do calls use the caption
 * "Wireless Studio".
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.ViewModels.Extensions;
    using Sony.WirelessStudio.ViewModels.Messaging;

    internal static class DeviceErrorUtility
    {
        /// <summary>
        /// Returns true when at least one box was shown, false for an empty list or one with no
        /// recognized error. Example: a list holding a region error and an IP conflict warning
        /// shows only the region box and returns true, because the blocking checks return before
        /// any warning is examined.
        /// </summary>
        public static bool RespondErrors(IEnumerable<IError> errors)
        {
            // All region errors are collected so that every affected receiver is listed in a
            // single box.
            var regionErrors = ErrorUtility.FindAllErrors(errors, DeviceError.Domain, (int)DeviceError.Code.RegionError);
            if (regionErrors.Count() > 0)
            {
                RespondDeviceRegionErrors(regionErrors);
                return true;
            }

            // Only the first unsupported-version error is used, so a list with several still
            // yields one box.
            var unsupportedVersionError = ErrorUtility.FindError(errors, DeviceError.Domain, (int)DeviceError.Code.UnsupportedVersion);
            if (unsupportedVersionError != null)
            {
                RespondUnsupportedVersionErrors(unsupportedVersionError);
                return true;
            }

            // Over-maximum errors are reduced further, to one box per device type, inside
            // RespondOverMaximumCountErrors.
            var overMaxCountErrors = FindDeviceRegistrationErrors(errors, DeviceRegistrationError.Code.OverMaximumCount);
            if (overMaxCountErrors.Count() > 0)
            {
                RespondOverMaximumCountErrors(overMaxCountErrors);
                return true;
            }

            // The two warning checks below do not return early, so each kind present gets its own
            // box, and this flag records that at least one was shown.
            var hasWarning = false;

            var pbCfgChangedWarnings = ErrorUtility.FindAllErrors(errors, PBRegistrationError.Domain, (int)PBRegistrationError.Code.ConfigurationChanged);
            if (pbCfgChangedWarnings.Count() > 0)
            {
                RespondPBConfigurationChangedInformations(pbCfgChangedWarnings);
                hasWarning = true;
            }

            var ipAddressConflictWarnings = ErrorUtility.FindAllErrors(errors, DeviceRegistrationError.Domain, (int)DeviceRegistrationError.Code.IPAddressConflicted);
            if (ipAddressConflictWarnings.Count() > 0)
            {
                RespondIPAddressConflictWarnings(ipAddressConflictWarnings);
                hasWarning = true;
            }

            return hasWarning;
        }

        /// <summary>
        /// RespondErrors does not check connection errors; this method shows one simple error box
        /// when the list holds any, however many there are.
        /// </summary>
        public static void RespondConnectionErrors(IEnumerable<IError> errors)
        {
            if (errors.Contains(CommonError.Code.ConnectionError))
            {
                new OpenMessageBoxMessage().MakeSimpleError()
                    .MessageText("The communication error occurred.")
                    .Send();
            }
        }

        public static void RespondDeviceRegionErrors(IEnumerable<IError> regionErrors)
        {
            // Returns without showing anything when the list holds no region error, so an empty or
            // unfiltered list shows no box.
            if (!regionErrors.Contains(DeviceError.Code.RegionError))
            {
                return;
            }

            var items = new List<MessageBoxDetailItem>();
            foreach (var error in regionErrors)
            {
                // Only errors whose AdditionalInfo is an IDeviceRegionErrorInfo add a row; other
                // errors are skipped, so the box can have fewer rows than there are errors, or no
                // rows at all.
                if (error.AdditionalInfo is IDeviceRegionErrorInfo errorInfo)
                {
                    items.Add(new MessageBoxDetailItem { Description1 = errorInfo.IPAddress.ToString(), Description2 = errorInfo.ReceiverName });
                }
            }

            var detailInfo = new MessageBoxDetailInfo { Description1Title = "IP Address", Description2Title = "Receiver Name", Items = items };

            new OpenMessageBoxMessage()
                .Do(x =>
                {
                    x.MessageText = "Wireless Studio detected region error.\nWireless Studio cannot monitor the following receivers.\nPlease select the correct region from \"Region setting\" in \"Option\" menu.";
                })
                .Do(x => { x.Caption = "Wireless Studio"; })
                .Do(x => { x.Image = MessageBoxImage.Hand; })
                .Do(x => { x.DetailInfo = detailInfo; })
                .Send();
        }

        private static void RespondUnsupportedVersionErrors(IError unsupportedVersionError)
        {
            // The error's AdditionalInfo is expected to implement
            // IDeviceUnsupportedVersionErrorInfo, because its members are read below without a
            // null check.
            var errorInfo = unsupportedVersionError.AdditionalInfo as IDeviceUnsupportedVersionErrorInfo;
            // The device model appears twice, through ToDisplayName, and the minimum version is
            // formatted with F2, which gives two decimal places, e.g. 1.5 prints as 1.50.
            var messageText = $"Wireless Studio detected version unmatch with {errorInfo.DeviceModel.ToDisplayName()}.\nPlease update the firmware of {errorInfo.DeviceModel.ToDisplayName()} to Ver.{errorInfo.MinimunSupportedVersion.ToString("F2")} or later.";

            // メッセージ送信.
            new OpenMessageBoxMessage()
                .Do(x => { x.MessageText = messageText; })
                .Do(x => { x.Caption = "Wireless Studio"; })
                .Do(x => { x.Image = MessageBoxImage.Hand; })
                .Send();
        }

        /// <summary>
        /// Every error's AdditionalInfo is expected to be an IDeviceRegistrationErrorInfo. Example:
        /// two DWR errors and one PB error give two boxes, and the DWR box shows the maximum count
        /// from the first DWR error.
        /// </summary>
        private static void RespondOverMaximumCountErrors(IEnumerable<IError> overMaxCountErrors)
        {
            // 同一のデバイス種別につき 1 つのエラーのみ警告する.
            var overMaxCountErrorInfos = new Dictionary<DeviceType, IDeviceRegistrationErrorInfo>();
            foreach (var error in overMaxCountErrors)
            {
                var errorInfo = error.AdditionalInfo as IDeviceRegistrationErrorInfo;

                // Keeps the first info seen for each device type; later errors of the same type
                // are dropped.
                if (!overMaxCountErrorInfos.ContainsKey(errorInfo.DeviceType))
                {
                    overMaxCountErrorInfos.Add(errorInfo.DeviceType, errorInfo);
                }
            }

            foreach (var pair in overMaxCountErrorInfos)
            {
                var errorInfo = pair.Value;
                // An unknown device type throws here before its box is sent, so boxes for types
                // handled earlier in the loop may already have been sent.
                var messageText = MakeErrorMessageTextForOverMaximumCount(errorInfo);

                // メッセージ送信.
                new OpenMessageBoxMessage()
                    .Do(x => { x.Caption = "Wireless Studio"; })
                    .Do(x => { x.MessageText = messageText; })
                    .Do(x => { x.Image = MessageBoxImage.Hand; })
                    .Do(x => { x.FloatingWindowCanBeOwner = false; })
                    .Send();
            }
        }

        /// <summary>
        /// Maps the device type to the noun that is used twice in the text and inserts the maximum
        /// count; e.g. PB with a maximum of 20 reads "...maximum number of portable base units that
        /// can be registered up to 20.", followed by the request to delete some.
        /// </summary>
        private static string MakeErrorMessageTextForOverMaximumCount(IDeviceRegistrationErrorInfo errorInfo)
        {
            string message;
            switch (errorInfo.DeviceType)
            {
                case DeviceType.DWR:
                    message = "receivers";
                    break;

                case DeviceType.RMU:
                    message = "RMU";
                    break;

                case DeviceType.PB:
                    message = "portable base units";
                    break;

                case DeviceType.BC:
                    message = "BC-DWX";
                    break;

                // Any device type other than the four listed throws NotImplementedException, so a
                // new device type needs a new case here.
                default:
                    throw new System.NotImplementedException("Unknown device type");
            }

            return string.Format("Wireless Studio detected exceeded the maximum number of " +
                "{0} that can be registered up to {1}.\n" +
                "Please delete some {0} that is not necessary.",
                message,
                errorInfo.MaximumDeviceCount);
        }

        /// <summary>
        /// Builds an IP address and PB name row for each error carrying a
        /// PBConfigurationChangedInfo and shows all rows in one informational box with the Asterisk
        /// image; errors with any other info are skipped.
        /// </summary>
        private static void RespondPBConfigurationChangedInformations(IEnumerable<IError> errors)
        {
            var items = new List<MessageBoxDetailItem>();
            foreach (var error in errors)
            {
                if (error.AdditionalInfo is PBConfigurationChangedInfo info)
                {
                    items.Add(new MessageBoxDetailItem { Description1 = info.IPAddress.ToString(), Description2 = info.PBName });
                }
            }

            var detailInfo = new MessageBoxDetailInfo { Description1Title = "IP Address", Description2Title = "PB Name", Items = items };
            ShowMessageBox("The following PBs' configuration that is DWR's number\nor IP address are updated.", MessageBoxImage.Asterisk, detailInfo);
        }

        private static void RespondIPAddressConflictWarnings(IEnumerable<IError> errors)
        {
            // Guards direct calls with an empty list; when called from RespondErrors, the list has
            // already been checked to be non-empty.
            if (errors.Count() == 0)
            {
                return;
            }

            // Merges the string arrays from all errors into one list of distinct addresses in
            // first-seen order, e.g. {a,b} and {b,c} give a, b, c; errors without a string array
            // add nothing.
            var addresses = new List<string>();
            foreach (var error in errors)
            {
                if (error.AdditionalInfo is string[] errorIPAddresses)
                {
                    foreach (var address in errorIPAddresses)
                    {
                        if (!addresses.Contains(address))
                        {
                            addresses.Add(address);
                        }
                    }
                }
            }

            // Items is a Select over the list, evaluated when it is enumerated, and only the first
            // column is filled.
            var detailInfo = new MessageBoxDetailInfo { Description1Title = "IP Address", Items = addresses.Select(address => new MessageBoxDetailItem { Description1 = address }) };
            ShowMessageBox("The following IP Address may be conflicted.\nTherefore, Wireless Studio does not register.\nPlease confirm IP Address on Device list or your device's IP Address.", MessageBoxImage.Exclamation, detailInfo);
        }

        private static void ShowMessageBox(string messageText, MessageBoxImage messageBoxImage, MessageBoxDetailInfo detailInfo = null)
        {
            // Shared builder for the warning boxes: it sets the caption, the image and optional
            // detail rows, and it sets OwnerWindow to null explicitly.
            new OpenMessageBoxMessage()
                .Do(x => { x.MessageText = messageText; })
                .Do(x => { x.Caption = "Wireless Studio"; })
                .Do(x => { x.Image = messageBoxImage; })
                .Do(x => { x.DetailInfo = detailInfo; })
                .Do(x => { x.OwnerWindow = null; })
                .Send();
        }

        /// <summary>
        /// Casts the registration code to int and looks it up in the DeviceRegistrationError
        /// domain.
        /// </summary>
        private static IEnumerable<IError> FindDeviceRegistrationErrors(IEnumerable<IError> errors, DeviceRegistrationError.Code code)
        {
            return errors.FindAllErrors(DeviceRegistrationError.Domain, (int)code);
        }
    }
}
