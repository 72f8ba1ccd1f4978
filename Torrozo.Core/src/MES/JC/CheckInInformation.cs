/*
 * Shape of the check-in reply, filled by Json.NET by property name. CheckIn reads Success and
 * data.BATCHID, keeping the latter for CheckOut; a reply without data makes that read throw, and
 * CheckIn turns the exception into false.
 */
namespace Torrozo.Core.MES.JC
{
    public class CheckInInformation
    {
        public bool Success { get; set; }

        public bool IsSuccess { get; set; }

        public Data data { get; set; }

        public string CreateTime { get; set; }

        public string MachineName { get; set; }

        public string UserId { get; set; }

        public string ClientIpAddress { get; set; }

        public class Data
        {
            public string BATCHID { get; set; }

            public string LOTS { get; set; }

            public string COMPONENTS { get; set; }

            public string QTYS { get; set; }

            public string PCS { get; set; }

            public string LOAD_TIME { get; set; }
        }

    }
}
