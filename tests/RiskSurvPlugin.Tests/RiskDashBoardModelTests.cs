/*
 * xUnit tests of RiskDashBoardModel and of its request and subscription helpers, run against the
 * in-process NorenApi stub. The plug-in keeps its host objects in the static RiskDashBoardStores.
 * For that reason the constructor gives each test a fresh NorenApi, UFTActions and model, and
 * parallel test runs are turned off. The tests fix the row key format (entity^level), the scaling
 * of amounts by 100, the holding back of list changes until the model's timer ticks, and a single
 * unsubscription when the list is cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Threading;
using NorenPlugin;
using OmsProtos;
using RiskSurvPlugin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RiskSurvPlugin.Tests
{
    public class RiskDashBoardModelTests
    {
        readonly RiskDashBoardModel model;

        /// <summary>
        /// xUnit builds a new instance for each test, so this resets the static stores, including
        /// bSubSuccess, before every test.
        /// </summary>
        public RiskDashBoardModelTests()
        {
            RiskDashBoardStores.NorenApi = new NorenApi();
            RiskDashBoardStores.uftactions = new UFTActions();
            RiskDashBoardStores.bSubSuccess = false;
            model = new RiskDashBoardModel();
        }

        /// <summary>
        /// Redirects Console.Out while action runs and returns what was written. The finally
        /// restores the old writer even if action throws, so later output still reaches the real
        /// console. The UFTActions stub prints navigation requests, and this is how the tests see
        /// them.
        /// </summary>
        static String CaptureConsole(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return writer.ToString();
        }

        /// <summary>
        /// Row keys join EntityId and Level with ^. RiskViewDict keeps the order in which keys were
        /// added, while RiskViewList puts the newest row at index 0.
        /// </summary>
        [Fact]
        public void RecordsOfOneEntityAtTwoLevelsBecomeTwoRowsNewestFirst()
        {
            model.AddUpdateRiskViewItems(new RedGetParamInput { EntityId = "ACC:C1", Level = "L1", Cash = 123456, MtomCurrentPerc = 12.3456, NorenTimeStamp = 0 });
            RedGetParamInput second = new RedGetParamInput
            {
                EntityId = "ACC:C1", Level = "L2", Cash = 100000, Payin = 20000, BrokerCollateral = 5000, AuxDaylongCash = 70000,
                Margins = new RedMargins { Collateral = 50000, MarginUsed = 30000, MrEqtUsed = 5000 }
            };
            model.AddUpdateRiskViewItems(second);

            Assert.Equal(2, model.RiskViewList.Count);
            Assert.Equal(new[] { "ACC:C1^L1", "ACC:C1^L2" }, model.RiskViewDict.Keys);
            RiskViewItems first = model.RiskViewDict["ACC:C1^L1"];
            RiskViewItems newest = model.RiskViewDict["ACC:C1^L2"];
            Assert.Same(newest, model.RiskViewList[0]);
            Assert.Equal("ACC", first.EntityType);
            Assert.Equal("C1", first.Entity);
            Assert.Equal("L1", first.Level);
            Assert.Equal(1234.56, first.Cash);
            Assert.Equal(12.35, first.MtomCurrentPerc);
            // The epoch shifted by +5:30, as DateTime.ToString renders it in the current culture.
            Assert.Equal(new DateTime(1970, 1, 1, 5, 30, 0).ToString(), first.NorenTimeStamp);
            // 1450 is 145000 hundredths, worked out from the second record's cash and margin
            // fields. The first record has no Margins and gets 0.
            Assert.Equal(1450, newest.AvailableMargin);
            // The model rescales the caller's own record, 5000 to 50, and the row keeps that same
            // object.
            Assert.Equal(50, second.Margins.MrEqtUsed);
            Assert.Same(second, newest.redParam);
            Assert.Null(newest.NorenTimeStamp);
            Assert.Equal(0, first.AvailableMargin);
        }

        [Fact]
        public void KnownKeyRefreshesItsRowAndDeleteRemovesIt()
        {
            model.AddUpdateRiskViewItems(new RedGetParamInput { EntityId = "ACC:C1", Level = "L1", Cash = 100, ProfileName = "P1" });
            RiskViewItems row = model.RiskViewList[0];

            // The key is already known, so the existing row object is refreshed in place rather
            // than replaced. Fields missing from the new record are reset, so ProfileName becomes
            // "". MrDerUsed 300 becomes 3.
            model.AddUpdateRiskViewItems(new RedGetParamInput { EntityId = "ACC:C1", Level = "L1", Cash = 250, Margins = new RedMargins { MrDerUsed = 300 } });
            Assert.Single(model.RiskViewList);
            Assert.Same(row, model.RiskViewDict["ACC:C1^L1"]);
            Assert.Equal(2.5, row.Cash);
            Assert.Equal("", row.ProfileName);
            Assert.Equal(3, row.redParam.Margins.MrDerUsed);

            // A record flagged IsDeleteSurveillance removes the row from both the list and the
            // dictionary.
            model.AddUpdateRiskViewItems(new RedGetParamInput { EntityId = "ACC:C1", Level = "L1", IsDeleteSurveillance = true });
            Assert.Empty(model.RiskViewList);
            Assert.Empty(model.RiskViewDict);
        }

        [Fact]
        public void ChangesAreHeldUntilTheTimerReleasesThemAsOneReset()
        {
            List<NotifyCollectionChangedAction> heard = new List<NotifyCollectionChangedAction>();
            model.RiskViewList.CollectionChanged += (sender, e) => heard.Add(e.Action);

            model.AddUpdateRiskViewItems(new RedGetParamInput { EntityId = "ACC:C1", Level = "L1" });
            model.AddUpdateRiskViewItems(new RedGetParamInput { EntityId = "ACC:C2", Level = "L1" });
            // The additions leave the list locked, and no change events have been raised yet.
            Assert.True(model.RiskViewList.IsLockUpdate);
            Assert.Empty(heard);

            // Starts the model's timer, then pumps this thread's dispatcher in a nested frame for
            // 1.3 seconds, ended by a second timer. The model's timer can only tick while the
            // dispatcher runs.
            Action tick = () =>
            {
                model.timerRiskUpdate.Start();
                DispatcherFrame frame = new DispatcherFrame();
                DispatcherTimer stop = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(1300) };
                stop.Tick += (sender, e) => { stop.Stop(); frame.Continue = false; };
                stop.Start();
                Dispatcher.PushFrame(frame);
                model.timerRiskUpdate.Stop();
            };
            tick();

            Assert.False(model.RiskViewList.IsLockUpdate);
            // The two additions come out as a single Reset, not as two Add events.
            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(heard));

            model.AddUpdateRiskViewItems(new RedGetParamInput { EntityId = "ACC:C1", Level = "L1", IsDeleteSurveillance = true });
            model.AddUpdateRiskViewItems(new RedGetParamInput { EntityId = "ACC:C2", Level = "L1", IsDeleteSurveillance = true });
            // The two deletions are also held and released by the next tick, adding just one more
            // event.
            tick();

            Assert.False(model.RiskViewList.IsLockUpdate);
            Assert.Equal(2, heard.Count);
        }

        [Fact]
        public void PositionBookOpensForTheSelectedRowOnly()
        {
            // With no row selected, the command does nothing, so nothing is printed.
            Assert.Equal("", CaptureConsole(() => model.cmdLoadPositionsBook.Execute(null)));

            model.AddUpdateRiskViewItems(new RedGetParamInput { EntityId = "ACC:C1", Level = "L1" });
            model.SelectedItem = model.RiskViewList[0];
            String output = CaptureConsole(() => model.cmdLoadPositionsBook.Execute(null));

            // The account id sent is the part of EntityId after the colon.
            Assert.Contains("Position Book | PositionBook | AccId=C1", output);
        }

        [Fact]
        public void SnapshotRequestHandsBackEachRecordAsANewMessageThenTheEnd()
        {
            RedGetParamInput published = new RedGetParamInput { EntityId = "ACC:C1", Level = "L1", Cash = 42, Margins = new RedMargins { MrFxUsed = 7 } };
            RiskDashBoardStores.NorenApi.Publish(published);
            RiskDashBoardStores.NorenApi.Publish(new RedGetParamInput { EntityId = "ACC:C2" });
            List<Object[]> calls = new List<Object[]>();

            // The stub answers synchronously, so every call is already in the list when
            // GetAllRedSurvillence returns.
            ReqHandler.GetAllRedSurvillence((response, isEnd, echoBack, payload) => calls.Add(new Object[] { response, isEnd }));

            Assert.Equal(3, calls.Count);
            RedGetParamInput received = Assert.IsType<RedGetParamInput>(calls[0][0]);
            // Each delivery is read anew from the stored protobuf bytes, so it is a different
            // object with equal values.
            Assert.NotSame(published, received);
            // Cash comes back as a long (42L) and MrFxUsed as a double (7.0).
            Assert.Equal(new Object[] { "ACC:C1", "L1", 42L, 7.0, false }, new Object[] { received.EntityId, received.Level, received.Cash, received.Margins.MrFxUsed, calls[0][1] });
            Assert.Equal("ACC:C2", ((RedGetParamInput)calls[1][0]).EntityId);
            // The end marker carries no message and has IsEndofResp set to true.
            Assert.Equal(new Object[] { null, true }, calls[2]);
        }

        [Fact]
        public void StreamReachesTheSubscriberUntilTheModelUnsubscribesOnce()
        {
            List<String> heard = new List<String>();
            NorenSubscriptionHandler callback = (response, subkey) => heard.Add(((RedGetParamInput)response).EntityId);

            SubHandler.SendredSurvSubscription(callback);
            Assert.True(RiskDashBoardStores.bSubSuccess);
            RiskDashBoardStores.NorenApi.Publish(new RedGetParamInput { EntityId = "ACC:C1" });

            // This unsubscribes and clears bSubSuccess, so the next publish reaches no subscriber.
            model.ClearListAndUnSubscribe();
            Assert.False(RiskDashBoardStores.bSubSuccess);
            RiskDashBoardStores.NorenApi.Publish(new RedGetParamInput { EntityId = "ACC:C2" });
            Assert.Equal(new[] { "ACC:C1" }, heard);

            SubHandler.SendredSurvSubscription(callback);
            // With bSubSuccess forced to false, the model skips the unsubscribe, so the
            // subscription stays and ACC:C3 still arrives.
            RiskDashBoardStores.bSubSuccess = false;
            model.ClearListAndUnSubscribe();
            RiskDashBoardStores.NorenApi.Publish(new RedGetParamInput { EntityId = "ACC:C3" });
            Assert.Equal(new[] { "ACC:C1", "ACC:C3" }, heard);
        }
    }
}
