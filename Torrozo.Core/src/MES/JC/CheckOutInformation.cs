/*
 * Shape of a check-out reply that carries only a batch ID. Unlike CheckInInformation, its Success
 * and IsSuccess flags are typed as strings.
 */
namespace Torrozo.Core.MES.JC
{
    public class CheckOutInformation
    {
        public string Success { get; set; }

        public string IsSuccess { get; set; }

        public Data data { get; set; }

        public string CreateTime { get; set; }

        public string MachineName { get; set; }

        public string UserId { get; set; }

        public string ClientIpAddress { get; set; }

        public class Data
        {
            public string BatchID { get; set; }
        }
    }
}
