/*
 * MES client: tnt.SelectFab's JCFabAuto looks up a lot's recipe, checks in and checks out
 * against the MES stand-in (stubs/MesServer), reached through WebRequest.DefaultWebProxy.
 */
using System;
using System.Collections.Generic;
using System.Net;
using MesStandIn;
using Torrozo.Core.MES;
using Torrozo.Core.MES.JC;
using Xunit;

namespace Torrozo.Tests
{
    public class MesClientTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test starts with its
        /// own server holding only the three lots below, and sees only its own check-ins.
        /// </summary>
        private readonly MesServer _mes = new MesServer(0);
        /// <summary>
        /// DefaultWebProxy is process-wide, so the value in place before the test is kept here and
        /// put back in Dispose.
        /// </summary>
        private readonly IWebProxy _oldProxy = WebRequest.DefaultWebProxy;

        public MesClientTests()
        {
            // AddLot takes the lot, its recipe, its tag and then its wafers; the assertions read
            // them back, e.g. LOT-001 gives EPI_A, T1 and W01,W02.
            _mes.AddLot("LOT-001", "EPI_A", "T1", "W01", "W02");
            _mes.AddLot("LOT-002", "EPI_B", "T2", "W03", "W04");
            _mes.AddLot("LOT-003", "EPI_C", "T3", "W05");
            _mes.Start();
            // Pointing the default proxy at the server routes the client's web requests through it
            // without changing the addresses the client targets.
            WebRequest.DefaultWebProxy = new WebProxy(_mes.ProxyAddress);
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = _oldProxy;
            _mes.Stop();
        }

        [Fact]
        public void RecipeLookupCheckInAndCheckOutReachTheMes()
        {
            var fab = (JCFabAuto)tnt.SelectFab(Fab.聚灿);
            fab.m_lotList.AddRange(new[] { "LOT-001", "LOT-002" });
            fab.m_userId = "op1";

            // The recipe returned is that of the first lot; check-in then joins both lots' names,
            // wafers and tags with commas in list order, and names the equipment after this host.
            Assert.Equal("EPI_A", fab.GetRecipeByLot(new List<string> { "LOT-001", "LOT-002" }));
            Assert.True(fab.CheckIn());
            MesCheckIn checkIn = Assert.Single(_mes.CheckIns);
            Assert.Equal("B000001", checkIn.BatchId);
            Assert.Equal(Dns.GetHostName(), checkIn.EquipmentName);
            Assert.Equal("LOT-001,LOT-002", checkIn.Lots);
            Assert.Equal("W01,W02,W03,W04", checkIn.Components);
            Assert.Equal("T1,T2", checkIn.LotTags);
            Assert.Equal("op1", checkIn.UserId);
            Assert.Equal("EPI_A", checkIn.Recipe);
            Assert.Null(checkIn.CheckOutUserId);

            // Check-out marks the same record rather than adding one, so there is still a single
            // check-in, now carrying the check-out user.
            Assert.True(fab.CheckOut());
            Assert.Equal("op1", Assert.Single(_mes.CheckIns).CheckOutUserId);
        }

        [Fact]
        public void SecondLookupOnTheSameClientChecksInOnlyTheNewLot()
        {
            var fab = (JCFabAuto)tnt.SelectFab(Fab.聚灿);
            fab.m_userId = "op1";
            // This lookup runs with m_lotList still empty.
            Assert.Equal("EPI_A", fab.GetRecipeByLot(new List<string> { "LOT-001", "LOT-002" }));

            fab.m_lotList.Add("LOT-003");
            // Only LOT-003 is in m_lotList, so the check-in carries its wafer, tag and recipe
            // alone, with nothing kept from the first lookup.
            Assert.Equal("EPI_C", fab.GetRecipeByLot(new List<string> { "LOT-003" }));
            Assert.True(fab.CheckIn());
            MesCheckIn checkIn = Assert.Single(_mes.CheckIns);
            Assert.Equal("W05", checkIn.Components);
            Assert.Equal("T3", checkIn.LotTags);
            Assert.Equal("EPI_C", checkIn.Recipe);
        }

        [Fact]
        public void UnknownLotHasNoRecipeAndTheMesRefusesCheckInAndCheckOut()
        {
            var fab = (JCFabAuto)tnt.SelectFab(Fab.聚灿);
            fab.m_lotList.Add("LOT-404");
            fab.m_userId = "op1";

            // An unknown lot yields a null recipe, and the server refuses both check-in and
            // check-out.
            Assert.Null(fab.GetRecipeByLot(new List<string> { "LOT-404" }));
            Assert.False(fab.CheckIn());
            Assert.False(fab.CheckOut());

            fab.m_lotList.Add("LOT-001");
            // A known lot alongside gives a recipe, but check-in is still refused while LOT-404
            // stays in m_lotList, and no record is kept.
            Assert.Equal("EPI_A", fab.GetRecipeByLot(new List<string> { "LOT-404", "LOT-001" }));
            Assert.False(fab.CheckIn());
            Assert.Empty(_mes.CheckIns);
        }
    }
}
