/*
 * One row of the risk grid: the figures of one entity at one level, as AddRiskItem and
 * UpdateRiskItems set them. The Mr* margins are shown through redParam.
 */
using System;
using OmsProtos;

namespace RiskSurvPlugin
{
    /// <summary>
    /// These properties raise no PropertyChanged, so a grid bound to a row shows new values only
    /// when it reads the row again, for instance after the list's Reset.
    /// </summary>
    public class RiskViewItems
    {
        #region PROPERTIES
        /// <summary>
        /// The tests expect an EntityId of "ACC:C1" to give EntityType "ACC" and Entity "C1".
        /// </summary>
        public String EntityType { get; set; }
        public String Entity { get; set; }
        public String Level { get; set; }
        /// <summary>
        /// Holds the time as text, already formatted. A timestamp of 0 still gives the epoch in
        /// India Standard Time, but a record that carries no timestamp leaves this null.
        /// </summary>
        public String NorenTimeStamp { get; set; }
        /// <summary>
        /// An update whose record lacks ProfileName sets this to "" rather than keeping the old
        /// value.
        /// </summary>
        public String ProfileName { get; set; }
        /// <summary>
        /// Rounded to two places, so 12.3456 becomes 12.35.
        /// </summary>
        public Double MtomCurrentPerc { get; set; }
        public Double MarginCurrentPerc { get; set; }
        /// <summary>
        /// This is 0 for a record without Margins, even when Cash is set.
        /// </summary>
        public Double AvailableMargin { get; set; }
        /// <summary>
        /// Amounts arrive in hundredths, so a Cash of 123456 shows as 1234.56.
        /// </summary>
        public Double Cash { get; set; }
        public Double Payin { get; set; }
        public Double Payout { get; set; }
        public Double DaylongCash { get; set; }
        public Double UnclearedCash { get; set; }
        public Double BrokerCollateral { get; set; }
        public Double AuxDaylongCash { get; set; }
        public Double AuxBrokerCollateral { get; set; }
        public Double AuxUnclearedCash { get; set; }
        public Double MarginUsed { get; set; }
        public Double CacSellCredit { get; set; }
        public Double CacBuyUsed { get; set; }
        public Double Realized { get; set; }
        public Double Unrealized { get; set; }
        public Double Collateral { get; set; }
        public Double GrossCollateral { get; set; }
        public Double Span { get; set; }
        public Double VarElm { get; set; }
        public Double Exposure { get; set; }
        public Double GrossExposure { get; set; }
        public Double GrossExposureDer { get; set; }
        public Double MarginProtection { get; set; }
        public Double ScripBasket { get; set; }
        public Double AdditionalScripBasket { get; set; }
        public Double Brokerage { get; set; }
        public Double AdditionalMargin { get; set; }
        public Double TenderMargin { get; set; }
        public Double DeliveryMargin { get; set; }
        public Double SpanComMargin { get; set; }
        public Double PremiumComMargin { get; set; }
        public Double PeakMargin { get; set; }
        public Double ExpiryMargin { get; set; }
        public Double Premium { get; set; }
        public String[] EntityInfo { get; set; }
        /// <summary>
        /// This is the very record passed to AddUpdateRiskViewItems, not a copy. Its Mr* margins
        /// are divided by 100 in place, so MrEqtUsed 5000 becomes 50 in the caller's object too. An
        /// update swaps in the newer record.
        /// </summary>
        public RedGetParamInput redParam { get; set; }
        #endregion PROPERTIES

        #region METHODS
        /// <summary>
        /// Returns "" when the record's ShouldSerializeLevel is false, so callers get a string
        /// whether or not the record set a Level.
        /// </summary>
        public static String GetLevelInfo(RedGetParamInput redparam)
        {
            if (redparam.ShouldSerializeLevel() == true)
            {
                return redparam.Level;
            }

            return "";
        }
        #endregion METHODS
    }
}
