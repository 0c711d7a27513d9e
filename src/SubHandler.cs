/*
 * Starts and stops the plug-in's single REDSURV stream. The result of the start is stored in
 * RiskDashBoardStores.bSubSuccess. Both calls use the same key array, so the stop names exactly
 * the subscription the start made.
 */
using System;
using NorenPlugin;

namespace RiskSurvPlugin
{
    public static class SubHandler
    {
        static readonly String[] RedSurvKey = new String[] { "REDSURV" };

        public static void SendredSurvSubscription(NorenSubscriptionHandler callback)
        {
            RiskDashBoardStores.bSubSuccess = RiskDashBoardStores.NorenApi.Subscribe(RedSurvKey, callback);
        }

        public static void SendredSurvUnSubscription()
        {
            RiskDashBoardStores.NorenApi.UnSubscribe(RedSurvKey);
        }
    }
}
