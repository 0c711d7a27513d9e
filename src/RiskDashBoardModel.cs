/*
 * Keeps the risk watch list that the grid binds to, with one row per entity and level. Streamed
 * messages from OnRiskMessageUpdate and snapshot records from OnGetAllRedSurvResponse are moved
 * onto the UI thread and passed to AddUpdateRiskViewItems. That method looks the row up in
 * RiskViewDict and either builds it with AddRiskItem or refreshes or deletes it with
 * UpdateRiskItems. Changes are made while the collection is locked with BeginUpdate, and the
 * one-second timer releases the lock with EndUpdate, so the grid applies them in batches.
 * RiskViewDict and RiskViewList must always hold the same rows, and both are touched only on the
 * UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using NorenPlugin;
using OmsProtos;
using ProtoBuf;
using DevExpress.Xpf.Core;

namespace RiskSurvPlugin
{
    public class RiskDashBoardModel : BaseViewModel
    {
        #region FIELDS
        /// <summary>
        /// The window starts and stops this timer. Each tick releases the batch lock, so collection
        /// changes made while it is stopped stay held until it runs again.
        /// </summary>
        public DispatcherTimer timerRiskUpdate;
        /// <summary>
        /// Maps the key EntityId + "^" + level info to its row, so an update finds its row without
        /// scanning RiskViewList. For example, entity E at levels L1 and L2 gives keys E^L1 and
        /// E^L2 and two rows.
        /// </summary>
        public Dictionary<String, RiskViewItems> RiskViewDict;

        ICommand _cmdloadposbook;
        ObservableCollectionCore<RiskViewItems> _riskviewlist;

		private bool _isLayoutsaved, _isTimerstarted;
		/// <summary>
		/// Row selected in the grid; LoadPositionBook reads it through SelectedItem.
		/// </summary>
		public RiskViewItems _selecteditem;

        /// <summary>
        /// Both counts are always set from RiskViewList.Count, so deletions lower them too.
        /// </summary>
        long _responsecount, _totalcount;
		#endregion FIELDS

		#region PROPERTIES

		/// <summary>
		/// Bound command that opens the position book for SelectedItem; the constructor sets it
		/// once.
		/// </summary>
		public ICommand cmdLoadPositionsBook
		{
			get
			{
				return _cmdloadposbook;
			}

			set
			{
				// Returning on an equal value avoids raising PropertyChanged for no-op sets; the
				// other setters follow the same rule.
				if (object.Equals(_cmdloadposbook, value))
				{
					return;
				}

				_cmdloadposbook = value;
				this.OnPropertyChanged("cmdLoadPositionsBook");
			}
		}

        public ObservableCollectionCore<RiskViewItems> RiskViewList
		{
			get
			{
				return _riskviewlist;
			}

			set
			{
				if (object.Equals(_riskviewlist, value))
				{
					return;
				}

				_riskviewlist = value;
				this.OnPropertyChanged("RiskViewList");
			}
		}

		/// <summary>
		/// The window sets this to true after it has restored a grid layout.
		/// </summary>
		public Boolean IsLayoutsaved
		{
			get
			{
				return _isLayoutsaved;
			}

			set
			{
				if (_isLayoutsaved == value)
				{
					return;
				}

				_isLayoutsaved = value;
				this.OnPropertyChanged("IsLayoutsaved");
			}
		}

		/// <summary>
		/// The window checks and sets this around each Start and Stop, so the timer is never
		/// started or stopped twice in a row.
		/// </summary>
		public Boolean IsTimerStarted
		{
			get
			{
				return _isTimerstarted;
			}

			set
			{
				if (_isTimerstarted == value)
				{
					return;
				}

				_isTimerstarted = value;
				this.OnPropertyChanged("IsTimerStarted");
			}
		}

        public RiskViewItems SelectedItem
		{
			get
			{
				return _selecteditem;
			}

			set
			{
				if (object.Equals(_selecteditem, value))
				{
					return;
				}

				_selecteditem = value;
				this.OnPropertyChanged("SelectedItem");
			}
		}

        public long ResponseCount
		{
			get
			{
				return _responsecount;
			}

			set
			{
				if (_responsecount == value)
				{
					return;
				}

				_responsecount = value;
				this.OnPropertyChanged("ResponseCount");
			}
		}

        public long TotalCount
		{
			get
			{
				return _totalcount;
			}

			set
			{
				if (_totalcount == value)
				{
					return;
				}

				_totalcount = value;
				this.OnPropertyChanged("TotalCount");
			}
		}
        #endregion PROPERTIES

        #region CONSTRUCTOR

        /// <summary>
        /// Must run on the UI thread, because a DispatcherTimer ticks on the dispatcher of the
        /// thread that creates it and the ticks touch the bound collection.
        /// </summary>
        public RiskDashBoardModel()
        {
            RiskViewList = new ObservableCollectionCore<RiskViewItems>();
            RiskViewDict = new Dictionary<String, RiskViewItems>();

            timerRiskUpdate = new DispatcherTimer();
            // 1000 ms is the longest time a batched change waits before the grid receives it.
            timerRiskUpdate.Interval = TimeSpan.FromMilliseconds(1000);
            timerRiskUpdate.Tick += OnRiskStoreUpdate;

			cmdLoadPositionsBook = new RelayCommand(() => { LoadPositionBook(); });
		}
        #endregion CONSTRUCTOR

        #region SUBSCRIPTION
        /// <summary>
        /// Handles one streamed message. Invoke blocks the feed thread until the UI thread has
        /// applied the message, so messages are applied in arrival order. Messages of any other
        /// type are skipped, but both counts are still refreshed.
        /// </summary>
        public void OnRiskMessageUpdate(IExtensible Response, String[] subkey)
        {
			Application.Current.Dispatcher.Invoke(new System.Action(() =>
			{
				RedGetParamInput RedSurvInput = Response as RedGetParamInput;
				if (RedSurvInput != null) AddUpdateRiskViewItems(RedSurvInput);

				// After a streamed message both counts equal the row count, for example 40 rows
				// gives 40 and 40.
				ResponseCount = RiskViewList.Count;
				TotalCount = RiskViewList.Count;
			}));
		}

		/// <summary>
		/// Receives the snapshot one record per call. Each non-final call adds or refreshes a row
		/// and raises ResponseCount. The final call is treated only as a marker: it logs the row
		/// count and sets TotalCount without applying RedSurvInput.
		/// </summary>
		public void OnGetAllRedSurvResponse(IExtensible Response, Boolean IsEndofResp, byte[] EchoBack, byte[] Payload)
		{
			Application.Current.Dispatcher.Invoke(new System.Action(() =>
			{
				RedGetParamInput RedSurvInput = Response as RedGetParamInput;
				if (IsEndofResp == false)
				{
					if (RedSurvInput != null) AddUpdateRiskViewItems(RedSurvInput);
					ResponseCount = RiskViewList.Count;
				}
				else
				{
					RiskDashBoardStores.NorenApi.Noren_AddToLog("Number of Risk Survillence Received : " + RiskViewList.Count.ToString(), "REQUEST");
					TotalCount = RiskViewList.Count;
				}
			}));
		}

        /// <summary>
        /// Sends the unsubscribe only while a subscription is recorded as successful. The flag is
        /// cleared first, so a second call sends nothing. RiskViewList and RiskViewDict are left as
        /// they are.
        /// </summary>
        public void ClearListAndUnSubscribe()
        {
            if (RiskDashBoardStores.bSubSuccess == true)
            {
                RiskDashBoardStores.bSubSuccess = false;

                SubHandler.SendredSurvUnSubscription();
            }
        }

		/// <summary>
		/// Passes element 1 of EntityInfo, the same value shown as Entity, as AccId. Nothing
		/// happens when no row is selected.
		/// </summary>
		public void LoadPositionBook()
		{
            if (SelectedItem == null) return;

            PluginParameters plugParams = new PluginParameters();
            plugParams.Add("AccId", SelectedItem.EntityInfo[1]);
            RiskDashBoardStores.uftactions.RequestNavigate("Position Book", "PositionBook", plugParams);
        }
		#endregion SUBSCRIPTION
		#region METHODS

		/// <summary>
		/// Single entry point for every record; it must run on the UI thread because it changes the
		/// bound collection.
		/// </summary>
		public void AddUpdateRiskViewItems(RedGetParamInput redparam)
		{
			RiskViewItems riskviewitem = null;
			String entityName = "";

			// The collection is locked only when it is not already locked, so all records that
			// arrive within one tick are released together by a single EndUpdate in
			// OnRiskStoreUpdate. The lock is taken before the early returns below, and the next
			// tick still releases it.
			if (RiskViewList.IsLockUpdate == false)
				RiskViewList.BeginUpdate();

			// The key joins entity and level, for example entity E and level L give E^L.
			// UpdateRiskItems rebuilds the same key when it deletes a row, so both places must
			// build it the same way.
			entityName = redparam.EntityId + "^" + RiskViewItems.GetLevelInfo(redparam);
			if (String.IsNullOrEmpty(entityName) == true) return;

			// A known key refreshes or deletes the existing row. A new key builds a row and
			// inserts it at index 0, so the newest entities appear first, and then registers it in
			// the dictionary.
			if (RiskViewDict.ContainsKey(entityName) == true)
			{
				riskviewitem = RiskViewDict[entityName];
				if (riskviewitem == null) return;
				UpdateRiskItems(riskviewitem, redparam);
			}
			else
			{
				riskviewitem = new RiskViewItems();
				AddRiskItem(riskviewitem, redparam);

				RiskViewList.Insert(0, riskviewitem);
                RiskViewDict.Add(entityName, riskviewitem);
			}
		}

		/// <summary>
		/// Runs on the UI thread at each tick and releases the lock taken by
		/// AddUpdateRiskViewItems, so the grid applies all pending changes at once, deletions of
		/// the last rows included. Any exception from EndUpdate is discarded, so later ticks still
		/// run.
		/// </summary>
		void OnRiskStoreUpdate(object sender, EventArgs e)
		{
			try
			{
				if (RiskViewList.IsLockUpdate == true)
				{
					RiskViewList.EndUpdate();
				}
			}
            catch (Exception ) { }
		}

        /// <summary>
        /// Fills a new row. Only fields that the protobuf-net ShouldSerialize methods report as
        /// present are copied, so absent fields keep the row's initial values. Money fields arrive
        /// as integers in hundredths and become values with two decimals, for example Cash 123456
        /// becomes 1234.56. Percentages are only rounded, for example 12.3456 becomes 12.35.
        /// </summary>
        public void AddRiskItem(RiskViewItems riskviewitem, RedGetParamInput redparam)
        {
            // The row keeps a reference to this same message object, so the in-place Mr*
            // conversions further down are visible through redParam.
            riskviewitem.redParam = redparam;
            // Element 0 of FormEntityName's result becomes EntityType and element 1 becomes
            // Entity, so the result must have at least two elements.
            riskviewitem.EntityInfo = RiskDashBoardStores.uftactions.FormEntityName(redparam.EntityId);
            riskviewitem.EntityType = riskviewitem.EntityInfo[0];
            riskviewitem.Entity = riskviewitem.EntityInfo[1];

            String levelinfo = RiskViewItems.GetLevelInfo(redparam);
            // An empty level leaves Level unchanged.
            if (String.IsNullOrEmpty(levelinfo) == false) riskviewitem.Level = levelinfo;

            if (redparam.ShouldSerializeMtomCurrentPerc() == true)
                riskviewitem.MtomCurrentPerc = Math.Round(redparam.MtomCurrentPerc, 2);
            // NorenTimeStamp is treated as Unix time, converted from UTC into
            // RiskSurvUtils.INDIAN_ZONE, and stored as text in the current culture's format.
            if (redparam.ShouldSerializeNorenTimeStamp() == true)
                riskviewitem.NorenTimeStamp = TimeZoneInfo.ConvertTimeFromUtc(RiskSurvUtils.FromUnixTime((long)redparam.NorenTimeStamp), RiskSurvUtils.INDIAN_ZONE).ToString();
            if (redparam.ShouldSerializeProfileName() == true)
                riskviewitem.ProfileName = redparam.ProfileName;
            if (redparam.ShouldSerializeCash() == true)
                riskviewitem.Cash = Math.Round((Double)redparam.Cash / 100, 2);
            if (redparam.ShouldSerializeMarginCurrentPerc() == true)
                riskviewitem.MarginCurrentPerc = Math.Round(redparam.MarginCurrentPerc, 2);
            if (redparam.ShouldSerializePayin() == true)
                riskviewitem.Payin = Math.Round((Double)redparam.Payin / 100, 2);
            if (redparam.ShouldSerializePayout() == true)
                riskviewitem.Payout = Math.Round((Double)redparam.Payout / 100, 2);
            if (redparam.ShouldSerializeDaylongCash() == true)
                riskviewitem.DaylongCash = Math.Round((Double)redparam.DaylongCash / 100, 2);
            if (redparam.ShouldSerializeUnclearedCash() == true)
                riskviewitem.UnclearedCash = Math.Round((Double)redparam.UnclearedCash / 100, 2);
            if (redparam.ShouldSerializeBrokerCollateral() == true)
                riskviewitem.BrokerCollateral = Math.Round((Double)redparam.BrokerCollateral / 100, 2);
            if (redparam.ShouldSerializeAuxDaylongCash() == true)
                riskviewitem.AuxDaylongCash = Math.Round((Double)redparam.AuxDaylongCash / 100, 2);
            if (redparam.ShouldSerializeAuxBrokerCollateral() == true)
                riskviewitem.AuxBrokerCollateral = Math.Round((Double)redparam.AuxBrokerCollateral / 100, 2);
            if (redparam.ShouldSerializeAuxUnclearedCash() == true)
                riskviewitem.AuxUnclearedCash = Math.Round((Double)redparam.AuxUnclearedCash / 100, 2);

            // All margin figures, AvailableMargin and the Mr* conversions depend on Margins; when
            // Margins is null, AvailableMargin is not computed.
            if (redparam.Margins != null)
            {
                if (redparam.Margins.ShouldSerializeMarginUsed() == true)
                    riskviewitem.MarginUsed = Math.Round((Double)redparam.Margins.MarginUsed / 100, 2);
                if (redparam.Margins.ShouldSerializeCacSellCredit() == true)
                    riskviewitem.CacSellCredit = Math.Round((Double)redparam.Margins.CacSellCredit / 100, 2);
                if (redparam.Margins.ShouldSerializeCacBuyUsed() == true)
                    riskviewitem.CacBuyUsed = Math.Round((Double)redparam.Margins.CacBuyUsed / 100, 2);
                if (redparam.Margins.ShouldSerializeRealized() == true)
                    riskviewitem.Realized = Math.Round((Double)redparam.Margins.Realized / 100, 2);
                if (redparam.Margins.ShouldSerializeUnrealized() == true)
                    riskviewitem.Unrealized = Math.Round((Double)redparam.Margins.Unrealized / 100, 2);
                if (redparam.Margins.ShouldSerializeCollateral() == true)
                    riskviewitem.Collateral = Math.Round((Double)redparam.Margins.Collateral / 100, 2);
                if (redparam.Margins.ShouldSerializeGrossCollateral() == true)
                    riskviewitem.GrossCollateral = Math.Round((Double)redparam.Margins.GrossCollateral / 100, 2);
                if (redparam.Margins.ShouldSerializeSpan() == true)
                    riskviewitem.Span = Math.Round((Double)redparam.Margins.Span / 100, 2);
                if (redparam.Margins.ShouldSerializeVarElm() == true)
                    riskviewitem.VarElm = Math.Round((Double)redparam.Margins.VarElm / 100, 2);
                if (redparam.Margins.ShouldSerializeExposure() == true)
                    riskviewitem.Exposure = Math.Round((Double)redparam.Margins.Exposure / 100, 2);
                if (redparam.Margins.ShouldSerializeGrossExposure() == true)
                    riskviewitem.GrossExposure = Math.Round((Double)redparam.Margins.GrossExposure / 100, 2);
                if (redparam.Margins.ShouldSerializeGrossExposureDer() == true)
                    riskviewitem.GrossExposureDer = Math.Round((Double)redparam.Margins.GrossExposureDer / 100, 2);
                if (redparam.Margins.ShouldSerializeMarginProtection() == true)
                    riskviewitem.MarginProtection = Math.Round((Double)redparam.Margins.MarginProtection / 100, 2);
                if (redparam.Margins.ShouldSerializeScripBasket() == true)
                    riskviewitem.ScripBasket = Math.Round((Double)redparam.Margins.ScripBasket / 100, 2);
                if (redparam.Margins.ShouldSerializeAdditionalScripBasket() == true)
                    riskviewitem.AdditionalScripBasket = Math.Round((Double)redparam.Margins.AdditionalScripBasket / 100, 2);
                if (redparam.Margins.ShouldSerializeBrokerage() == true)
                    riskviewitem.Brokerage = Math.Round((Double)redparam.Margins.Brokerage / 100, 2);
                if (redparam.Margins.ShouldSerializeAdditionalMargin() == true)
                    riskviewitem.AdditionalMargin = Math.Round((Double)redparam.Margins.AdditionalMargin / 100, 2);
                if (redparam.Margins.ShouldSerializeTenderMargin() == true)
                    riskviewitem.TenderMargin = Math.Round((Double)redparam.Margins.TenderMargin / 100, 2);
                if (redparam.Margins.ShouldSerializeDeliveryMargin() == true)
                    riskviewitem.DeliveryMargin = Math.Round((Double)redparam.Margins.DeliveryMargin / 100, 2);
                if (redparam.Margins.ShouldSerializeSpanComMargin() == true)
                    riskviewitem.SpanComMargin = Math.Round((Double)redparam.Margins.SpanComMargin / 100, 2);
                if (redparam.Margins.ShouldSerializePremiumComMargin() == true)
                    riskviewitem.PremiumComMargin = Math.Round((Double)redparam.Margins.PremiumComMargin / 100, 2);
                if (redparam.Margins.ShouldSerializePeakMargin() == true)
                    riskviewitem.PeakMargin = Math.Round((Double)redparam.Margins.PeakMargin / 100, 2);
                if (redparam.Margins.ShouldSerializeExpiryMargin() == true)
                    riskviewitem.ExpiryMargin = Math.Round((Double)redparam.Margins.ExpiryMargin / 100, 2);
                if (redparam.Margins.ShouldSerializePremium() == true)
                    riskviewitem.Premium = Math.Round((Double)redparam.Margins.Premium / 100, 2);

                // The cash-side figures plus Collateral, minus MarginUsed. For example, Cash 1000
                // + Payin 200 + Collateral 500 - MarginUsed 300, with the rest 0, gives 1400.
                // AuxDaylongCash and AuxUnclearedCash are not included. The inputs are the already
                // scaled row values, so this step must come after the assignments above.
                Double availableMargin =
                    riskviewitem.Cash + riskviewitem.Payin + riskviewitem.Payout +
                    riskviewitem.DaylongCash + riskviewitem.UnclearedCash + riskviewitem.BrokerCollateral +
                    riskviewitem.AuxBrokerCollateral + riskviewitem.Collateral -
                    riskviewitem.MarginUsed;

                // Rounded through GetInPreci to 2 decimal places.
                riskviewitem.AvailableMargin = RiskSurvUtils.GetInPreci(availableMargin, 2);

                // These values are converted in place on the message and not copied to the row. A
                // message must therefore pass through here only once, because a second pass would
                // divide by 100 again (5000 becomes 50, then 0.5).
                if (redparam.Margins.ShouldSerializeMrEqtUsed() == true)
                    redparam.Margins.MrEqtUsed = Math.Round(redparam.Margins.MrEqtUsed / 100, 2);
                if (redparam.Margins.ShouldSerializeMrDerUsed() == true)
                    redparam.Margins.MrDerUsed = Math.Round(redparam.Margins.MrDerUsed / 100, 2);
                if (redparam.Margins.ShouldSerializeMrFxUsed() == true)
                    redparam.Margins.MrFxUsed = Math.Round(redparam.Margins.MrFxUsed / 100, 2);
                if (redparam.Margins.ShouldSerializeMrComUsed() == true)
                    redparam.Margins.MrComUsed = Math.Round(redparam.Margins.MrComUsed / 100, 2);
                if (redparam.Margins.ShouldSerializeMrSellCredit() == true)
                    redparam.Margins.MrSellCredit = Math.Round(redparam.Margins.MrSellCredit / 100, 2);
                if (redparam.Margins.ShouldSerializeMrT1SellCredit() == true)
                    redparam.Margins.MrT1SellCredit = Math.Round(redparam.Margins.MrT1SellCredit / 100, 2);
                if (redparam.Margins.ShouldSerializeMrEqtAlloc() == true)
                    redparam.Margins.MrEqtAlloc = Math.Round(redparam.Margins.MrEqtAlloc / 100, 2);
                if (redparam.Margins.ShouldSerializeMrDerAlloc() == true)
                    redparam.Margins.MrDerAlloc = Math.Round(redparam.Margins.MrDerAlloc / 100, 2);
                if (redparam.Margins.ShouldSerializeMrFxAlloc() == true)
                    redparam.Margins.MrFxAlloc = Math.Round(redparam.Margins.MrFxAlloc / 100, 2);
                if (redparam.Margins.ShouldSerializeMrComAlloc() == true)
                    redparam.Margins.MrComAlloc = Math.Round(redparam.Margins.MrComAlloc / 100, 2);
            }
        }

        /// <summary>
        /// Applies a record to an existing row. A delete flag removes the row from both
        /// collections. Otherwise every field is overwritten whether or not the message carries it,
        /// unlike AddRiskItem.
        /// </summary>
        public void UpdateRiskItems(RiskViewItems riskviewitem, RedGetParamInput redparam)
        {
			if (redparam.IsDeleteSurveillance == true)
			{
				// Removal happens only while the row is still in the list, and the row is then
				// removed from the list and the dictionary together.
				if (RiskViewList.Contains(riskviewitem) == true)
				{
					RiskViewList.Remove(riskviewitem);
					RiskViewDict.Remove(redparam.EntityId + "^" + RiskViewItems.GetLevelInfo(redparam));
				}
			}
			else
			{
				riskviewitem.redParam = redparam;
				riskviewitem.EntityInfo = RiskDashBoardStores.uftactions.FormEntityName(redparam.EntityId);
				riskviewitem.EntityType = riskviewitem.EntityInfo[0];
				riskviewitem.Entity = riskviewitem.EntityInfo[1];

				String levelinfo = RiskViewItems.GetLevelInfo(redparam);
				if (String.IsNullOrEmpty(levelinfo) == false) riskviewitem.Level = levelinfo;

				// Fields are copied without presence checks, so an absent field takes whatever
				// value the message's getter returns.
				riskviewitem.MtomCurrentPerc = Math.Round(redparam.MtomCurrentPerc, 2);
				riskviewitem.NorenTimeStamp = TimeZoneInfo.ConvertTimeFromUtc(RiskSurvUtils.FromUnixTime((long)redparam.NorenTimeStamp), RiskSurvUtils.INDIAN_ZONE).ToString();
				riskviewitem.ProfileName = redparam.ProfileName;
				riskviewitem.Cash = Math.Round((Double)redparam.Cash / 100, 2);
				riskviewitem.MarginCurrentPerc = Math.Round(redparam.MarginCurrentPerc, 2);
				riskviewitem.Payin = Math.Round((Double)redparam.Payin / 100, 2);
				riskviewitem.Payout = Math.Round((Double)redparam.Payout / 100, 2);
				riskviewitem.DaylongCash = Math.Round((Double)redparam.DaylongCash / 100, 2);
				riskviewitem.UnclearedCash = Math.Round((Double)redparam.UnclearedCash / 100, 2);
				riskviewitem.BrokerCollateral = Math.Round((Double)redparam.BrokerCollateral / 100, 2);
				riskviewitem.AuxDaylongCash = Math.Round((Double)redparam.AuxDaylongCash / 100, 2);
				riskviewitem.AuxBrokerCollateral = Math.Round((Double)redparam.AuxBrokerCollateral / 100, 2);
				riskviewitem.AuxUnclearedCash = Math.Round((Double)redparam.AuxUnclearedCash / 100, 2);

				if (redparam.Margins != null)
				{
					riskviewitem.MarginUsed = Math.Round((Double)redparam.Margins.MarginUsed / 100, 2);
					riskviewitem.CacSellCredit = Math.Round((Double)redparam.Margins.CacSellCredit / 100, 2);
					riskviewitem.CacBuyUsed = Math.Round((Double)redparam.Margins.CacBuyUsed / 100, 2);
					riskviewitem.Realized = Math.Round((Double)redparam.Margins.Realized / 100, 2);
					riskviewitem.Unrealized = Math.Round((Double)redparam.Margins.Unrealized / 100, 2);
					riskviewitem.Collateral = Math.Round((Double)redparam.Margins.Collateral / 100, 2);
					riskviewitem.GrossCollateral = Math.Round((Double)redparam.Margins.GrossCollateral / 100, 2);
					riskviewitem.Span = Math.Round((Double)redparam.Margins.Span / 100, 2);
					riskviewitem.VarElm = Math.Round((Double)redparam.Margins.VarElm / 100, 2);
					riskviewitem.Exposure = Math.Round((Double)redparam.Margins.Exposure / 100, 2);
					riskviewitem.GrossExposure = Math.Round((Double)redparam.Margins.GrossExposure / 100, 2);
					riskviewitem.GrossExposureDer = Math.Round((Double)redparam.Margins.GrossExposureDer / 100, 2);
					riskviewitem.MarginProtection = Math.Round((Double)redparam.Margins.MarginProtection / 100, 2);
					riskviewitem.ScripBasket = Math.Round((Double)redparam.Margins.ScripBasket / 100, 2);
					riskviewitem.AdditionalScripBasket = Math.Round((Double)redparam.Margins.AdditionalScripBasket / 100, 2);
					riskviewitem.Brokerage = Math.Round((Double)redparam.Margins.Brokerage / 100, 2);
					riskviewitem.AdditionalMargin = Math.Round((Double)redparam.Margins.AdditionalMargin / 100, 2);
					riskviewitem.TenderMargin = Math.Round((Double)redparam.Margins.TenderMargin / 100, 2);
					riskviewitem.DeliveryMargin = Math.Round((Double)redparam.Margins.DeliveryMargin / 100, 2);
					riskviewitem.SpanComMargin = Math.Round((Double)redparam.Margins.SpanComMargin / 100, 2);
					riskviewitem.PremiumComMargin = Math.Round((Double)redparam.Margins.PremiumComMargin / 100, 2);
					riskviewitem.PeakMargin = Math.Round((Double)redparam.Margins.PeakMargin / 100, 2);
					riskviewitem.ExpiryMargin = Math.Round((Double)redparam.Margins.ExpiryMargin / 100, 2);
					riskviewitem.Premium = Math.Round((Double)redparam.Margins.Premium / 100, 2);

					// Same formula as in AddRiskItem; the two must be changed together.
					Double availableMargin =
						riskviewitem.Cash + riskviewitem.Payin + riskviewitem.Payout +
						riskviewitem.DaylongCash + riskviewitem.UnclearedCash + riskviewitem.BrokerCollateral +
						riskviewitem.AuxBrokerCollateral + riskviewitem.Collateral -
						riskviewitem.MarginUsed;

					riskviewitem.AvailableMargin = RiskSurvUtils.GetInPreci(availableMargin, 2);

					// Same in-place conversion as in AddRiskItem, but without presence checks, so
					// each message must again pass through only once.
					redparam.Margins.MrEqtUsed = Math.Round(redparam.Margins.MrEqtUsed / 100, 2);
					redparam.Margins.MrDerUsed = Math.Round(redparam.Margins.MrDerUsed / 100, 2);
					redparam.Margins.MrFxUsed = Math.Round(redparam.Margins.MrFxUsed / 100, 2);
					redparam.Margins.MrComUsed = Math.Round(redparam.Margins.MrComUsed / 100, 2);
					redparam.Margins.MrSellCredit = Math.Round(redparam.Margins.MrSellCredit / 100, 2);
					redparam.Margins.MrT1SellCredit = Math.Round(redparam.Margins.MrT1SellCredit / 100, 2);
					redparam.Margins.MrEqtAlloc = Math.Round(redparam.Margins.MrEqtAlloc / 100, 2);
					redparam.Margins.MrDerAlloc = Math.Round(redparam.Margins.MrDerAlloc / 100, 2);
					redparam.Margins.MrFxAlloc = Math.Round(redparam.Margins.MrFxAlloc / 100, 2);
					redparam.Margins.MrComAlloc = Math.Round(redparam.Margins.MrComAlloc / 100, 2);
				}
			}
		}

		/// <summary>
		/// Requests the full snapshot; the records arrive through OnGetAllRedSurvResponse.
		/// </summary>
		public void SendGetAllRiskSurRequest()
		{
			ReqHandler.GetAllRedSurvillence(OnGetAllRedSurvResponse);
		}

		/// <summary>
		/// Subscribes to the stream; messages arrive through OnRiskMessageUpdate until
		/// ClearListAndUnSubscribe sends the unsubscribe.
		/// </summary>
		public void SendRedSurvSub()
		{
			SubHandler.SendredSurvSubscription(OnRiskMessageUpdate);
		}
        #endregion METHODS
    }
}
