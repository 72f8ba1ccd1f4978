/*
 * Runs the host exchange for one load. GetRecipeByLot posts each lot number to a lookup endpoint,
 * keeps the parsed replies, and takes the recipe from the first reply. CheckIn posts the host
 * name, m_lotList, and the component IDs and tags from the stored replies, along with m_userId and
 * the recipe, then keeps the returned batch ID. CheckOut posts that batch ID with the user ID.
 * Callers set m_lotList and m_userId, then call the three methods in that order.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Torrozo.Core.MES.JC
{
    public class JCFabAuto : Torrozo.Core.MES.FabAutoComm
    {
        /// <summary>
        /// These lots fill the sLots field at check-in. The list is separate from the list passed
        /// to GetRecipeByLot, so keeping the two aligned is the caller's job.
        /// </summary>
        public  List<string> m_lotList = new List<string>();

        /// <summary>
        /// The successful replies of the latest GetRecipeByLot call; CheckIn includes them all.
        /// </summary>
        private List<LotInformation> m_lotInformationList = new List<LotInformation>();

        private string m_recipe;

        public string m_userId;

        private string m_batchID;

        public override string GetRecipeByLot(List<string> list)
        {
            m_lotInformationList.Clear();
            list.ForEach(x =>
            {
                string url = "http://api.fabhost.example/WIP/GetLotByLot";
                IDictionary<string, string> para = new Dictionary<string, string>();
                para.Add("lot", x);
                string jsonStr = Torrozo.Core.MES.HttpClient.HttpPost(url, para);
                // A lot whose lookup failed or that the MES answers with a failure is skipped, so
                // the list can hold fewer entries than the lots requested.
                if (jsonStr != "")
                {
                    LotInformation lotInformation = JsonConvert.DeserializeObject<LotInformation>(jsonStr);
                    if (lotInformation.Success)
                        m_lotInformationList.Add(lotInformation);
                }
            });
            // The recipe comes from the first stored reply only; if no lookup has succeeded, there
            // is no recipe (null).
            m_recipe = m_lotInformationList.Count > 0 ? m_lotInformationList[0].Data.Lot.RuncardRecipe : null;
            return m_recipe;
        }

        public override bool CheckIn()
        {
            try
            {
                string uri = "http://api-eqpauto.fabhost.example/API/WIP/CheckIn";
                IDictionary<string, string> para = new Dictionary<string, string>();

                string equipmentName = Dns.GetHostName();

                StringBuilder sLots = new StringBuilder();
                StringBuilder sComponents = new StringBuilder();
                StringBuilder sLotTags = new StringBuilder();

                m_lotInformationList.ForEach(lotInformation =>
                {
                    // For every lot except the last, each component ID and the tag are followed by
                    // a comma; the last lot's component IDs are separated by commas, and its last
                    // component ID and its tag are followed by none.
                    if (lotInformation == m_lotInformationList[m_lotInformationList.Count - 1])
                    {
                        lotInformation.Data.Components.ForEach(x =>
                        {
                            sComponents.Append(x == lotInformation.Data.Components[lotInformation.Data.Components.Count - 1] ? x.ComponentID : x.ComponentID + ",");
                        });
                        sLotTags.Append(lotInformation.Data.Lot.TAG);
                    }
                    else
                    {
                        lotInformation.Data.Components.ForEach(x =>
                        {
                            sComponents.Append(x.ComponentID + ",");
                        });
                        sLotTags.Append(lotInformation.Data.Lot.TAG + ",");
                    }
                });
                m_lotList.ForEach(lot =>
                {
                    if (lot == m_lotList[m_lotList.Count - 1])
                        sLots.Append(lot);
                    else
                        sLots.Append(lot + ",");
                });

                para.Add("equipmentName", equipmentName);
                para.Add("sLots", sLots.ToString());
                para.Add("sComponents", sComponents.ToString());
                para.Add("sLotTags", sLotTags.ToString());
                para.Add("userID", m_userId);
                para.Add("recipe", m_recipe);
                string jsonStr = Torrozo.Core.MES.HttpClient.HttpPost(uri, para);
                if (jsonStr != "")
                {
                    CheckInInformation checkInInformation = JsonConvert.DeserializeObject<CheckInInformation>(jsonStr);
                    // The result is the reply's success flag; a reply without data throws here, and
                    // the catch returns false.
                    m_batchID = checkInInformation.data.BATCHID;
                    return checkInInformation.Success;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public override bool CheckOut()
        {
            try
            {
                string url = "http://api-eqpauto.fabhost.example/API/WIP/CheckOut";
                IDictionary<string, string> para = new Dictionary<string, string>();
                // m_batchID stays null unless an earlier CheckIn succeeded.
                para.Add("batchID", m_batchID);
                para.Add("userId", m_userId);
                string jsonStr = Torrozo.Core.MES.HttpClient.HttpPost(url, para);
                if (jsonStr != "")
                {
                    // the check-out reply carries its success flag as a string
                    return bool.Parse(JsonConvert.DeserializeObject<CheckOutInformation>(jsonStr).Success);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
