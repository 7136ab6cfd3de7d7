/*
 * Drives the engine wrapper through its lifecycle. Reflection checks that every public device
 * member answers with a no-engine value outside an Initialize–Uninitialize span, instead of
 * calling through. The tests also require that Uninitialize and Dispose can each run twice, and
 * that a second Initialize is refused while one is live.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GalsaVo;
using Xunit;

namespace Sony.WirelessStudio.Tests.Engine
{
    public class WirelessStudioEngineTests
    {
        /// <summary>
        /// Lifecycle members are left out of the sweep, because calling them would change the very
        /// state under test.
        /// </summary>
        private static readonly string[] Lifecycle = { "Initialize", "Uninitialize", "Dispose", "StartLogger", "EndLogger" };

        /// <summary>
        /// Calls every device member with default arguments. Without a proxy none may reach the
        /// engine (which would throw for the missing proxy): bools answer false, queries null,
        /// dwr_get_TX_LOCK 255 and the file version DWLUnknown.
        /// </summary>
        private static void AssertEveryCallAnswersNoEngine(WirelessStudioEngine engine)
        {
            var methods = typeof(WirelessStudioEngine)
                .GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(m => !Lifecycle.Contains(m.Name))
                .ToList();
            // This guards against a filter that silently matches nothing: the wrapper must declare
            // more than 120 device members.
            Assert.True(methods.Count > 120);
            foreach (var method in methods)
            {
                // Each parameter gets a default argument: a ref or out parameter gets one of its
                // element type, a value type gets a zero value, and a reference type gets null.
                var args = method.GetParameters()
                    .Select(p => p.ParameterType.IsByRef ? Activator.CreateInstance(p.ParameterType.GetElementType())
                        : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null)
                    .ToArray();
                var result = method.Invoke(engine, args);
                if (method.ReturnType == typeof(bool))
                    Assert.False((bool)result, method.Name);
                else if (method.ReturnType == typeof(TypeOfTxLock))
                    Assert.Equal(255, (int)(TypeOfTxLock)result);
                else if (method.ReturnType == typeof(DWLVersion))
                    Assert.Equal(DWLVersion.DWLUnknown, (DWLVersion)result);
                else
                    Assert.True(result == null, method.Name);
            }
        }

        [Fact]
        public void BeforeInitializeAndAfterUninitializeNoCallReachesTheEngine()
        {
            var engine = new WirelessStudioEngine();
            AssertEveryCallAnswersNoEngine(engine);

            Assert.True(engine.Initialize(TypeOfLocation.Japan, Path.GetTempPath()));
            Assert.True(engine.Uninitialize());
            // After Uninitialize, the wrapper must be back in the no-engine state, with no call
            // reaching the engine.
            AssertEveryCallAnswersNoEngine(engine);
        }

        [Fact]
        public void UninitializeAndDisposeMayRunTwice()
        {
            var engine = new WirelessStudioEngine();
            Assert.True(engine.Initialize(TypeOfLocation.Japan, Path.GetTempPath(), new PollingConfig()));
            Assert.True(engine.Uninitialize());
            Assert.True(engine.Uninitialize());
            engine.Dispose();
            engine.Dispose();

            // Dispose without Uninitialize must still detach the engine: OnLine afterwards answers
            // false.
            var disposed = new WirelessStudioEngine();
            Assert.True(disposed.Initialize(TypeOfLocation.Japan, Path.GetTempPath()));
            disposed.Dispose();
            disposed.Dispose();
            Assert.False(disposed.OnLine(true));
        }

        [Fact]
        public void AfterInitializeCallsReachTheEngineAndASecondInitializeIsRefused()
        {
            using (var engine = new WirelessStudioEngine())
            {
                Assert.True(engine.Initialize(TypeOfLocation.Japan, Path.GetTempPath()));
                // A second Initialize is refused while the first is in force, even when it names a
                // different region.
                Assert.False(engine.Initialize(TypeOfLocation.Europe, Path.GetTempPath()));
                // OnLine and SetLocalIPAddress returning true shows that, once initialized, calls
                // do reach the engine.
                Assert.True(engine.OnLine(false));
                Assert.True(engine.SetLocalIPAddress("127.0.0.1"));
            }
        }
    }
}
