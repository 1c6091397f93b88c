/*
 * Checks the capture and display record types by building them directly instead of through a live
 * desktop or card. Screens are made from native screen info, the desktop's wall bounds come from a
 * non-public method reached by reflection, and exceptions are taken apart through GetObjectData.
 * Card records go through BinaryFormatter and DataContractSerializer round trips. The Screen and
 * RoundTrip helpers are shared by the facts, but each fact builds its own objects, so the facts
 * need no order. Handlers write into locals that the assertions then read back.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;
using Nordevia.RGBCounts;
using SDK.DgcDesktopEasy;
using SDK.DgcDesktopManaged;
using SDK.DgcDesktopManaged.Native;
using SDK.ManagedJalnovio;
using SDK.Shared;
using Xunit;

// The classes share process-wide state (the user folders ServiceBundleTests points elsewhere, Mono's
// serializer caches), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DiagSuite.Tests
{
    /// <summary>
    /// DgcDesktop.Initialise itself cannot run here: it reads System.Windows.Forms.Screen.AllScreens,
    /// whose type initializer needs an X display under Mono. The tests reach its parts instead.
    /// </summary>
    public class CaptureDisplayTests
    {
        /// <summary>
        /// Builds a screen whose visible area equals its full area, so it counts as fully visible.
        /// Flags default to 0, which leaves bit zero clear and makes the screen a non-master.
        /// </summary>
        private static DgcScreen Screen(uint x, uint y, uint width, uint height, uint flags = 0) =>
            new DgcScreen(new NativeScreenInfo
            {
                Flags = flags,
                OffsetX = x, OffsetY = y, ResolutionX = width, ResolutionY = height,
                VisibleOffsetX = x, VisibleOffsetY = y, VisibleResolutionX = width, VisibleResolutionY = height,
            });

        /// <summary>
        /// Writes the value to memory and reads it back. If anything reachable from the value is
        /// not serializable, such as a handler whose target is a closure, Serialize throws and the
        /// fact fails.
        /// </summary>
        private static T RoundTrip<T>(T value)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, value);
                // Serialize leaves the position at the end of the stream, so it has to be rewound
                // or Deserialize finds no data.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void DgcScreen_ReadsMasterFromFlagBitZeroAndComparesVisibleArea()
        {
            // Flags 0x03 has bit zero set, so this screen is the master; 0x02 has bit zero clear.
            // The second screen shows only 960 of its 1920 pixels of width, so it is not fully
            // visible.
            var master = Screen(1920, 0, 1920, 1080, flags: 0x03);
            var other = new DgcScreen(new NativeScreenInfo { Flags = 0x02, ResolutionX = 1920, ResolutionY = 1080, VisibleResolutionX = 960, VisibleResolutionY = 1080 });

            Assert.True(master.IsMasterScreen);
            // Resolution combines offset and size: offset (1920, 0) with a 1920x1080 size.
            Assert.Equal(new Rectangle(1920, 0, 1920, 1080), master.Resolution);
            Assert.True(master.IsFullScreenVisible);
            Assert.False(other.IsMasterScreen);
            Assert.False(other.IsFullScreenVisible);
        }

        [Fact]
        public void DgcDesktop_NordeviaBoundsSpanAllWallScreensAndAreEmptyWithoutThem()
        {
            var desktop = new DgcDesktop();
            // The bounds method is non-public, so it is fetched by reflection and invoked with no
            // arguments.
            MethodInfo bounds = typeof(DgcDesktop).GetMethod("GetNordeviaDesktopBounds", BindingFlags.Instance | BindingFlags.NonPublic);

            // With no wall screens the result is Rectangle.Empty.
            Assert.Equal(Rectangle.Empty, bounds.Invoke(desktop, null));

            desktop.NordeviaScreens.Add(Screen(0, 0, 1920, 1080));
            desktop.NordeviaScreens.Add(Screen(1920, 0, 1920, 1080));
            desktop.NordeviaScreens.Add(Screen(0, 1080, 1920, 1080));

            // The screens at (0,0), (1920,0) and (0,1080) span x 0..3840 and y 0..2160. The bounds
            // are therefore 3840 by 2160, even though no screen covers the lower-right quarter.
            Assert.Equal(new Rectangle(0, 0, 3840, 2160), bounds.Invoke(desktop, null));
        }

        [Fact]
        public void ComponentErrors_SerializeTheirPartAndMessage()
        {
            // The three component exceptions are checked the same way through ISerializable, each
            // built with code 7 and the same part and message.
            foreach (ISerializable error in new ComponentException[]
            {
                new DgcComponentException(7, "Load", "no wall"),
                new RgbCountsException(7, "Load", "no wall"),
                new JalnovioComponentException(7, "Load", "no wall"),
            })
            {
                // A fresh SerializationInfo is filled by GetObjectData. The values stored under
                // RaisedBy and Message must be the second and third constructor arguments.
                var info = new SerializationInfo(error.GetType(), new FormatterConverter());
                error.GetObjectData(info, new StreamingContext());

                Assert.Equal(new[] { "Load", "no wall" }, new[] { info.GetString("RaisedBy"), info.GetString("Message") });
            }
        }

        [Fact]
        public void CardRecords_GoIntoASnapshotWithListenersAttached()
        {
            var ports = new MTObservableCollection<DisplayPortData> { new DisplayPortData { IsConnected = true, EDID = new EDIDEntry() } };
            var input = new CaptureCardInfo { Index = 2, Identifier = 0xDADA0001UL, SignalHistory = new List<InputHistory> { new InputHistory { Type = "No Signal" } } };
            var card = new JALNOVIOCardInfo { Firmware = 0x00030002, IPConfig = new List<JALNOVIOCardIPConfig> { new JALNOVIOCardIPConfig { IsValid = true } } };
            // Listeners that capture a local stand for view models, which cannot be serialized.
            int notices = 0;
            // Four handlers are attached: on the collection, on one element, on the input record
            // and on a nested IP config. Each captures notices, so RoundTrip would throw if any
            // record wrote its handlers out with itself.
            ports.CollectionChanged += (s, e) => notices++;
            ports[0].PropertyChanged += (s, e) => notices++;
            input.PropertyChanged += (s, e) => notices++;
            card.IPConfig[0].PropertyChanged += (s, e) => notices++;

            // Each record is round-tripped on its own, so a failure points at the record that
            // still carries its listeners.
            var storedPorts = RoundTrip(ports);
            var storedInput = RoundTrip(input);
            var storedCard = RoundTrip(card);

            Assert.True(storedPorts.Single().IsConnected);
            Assert.Equal(0xDADA0001UL, storedInput.Identifier);
            Assert.Equal("No Signal", storedInput.SignalHistory.Single().Type);
            Assert.True(storedCard.IPConfig.Single().IsValid);

            // The copy must still raise CollectionChanged for handlers added after
            // deserialization; adding one element has to report Add.
            NotifyCollectionChangedAction? change = null;
            storedPorts.CollectionChanged += (s, e) => change = e.Action;
            storedPorts.Add(new DisplayPortData());
            Assert.Equal(NotifyCollectionChangedAction.Add, change);
        }

        [Fact]
        public void CardRecords_CrossWcfByDataContract()
        {
            // WCF uses DataContractSerializer by default. The list must come back with its nested
            // Version and watermark state intact.
            var serializer = new DataContractSerializer(typeof(List<CaptureCardInfo>));
            var inputs = new List<CaptureCardInfo>
            {
                new CaptureCardInfo { DeviceIndex = 1, InputOnDevice = 2, DriverVersion = new Version(4, 1), Watermark = new InputWatermarkData { FirmwareState = FirmwareState.Ready } },
            };
            List<CaptureCardInfo> received;
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, inputs);
                stream.Position = 0;
                received = (List<CaptureCardInfo>)serializer.ReadObject(stream);
            }

            Assert.Equal(2, received.Single().InputOnDevice);
            Assert.Equal(new Version(4, 1), received[0].DriverVersion);
            Assert.Equal(FirmwareState.Ready, received[0].Watermark.FirmwareState);

            // A live change travels to a client as an object, typed by IServiceUpdated's known types.
            var proxy = new PropertyChangedHostProxy();
            var port = new DisplayPortData();
            // The port is watched under the name DisplayPorts. Setting its ConnectorState must
            // make the proxy raise PropertyChanged carrying the new value, which the handler
            // stores in sent.
            proxy.AddToWatchList("DisplayPorts", port);
            object sent = null;
            proxy.PropertyChanged += (s, e) => sent = e.NewValue;
            port.ConnectorState = new DisplayPortConnectorState();
            // The serializer is declared for object, so it can write and read a
            // DisplayPortConnectorState only if that type is among the ServiceKnownType attributes
            // on IServiceUpdated. This checks that the interface lists it.
            var notice = new DataContractSerializer(typeof(object),
                typeof(IServiceUpdated).GetCustomAttributes<ServiceKnownTypeAttribute>().Select(a => a.Type));
            using (var stream = new MemoryStream())
            {
                notice.WriteObject(stream, sent);
                stream.Position = 0;
                Assert.IsType<DisplayPortConnectorState>(notice.ReadObject(stream));
            }
        }

        [Fact]
        public void MTObservableCollection_SortsNewestFirstAndRemovesMatches()
        {
            // Two equal 2022 dates check that duplicates sort to the front together and are both
            // removed.
            var created = new MTObservableCollection<DateTime>(new[] { new DateTime(2020, 1, 1), new DateTime(2022, 1, 1), new DateTime(2021, 1, 1), new DateTime(2022, 1, 1) });
            var changes = new List<NotifyCollectionChangedAction>();
            created.CollectionChanged += (s, e) => changes.Add(e.Action);

            // The sort raises a single Reset, which is the first entry in changes.
            created.SortDescending(date => date);
            Assert.Equal(new[] { 2022, 2022, 2021, 2020 }, created.Select(date => date.Year));

            // RemoveAll returns how many it removed, here the two 2022 dates. It raises one Remove
            // per element, which gives Reset followed by two Removes.
            Assert.Equal(2, created.RemoveAll(date => date.Year == 2022));
            Assert.Equal(new[] { 2021, 2020 }, created.Select(date => date.Year));
            Assert.Equal("Reset Remove Remove", string.Join(" ", changes));
        }
    }
}
