using System;
using System.IO;
using System.Threading;
using Gardalor;
using Gardalor.Common;
using Gardalor.Util;
using Xunit;

namespace Tests.BaseUtilities
{
    public class GardalorUtilityTests
    {
        [Fact]
        public void Md5HasherHashesStringsBytesAndFilesAsUpperHex()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Md5Hasher.HashString("abc"));
            Assert.Equal("D41D8CD98F00B204E9800998ECF8427E", Md5Hasher.HashBytes(new byte[0]));
            Assert.Equal(string.Empty, Md5Hasher.HashStringOrEmpty(null));
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "abc");
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Md5Hasher.HashFile(file));
            File.Delete(file);
            // the managed fallback gives the same digest bytes as the platform provider
            var managed = new Md5Hasher();
            managed.SetText("abc");
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", BitConverter.ToString(managed.GetHashBytes()).Replace("-", ""));
        }

        [Fact]
        public void TimeIntervalExceptCutsEveryPieceAnExcludedIntervalOverlaps()
        {
            var day = new DateTime(2026, 1, 1);
            var left = new Gardalor.Action_.TimeInterval(day, day.AddHours(10)).Except(new[] {
                new Gardalor.Action_.TimeInterval(day.AddHours(4), day.AddHours(5)),
                new Gardalor.Action_.TimeInterval(day.AddHours(2), day.AddHours(8)) });
            Assert.Equal(2, left.Count);
            Assert.Contains(new Gardalor.Action_.TimeInterval(day, day.AddHours(2).AddTicks(-1)), left);
            Assert.Contains(new Gardalor.Action_.TimeInterval(day.AddHours(8).AddTicks(1), day.AddHours(10)), left);
        }

        [Fact]
        public void AZoneTakesTheSizeOfAMapAssignedToIt()
        {
            var zone = new GUISDK.ZoneBase();
            zone.Map = new byte[10, 20];
            Assert.Equal(20, zone.MapWidth);
            Assert.Equal(10, zone.MapHeight);
            zone.FillMap();
            Assert.Equal(1, zone.Map[9, 19]);
        }

        [Fact]
        public void DynamicXmlParserReadsElementsAndAttributesFromFileAndString()
        {
            const string xml = "<Config><Server Port=\"8080\"><Name>main</Name></Server></Config>";
            var file = Path.GetTempFileName();
            File.WriteAllText(file, xml);
            foreach (dynamic config in new[] { new DynamicXmlParser(file), DynamicXmlParser.CreateFromString(xml) })
            {
                Assert.Equal("8080", config.Server["Port"]);
                Assert.Equal("main", config.Server.Name.ToString());
                Assert.Equal(string.Empty, config.Server["Missing"]);
                Assert.Null(config.Missing);
            }
            File.Delete(file);
        }

        private class Sink : IObjectSink
        {
            public void SendObject(object value) { }
        }

        [Fact]
        public void DependencyProviderThrowsUntilAnInstanceIsSet()
        {
            Assert.Throws<InvalidOperationException>(() => DependencyProvider.GetInstance());
            var sink = new Sink();
            DependencyProvider.SetInstance(sink);
            Assert.Same(sink, DependencyProvider.GetInstance());
        }

        [Fact]
        public void ThreadWrapperRunsWithTheParameterAndStopsOnCancel()
        {
            object seen = null;
            var wrapper = ThreadWrapper.RunWithParameter(42, args =>
            {
                seen = args.Parameter;
                args.CancellationToken.WaitHandle.WaitOne();
            }, "worker");
            Assert.Equal("worker", wrapper.Name);
            Assert.True(wrapper.CancelAndJoin(5000));
            Assert.Equal(42, seen);
        }
    }
}
