/*
 * Runs the channel plan adviser against the world's in-memory tables for band A. The tests set up
 * the adviser's avoid conditions, then check which preset channels are available or disabled and
 * how the plan type chooses channels. They also check how chosen channels become recommended
 * groups, that a CPA file round-trips the data, and that an aborted edit restores the earlier
 * state. Each test gets a fresh world, which is disposed through IDisposable, so no temp directory
 * or initialized engine carries over.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsChannelPlan
{
    public class ChannelPlanAdviserTests : System.IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test builds its own
        /// world.
        /// </summary>
        private readonly ChannelPlanWorld world = new ChannelPlanWorld();

        public void Dispose() => world.Dispose();

        /// <summary>
        /// Returns distinct, sorted frequencies, so a channel listed under two regions (473.5 as DO
        /// channel 4) counts once.
        /// </summary>
        private static List<float> Available(ICPADataManager cpa, out List<float> disabled)
        {
            List<ICPAFormatItem> available = null, disabledItems = null;
            cpa.GetAvailableCPAFormatItems(ChannelPlanWorld.BandA, ref available, ref disabledItems);
            disabled = disabledItems.Select(i => i.Frequency).Distinct().OrderBy(f => f).ToList();
            return available.Select(i => i.Frequency).Distinct().OrderBy(f => f).ToList();
        }

        /// <summary>
        /// Steps 2-6: a TV channel, another wireless system and a strong scan result, each with its guard band.
        /// </summary>
        private static ICPADataManager AdviserWithConditions(ChannelPlanWorld world)
        {
            var cpa = world.Cpa;
            cpa.SetTargetBands(new List<TargetBand> { ChannelPlanWorld.TargetBandA });
            cpa.SetTVChannels(new List<TVChannel> { new TVChannel { Location = 1, TvIndex = 20 } });
            cpa.SetOtherWirelessDeviceFrequencies(new List<int> { 471400 });
            cpa.SetScanCondition(new ScanCondition(1, 125, 20, false));
            // Frequencies are in kHz. The level-30 signal at 470.6 MHz counts. The level-19 signal
            // at 473.375 is the weak one the first assert ignores, while level 20 counts in the
            // second part.
            cpa.SetScanResults(new List<ScanResult> { new ScanResult { Frequency = 470600, RFLevel = 30 }, new ScanResult { Frequency = 473375, RFLevel = 19 } });
            // Three switch-and-width pairs, in order: TV guard 250 kHz, other-system guard 125 kHz
            // and scan guard 125 kHz. Example: TV 20 starts at 476 MHz, and 476 − 0.25 gives the
            // 475.75 edge.
            cpa.SetAvoidCondition(new AvoidCondition(ConditionType.Custom, true, 250, true, 125, true, 125));
            cpa.SetPlanType(PlanType.DigitalStandardPowerPlan);
            return cpa;
        }

        [Fact]
        public void GuardBandsDisableChannelsNearTVOtherSystemsAndStrongSignals()
        {
            var cpa = AdviserWithConditions(world);

            // 470.5 is 100 kHz from a strong signal, 471.5 100 kHz from another system, 476.25 inside TV 20 and
            // 475.75 exactly at its guard band's lower end (inclusive); the weak signal near 473.5 is ignored.
            Assert.Equal(new[] { 473.5f }, Available(cpa, out var disabled));
            Assert.Equal(new[] { 470.5f, 471.5f, 475.75f, 476.25f }, disabled);

            // A signal at the threshold counts; 473.5 lies exactly at its guard band's end.
            cpa.SetScanResults(new List<ScanResult> { new ScanResult { Frequency = 473375, RFLevel = 20 } });
            cpa.SetAvoidCondition(new AvoidCondition(ConditionType.Custom, false, 250, true, 125, true, 125));
            // With the TV guard off and the signal moved to 473.375, only 471.5 (100 kHz from the
            // other system) and 473.5 (473.375 + 0.125) stay disabled.
            Assert.Equal(new[] { 470.5f, 475.75f, 476.25f }, Available(cpa, out disabled));
            Assert.Equal(new[] { 471.5f, 473.5f }, disabled);

            cpa.SetAvoidCondition(new AvoidCondition(ConditionType.Custom, false, 250, false, 125, false, 125));
            // With all three guards off nothing is disabled, not even 476.25 inside TV 20.
            Assert.Equal(new[] { 470.5f, 471.5f, 473.5f, 475.75f, 476.25f }, Available(cpa, out disabled));
            Assert.Empty(disabled);
        }

        /// <summary>
        /// Channels come from one kind of preset group of the CPA format table (its groups are
        /// intermodulation-free); a user plan takes the table's channels at the listed frequencies.
        /// </summary>
        [Fact]
        public void PlanTypeChoosesThePresetGroupsOrTheUserFrequencies()
        {
            var cpa = world.Cpa;
            cpa.SetTargetBands(new List<TargetBand> { ChannelPlanWorld.TargetBandA });

            cpa.SetPlanType(PlanType.DigitalHighDensityPowerPlan);
            // The high-density plan takes the DO2 group (470.75, 472) and the analog plan takes
            // the WA group (473); the DO and NA channels appear in neither.
            Assert.Equal(new[] { 470.75f, 472f }, Available(cpa, out _));
            cpa.SetPlanType(PlanType.AnalogPlan);
            Assert.Equal(new[] { 473f }, Available(cpa, out _));

            var file = Path.Combine(world.Directory, "user.txt");
            // The file mixes a trailing comment after '#', a blank line and 999.0, which matches
            // no table channel; the load still succeeds and the unknown frequency is dropped.
            File.WriteAllText(file, "474.000 # NA\n470.750\n\n999.0\n");
            Assert.True(cpa.LoadUserDefineChannelPlan(file));
            cpa.SetPlanType(PlanType.UserDefinePlan);
            Assert.True(cpa.CurrentPlanIsLikeUserDefine);
            Assert.Equal("user.txt", cpa.UserDefineFileName);
            Assert.Equal(new[] { 470.75f, 474f }, Available(cpa, out _));

            File.WriteAllText(file, "470.750\nabc\n");
            // A line that doesn't parse as a number makes the whole load fail.
            Assert.False(cpa.LoadUserDefineChannelPlan(file));
        }

        [Fact]
        public void ChosenChannelsBecomeTheRecommendedGroupsAndChannels()
        {
            var cpa = AdviserWithConditions(world);
            cpa.SetAvoidCondition(new AvoidCondition(ConditionType.Custom, true, 250, true, 125, false, 125));
            List<ICPAFormatItem> available = null, disabled = null;
            cpa.GetAvailableCPAFormatItems(ChannelPlanWorld.BandA, ref available, ref disabled);
            // With the scan guard off, the available items are 470.5 and 473.5, and these become
            // the plan.
            cpa.SetAvailableChannelPlanByCPAFormatItems(available);

            var channels = cpa.GenerateAvailableChannels().OrderBy(c => c.Channel.Frequency).ToList();
            Assert.Equal(new[] { 470.5, 473.5 }, channels.Select(c => c.Channel.Frequency));
            // 473.5 is DO channel 4 under both simuke 1 and 2, so it carries two band-block
            // contexts.
            Assert.Equal(new byte[] { 1, 2 }, channels[1].BandBlockContexts.Select(b => (byte)b.Simuke.Code).OrderBy(c => c));
            Assert.Equal("DO", channels[1].GroupMemo);

            var recommended = (Sony.WirelessStudio.Models.Internal.IRecommendedGpCh)world.Get<IRecommendedGpCh>();
            recommended.Update(cpa.GetAvailableChannelPlanSummaries());
            Assert.True(recommended.IsEnabled);
            // Indexes 1 and 4 are the DO channel numbers of 470.5 and 473.5.
            Assert.Equal(new ushort[] { 1, 4 }, recommended.GenerateSummary().Select(s => s.Channel.Index).Distinct().OrderBy(i => i));
        }

        [Fact]
        public void CPAFileKeepsTheAdvisersDataAndItsPlan()
        {
            var cpa = AdviserWithConditions(world);
            List<ICPAFormatItem> available = null, disabled = null;
            cpa.GetAvailableCPAFormatItems(ChannelPlanWorld.BandA, ref available, ref disabled);
            cpa.SetAvailableChannelPlanByCPAFormatItems(available);
            // The summaries of all channels, available and disabled, are stored as well, so the
            // loaded plan can still report the four disabled ones below.
            cpa.SetAllChannelPlanSummariesByCPAFormatItems(available.Concat(disabled).ToList());
            cpa.SetProgressStatusStep7(true);
            var file = Path.Combine(world.Directory, "plan.cpa");
            cpa.SaveToCPAFile(file);

            // Clearing first proves that the values read below come from the file and not from
            // leftover state.
            cpa.ClearCPAData();
            Assert.Empty(cpa.GetTargetBands());
            Assert.Equal(CPAFileIOResult.Succeeded, cpa.LoadFromCPAFile(file));

            Assert.Equal(new byte[] { ChannelPlanWorld.BandA }, cpa.GetTargetBands().Select(t => t.BandCode));
            Assert.Equal(new byte[] { 20 }, cpa.GetTVChannels().Select(t => t.TvIndex));
            Assert.Equal(new[] { 471400 }, cpa.GetOtherWirelessDeviceFrequencies());
            Assert.Equal(new[] { 470600, 473375 }, cpa.GetScanResults().Select(r => r.Frequency));
            Assert.Equal(125, cpa.GetAvoidCondition().GuardOther);
            Assert.True(cpa.GetProgressStatusStep7());
            // A plan loaded from a file reports LOAD_FROM_CPA_FILE, not the plan type it was built
            // with.
            Assert.Equal(PlanType.LOAD_FROM_CPA_FILE, cpa.GetPlanType());
            Assert.Equal(new[] { 473.5f }, Available(cpa, out var loadedDisabled));
            Assert.Equal(4, loadedDisabled.Count);
            // With every guard on, only 473.5 (DO channel 4) was available when saved, so it is
            // the only index in the loaded summaries.
            Assert.Equal(new ushort[] { 4 }, cpa.GetAvailableChannelPlanSummaries().Select(s => s.ChIndex).Distinct());

            // A missing file is reported as a format error, since there is no separate result for
            // it.
            Assert.Equal(CPAFileIOResult.FileFormatError, cpa.LoadFromCPAFile(Path.Combine(world.Directory, "missing.cpa")));
            var europe = new GalsaVo.CPAFormatData { Location = GalsaVo.TypeOfLocation.Europe };
            world.Engine.SaveCPAFile(europe, file);
            // The world runs as Japan, so a file written for Europe is rejected with RegionError.
            Assert.Equal(CPAFileIOResult.RegionError, cpa.LoadFromCPAFile(file));
        }

        [Fact]
        public void AbortedEditGoesBackAndClearStartsAgain()
        {
            var cpa = AdviserWithConditions(world);
            // Right after PrepareEditCPA the adviser is clean, and any setter change marks it
            // dirty.
            cpa.PrepareEditCPA();
            Assert.False(cpa.IsDirty());
            cpa.SetTVChannels(new List<TVChannel>());
            Assert.True(cpa.IsDirty());
            // Passing true aborts the edit: the single TV channel set before the edit comes back,
            // in the graph data too.
            cpa.OnFinishedEditCPA(true);
            Assert.Single(cpa.GetTVChannels());
            Assert.Single(cpa.GetCPAGraphData().ActiveTVChannels);

            cpa.ClearCPAData();
            Assert.Empty(cpa.GetTVChannels());
            // Clearing resets the plan type to the standard-power plan and flags the target band
            // items for a rebuild.
            Assert.Equal(PlanType.DigitalStandardPowerPlan, cpa.GetPlanType());
            Assert.True(cpa.IsNeedUpdateTargetBandItems);
        }
    }
}
