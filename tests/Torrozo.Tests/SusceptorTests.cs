/*
 * Carrier layout: a layout read from XML and the zone queries of the carrier over it.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Torrozo.Core.Equipment.SusceptorDefine;
using Xunit;

namespace Torrozo.Tests
{
    public class SusceptorTests
    {
        /// <summary>
        /// Six notches in three sections; Outer is zone 0 over section B and Inner is zone 1 over
        /// section A, in document order.
        /// </summary>
        private const string Layout = "<SusceptorConfig Type=\"T3\" Diameter=\"300\" NotchDiameter=\"50\">"
            + "<Notch Index=\"0\" DisplayIndex=\"1\" SectionName=\"A\" /><Notch Index=\"1\" DisplayIndex=\"2\" SectionName=\"A\" />"
            + "<Notch Index=\"2\" DisplayIndex=\"3\" SectionName=\"B\" /><Notch Index=\"3\" DisplayIndex=\"4\" SectionName=\"B\" />"
            + "<Notch Index=\"4\" DisplayIndex=\"5\" SectionName=\"B\" /><Notch Index=\"5\" DisplayIndex=\"6\" SectionName=\"C\" />"
            + "<Section Name=\"A\" NotchCount=\"2\" /><Section Name=\"B\" NotchCount=\"3\" /><Section Name=\"C\" NotchCount=\"1\" />"
            + "<Zone Name=\"Outer\" Section=\"B\" /><Zone Name=\"Inner\" Section=\"A\" /></SusceptorConfig>";

        [Fact]
        public void ZonesGiveTheNotchesAndDisplayNumbersOfTheirSection()
        {
            var config = (SusceptorConfig)new XmlSerializer(typeof(SusceptorConfig)).Deserialize(new StringReader(Layout));
            var carrier = new Susceptor { Config = config };

            Assert.Equal(150, carrier.WaferStatusArray.Length);
            Assert.Equal(new[] { "Outer", "Inner" }, carrier.GetZoneNameList());
            // Zone 0 is Outer, on section B, so it gives the Index values 2, 3 and 4; zone 1,
            // Inner on section A, gives DisplayIndex 1 and 2.
            Assert.Equal(new[] { 2, 3, 4 }, carrier.GetZoneNotch(0).Select(n => n.Index));
            Assert.Equal(new[] { 1, 2 }, carrier.GetZoneDisplayNumber(1));
            // There are two zones, so index 2 gives null rather than throwing; a carrier with no
            // Config gives null notches and no zone names.
            Assert.Null(carrier.GetZoneNotch(2));
            Assert.Null(carrier.GetZoneDisplayNumber(2));
            Assert.Null(new Susceptor().GetZoneNotch(0));
            Assert.Empty(new Susceptor().GetZoneNameList());

            // a section named other than A to D
            config = (SusceptorConfig)new XmlSerializer(typeof(SusceptorConfig)).Deserialize(new StringReader(Layout.Replace("\"A\"", "\"Left\"")));
            // Replace swaps every quoted A, so the notches, the section and the Inner zone all
            // move to Left together, and zone 1 still finds notches 0 and 1.
            Assert.Equal(new[] { 0, 1 }, new Susceptor { Config = config }.GetZoneNotch(1).Select(n => n.Index));
        }

        [Fact]
        public void OnlyACarrierWithAnIdIsNonEmptyAndOnlyThenUnprocessed()
        {
            // Until an Id is set the carrier counts as empty, and an empty carrier is not
            // unprocessed whatever its Status.
            var carrier = new Susceptor { Status = SusceptorStatus.Unprocessed };
            Assert.True(carrier.IsEmpty());
            Assert.False(carrier.IsUnProcessed());
            carrier.Id = Guid.NewGuid();
            Assert.False(carrier.IsEmpty());
            Assert.True(carrier.IsUnProcessed());
            // Once the carrier has an Id, IsUnProcessed follows Status.
            carrier.Status = SusceptorStatus.Processed;
            Assert.False(carrier.IsUnProcessed());
        }
    }
}
