using NorenPlugin;
using OmsProtos;

namespace RiskSurvPlugin
{
    public static class ReqHandler
    {
        /// <summary>
        /// Asks the OMS for every risk surveillance record; they come back to callback one by one,
        /// then an end marker.
        /// </summary>
        public static void GetAllRedSurvillence(NorenResponseHandler callback)
        {
            RiskDashBoardStores.NorenApi.SendRequest(new RedGetAllRequest(), null, callback);
        }
    }
}
