/*
 * Decides which digital and analog delay values a channel should report, given its own meta-sync
 * and codec settings and those of its opposite side. Any case not covered leaves both values at
 * ChannelDelayInfo.InvalidDelay. The P01DN variant applies the same rules, but it also requires
 * this receiver's power switch to be on, and it uses the opposite power switch only where both
 * sides' values are combined.
 */
using System;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal static class DelayUtility
    {
        /// <summary>
        /// 指定されたパラメーターのデジタル・ディレイ値とアナログ・ディレイ値を戻します
        /// </summary>
        /// <param name="delayAdjust">ディレイ調整有無</param>
        /// <param name="metaSync">メタ調整有無</param>
        /// <param name="rxCodecMode">受信機のコーデックモード</param>
        /// <param name="metaCodecMode">メタ・トランスミッターのコーデックモード</param>
        /// <param name="digitalDelay">デジタル・ディレイ値</param>
        /// <param name="analogDelay">アナログ・ディレイ値</param>
        /// <param name="oppositeMetaSync">対向のメタ調整有無</param>
        /// <param name="oppositeRXCodecMode">対向の受信機のコーデックモード</param>
        /// <param name="oppositeMetaCodecMode">対向のメタ・トランスミッターのコーデックモード</param>
        /// <param name="oppositeDigitalDelay">対向のデジタル・ディレイ値</param>
        /// <param name="oppositeAnalogDelay">対向のアナログ・ディレイ値</param>
        /// <returns>チャンネル・ディレイ情報</returns>
        public static ChannelDelayInfo MakeChannelDelayInfo(bool delayAdjust, bool metaSync, CodecMode rxCodecMode, CodecMode metaCodecMode, float digitalDelay, float analogDelay,
                                                              bool oppositeMetaSync, CodecMode oppositeRXCodecMode, CodecMode oppositeMetaCodecMode, float oppositeDigitalDelay, float oppositeAnalogDelay)
        {

            // Both values start as invalid and only the branches below replace them, so every
            // unmatched combination returns an invalid pair.
            float adjustedDigitalDelay = ChannelDelayInfo.InvalidDelay;
            float adjustedAnalogDelay = ChannelDelayInfo.InvalidDelay;


            // When both sides are meta-synced, delayAdjust decides whether the opposite side's
            // values may take part; without it, only this side's values are used.
            if (metaSync && oppositeMetaSync)
            {
                if (delayAdjust)
                {
                    // A codec mismatch on this side leaves the result invalid even when the
                    // opposite side matches.
                    if (rxCodecMode == metaCodecMode)
                    {
                        if (oppositeRXCodecMode == oppositeMetaCodecMode)
                        {
                            // Each value takes the larger of the two sides independently, so the
                            // pair can mix sides: own (3, 1) and opposite (2, 4) give digital 3
                            // and analog 4.
                            adjustedDigitalDelay = Math.Max(digitalDelay, oppositeDigitalDelay);
                            adjustedAnalogDelay = Math.Max(analogDelay, oppositeAnalogDelay);
                        }
                        else
                        {
                            // A codec mismatch on the opposite side only drops that side's values;
                            // this side's values are still used.
                            adjustedDigitalDelay = digitalDelay;
                            adjustedAnalogDelay = analogDelay;
                        }
                    }
                }
                else
                {
                    if (rxCodecMode == metaCodecMode)
                    {
                        adjustedDigitalDelay = digitalDelay;
                        adjustedAnalogDelay = analogDelay;
                    }
                }
            }
            else if(metaSync && rxCodecMode == metaCodecMode)
            {
                // Reached when only this side is meta-synced: its own values apply if its codec
                // matches, whatever delayAdjust is.
                adjustedDigitalDelay = digitalDelay;
                adjustedAnalogDelay = analogDelay;
            }
            return new ChannelDelayInfo (adjustedDigitalDelay,adjustedAnalogDelay );

        }

        /// <summary>
        /// 指定されたパラメータのデジタル・ディレイ値とアナログ・ディレイ値を戻します（P01DN対応）
        /// </summary>
        /// <param name="delayAdjust">ディレイ調整有無</param>
        /// <param name="metaSync">メタ調整有無</param>
        /// <param name="rxCodecMode">受信機のコーデックモード</param>
        /// <param name="metaCodecMode">メタ・トランスミッターのコーデックモード</param>
        /// <param name="digitalDelay">デジタル・ディレイ値</param>
        /// <param name="analogDelay">アナログ・ディレイ値</param>
        /// <param name="powerSwOn">受信機の電源スイッチがオンであるか</param>
        /// <param name="oppositeMetaSync">対向のメタ調整有無</param>
        /// <param name="oppositeRXCodecMode">対向の受信機のコーデックモード</param>
        /// <param name="oppositeMetaCodecMode">対向のメタ・トランスミッターのコーデックモード</param>
        /// <param name="oppositeDigitalDelay">対向のデジタル・ディレイ値</param>
        /// <param name="oppositeAnalogDelay">対向のアナログ・ディレイ値</param>
        /// <param name="oppositePowerSwOn">対向の受信機の電源スイッチがオンであるか</param>
        /// <returns>チャンネル・ディレイ情報</returns>
        public static ChannelDelayInfo MakeChannelDelayInfo_P01DN(bool delayAdjust, bool metaSync, CodecMode rxCodecMode, CodecMode metaCodecMode, float digitalDelay, float analogDelay, bool powerSwOn,
                                                                      bool oppositeMetaSync, CodecMode oppositeRXCodecMode, CodecMode oppositeMetaCodecMode, float oppositeDigitalDelay, float oppositeAnalogDelay, bool oppositePowerSwOn)
        {

            float adjustedDigitalDelay = ChannelDelayInfo.InvalidDelay;
            float adjustedAnalogDelay = ChannelDelayInfo.InvalidDelay;

            // With the power switch off, both values stay invalid whatever the other inputs are.
            if (powerSwOn == true)
            {
                if (metaSync && oppositeMetaSync)
                {
                    if (delayAdjust)
                    {
                        if (rxCodecMode == metaCodecMode)
                        {
                            if (oppositeRXCodecMode == oppositeMetaCodecMode)
                            {
                                // An opposite receiver that is switched off is treated like one
                                // with a codec mismatch, so only this side's values are used.
                                if (oppositePowerSwOn == true)
                                {
                                    // Same independent maximum as MakeChannelDelayInfo; for
                                    // example, own digital 1.5 and opposite 2.0 give 2.0.
                                    adjustedDigitalDelay = Math.Max(digitalDelay, oppositeDigitalDelay);
                                    adjustedAnalogDelay = Math.Max(analogDelay, oppositeAnalogDelay);
                                }
                                else
                                {
                                    adjustedDigitalDelay = digitalDelay;
                                    adjustedAnalogDelay = analogDelay;
                                }
                            }
                            else
                            {
                                adjustedDigitalDelay = digitalDelay;
                                adjustedAnalogDelay = analogDelay;
                            }
                        }
                    }
                    else
                    {
                        // Without delayAdjust the opposite side is ignored, including its power
                        // switch.
                        if (rxCodecMode == metaCodecMode)
                        {
                            adjustedDigitalDelay = digitalDelay;
                            adjustedAnalogDelay = analogDelay;
                        }
                    }
                }
                else if (metaSync && rxCodecMode == metaCodecMode)
                {
                    // Only this side is meta-synced: its own values apply if its codec matches,
                    // and oppositePowerSwOn plays no part here.
                    adjustedDigitalDelay = digitalDelay;
                    adjustedAnalogDelay = analogDelay;
                }
            }

            return new ChannelDelayInfo(adjustedDigitalDelay, adjustedAnalogDelay);
        }
    }
}
