/*
 * Exercises the window and dialog framework directly rather than through a game screen. Covered
 * are window stacking on the main transition, with lifecycle hooks recorded by
 * LoggingWindowController, the upper and lower dialog layers and their button bindings, and the
 * input dialog. Also covered are ListLight's delegate-driven redraw and FrontWindowEffecter's
 * input blocking. Each test builds its own objects and reads results back through Host's tap and
 * dump helpers.
 */
using System.Collections.Generic;
using System.Linq;
using LANLEDOR.List;
using LANLEDOR.TransitionSystem;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Controllers of the test windows (found by the window's name + "Controller"); they log their hooks.</summary>
public abstract class LoggingWindowController : WindowControllerAbstract
{
    /// <summary>
    /// Static, so it is shared by every controller and every test; tests clear it before they
    /// start.
    /// </summary>
    public static readonly List<string> Log = new List<string>();
    /// <summary>
    /// Counts CanClose calls for this controller instance.
    /// </summary>
    int asked;
    /// <summary>
    /// Drops the suffix, so TestFirstWindowController logs as "TestFirst".
    /// </summary>
    string Name { get { return GetType().Name.Replace("WindowController", ""); } }
    public override void preProcessing() { Log.Add(Name + " pre"); }
    public override void onWindowCreate() { Log.Add(Name + " create"); }
    public override void onWindowDestroy() { Log.Add(Name + " destroy"); }
    public override void onWindowOpen() { Log.Add(Name + " open"); }
    public override void onWindowClose() { Log.Add(Name + " close"); }
    public override void onUpdate() { }
    /// <summary>Waits one frame before it lets the window close.</summary>
    public override TransitionSystem.CloseState CanClose()
    {
        Log.Add(Name + " can close?");
        // The first call returns eWait and later calls return eClose, so closing takes two asks,
        // as the expected log shows.
        return asked++ == 0 ? TransitionSystem.CloseState.eWait : TransitionSystem.CloseState.eClose;
    }
}
/// <summary>
/// The framework finds controllers by window name plus "Controller", so these class names must
/// match the test windows' names.
/// </summary>
public class TestFirstWindowController : LoggingWindowController { }
public class TestSecondWindowController : LoggingWindowController { }

namespace Game.Tests
{
    public class ScreensTest : GameTest
    {
        [Fact]
        public void WindowOpensOverAnotherAndBackReturnsToIt()
        {
            LoggingWindowController.Log.Clear();
            var main = TransitionSystem.getInstance("MainTransition");
            main.asyncAdvance("TestFirstWindow");
            Host.RunFrames(2);
            Host.Find("TestFirstWindow").GetComponent<Window>().asyncOpenWindow("TestSecondWindow");
            Host.RunFrames(2);
            Assert.True(main.overlapped("TestSecondWindow"));
            // Opening the second window closes the first after the second's pre hook and before
            // its open hook, and the first is no longer found.
            Assert.Null(Host.Find("TestFirstWindow"));

            // Going back asks the second window twice before it closes and is destroyed; the first
            // opens again with no new create or pre entry.
            main.back();
            Host.RunFrames(3);
            Assert.True(main.overlapped("TestFirstWindow"));
            Assert.Contains("\"first\"", Host.Show("MainTransition"));
            Assert.Null(Host.Find("TestSecondWindow"));
            Assert.Equal(new[]
            {
                "TestFirst create", "TestFirst pre", "TestFirst open",
                "TestSecond create", "TestSecond pre", "TestFirst close", "TestSecond open",
                "TestSecond can close?", "TestSecond can close?", "TestSecond close", "TestSecond destroy", "TestFirst open",
            }, LoggingWindowController.Log);
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void DialogsShowTheirTextsAndButtonsCallWhatWasBoundAndClose()
        {
            var calls = new List<string>();
            TransitionSystem.openDialog("Dialog/TwoButtonDialog", "削除しますか？");
            TransitionSystem.bindDialogPositiveButton(() => calls.Add("ok"));
            TransitionSystem.bindDialogNegativeButton(() => calls.Add("cancel"));
            // Passing true puts the dialog on the upper layer; the later bindings with true apply
            // to that dialog.
            TransitionSystem.openDialog("Dialog/FlexibleTitleSingleButtonDialog", "停止中です", true);
            TransitionSystem.GetDialogObject(true).GetComponent<TitleDialog>().GetTitleText().text = "メンテナンス中";
            TransitionSystem.GetDialogPositiveButtonText(true).text = "閉じる";
            TransitionSystem.bindDialogPositiveButton(() => calls.Add("upper"), true);
            var shown = Host.Show();
            Assert.Contains("\"削除しますか？\"", shown);
            Assert.Contains("\"メンテナンス中\"", shown);
            Assert.Contains("\"停止中です\"", shown);

            // the upper layer is over the lower one: the lower buttons answer only once it is closed
            Assert.False(Host.Tap("Dialogs/LowerLayer/TwoButtonDialog/NegativeButton"));
            Assert.True(Host.Tap("Dialogs/UpperLayer/FlexibleTitleSingleButtonDialog/PositiveButton"));
            Assert.Null(TransitionSystem.GetDialogObject(true));
            // Each button runs its bound action and closes its dialog, giving the order upper,
            // then cancel.
            Assert.True(Host.Tap("NegativeButton"));
            Assert.Null(TransitionSystem.GetDialogObject());

            TransitionSystem.openDialog("Dialog/TwoButtonDialog", "もう一度");
            // A newly opened dialog needs its own binding; this one adds the final "ok".
            TransitionSystem.bindDialogPositiveButton(() => calls.Add("ok"));
            Host.Tap("PositiveButton");
            Assert.Equal(new[] { "upper", "cancel", "ok" }, calls);

            TransitionSystem.openDialog("Dialog/NoButtonDialog", "通信中", false);
            // The generic open returns the dialog's component, and the dialog becomes the current
            // dialog object.
            var search = TransitionSystem.openDialog<SearchDialog>("Dialog/SearchDialog");
            Assert.Same(TransitionSystem.GetDialogObject(), search.gameObject);
            // Closing it by object leaves the no-button dialog below in place; closeDialog without
            // an argument then removes that one after a frame.
            TransitionSystem.closeDialog(search.gameObject);
            Assert.Contains("\"通信中\"", Host.Show());
            TransitionSystem.closeDialog();
            Host.RunFrames(1);
            Assert.Null(Host.Find("Dialogs/LowerLayer/NoButtonDialog"));
            Assert.Empty(World.Errors);
        }

        [Fact]
        public void InputDialogHandsBackWhatWasTyped()
        {
            TransitionSystem.openDialog("Dialog/InputFieldDialog", "ユーザー名を入力してください。", true);
            var input = TransitionSystem.GetDialogObject(true).GetComponent<InputFieldDialog>();
            string name = null;
            // The binding reads the field when the button is pressed, so it gets the typed text.
            TransitionSystem.bindDialogPositiveButton(() => name = input.GetInputValue(), true);
            Host.Type("Dialogs/UpperLayer/InputFieldDialog/InputField", "たろう");
            // The dump shows an input field's text in brackets.
            Assert.Contains("[たろう]", Host.Show());
            Host.Tap("PositiveButton");
            Assert.Equal("たろう", name);
            Assert.Null(TransitionSystem.GetDialogObject(true));
        }

        [Fact]
        public void ListDrawsAsManyItemsAsItsDelegatesNameAndRedraws()
        {
            var list = new GameObject("List").AddComponent<ListLight>();
            var names = new List<string> { "a", "b", "c" };
            int created = 0;
            // Returning null for an index ends the list, so the item count follows names.Count.
            list.GetListItemName = i => i < names.Count ? "Test/ListItem" : null;
            // Initialize runs only for newly created items: 3 on the first draw, then one more
            // when the list grows from 3 to 4, for a total of 4.
            list.ListItemInitialize = (i, item) => created++;
            // Injection runs for every shown item on every redraw, so reused items show the
            // shifted names.
            list.ListItemInjection = (i, item) => item.GetComponent<Text>().text = names[i];
            list.ReDraw();
            Assert.Equal(new[] { "a", "b", "c" }, Texts(list));

            names.RemoveAt(0);
            names.AddRange(new[] { "d", "e" });
            list.ReDraw();
            Host.RunFrames(1);
            Assert.Equal(new[] { "b", "c", "d", "e" }, Texts(list));
            Assert.Equal(4, created);
        }

        static string[] Texts(ListLight list)
        {
            // Texts come in hierarchy order, which is the list's row order.
            return list.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
        }

        [Fact]
        public void BlockingUiHoldsInputUntilDone()
        {
            // Needs an EventSystem.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var owner = new GameObject("Owner").AddComponent<Button>();
            TransitionSystem.openDialog("Dialog/SingleButtonDialog", "送信中");
            bool done = false;
            // Blocks input until the predicate returns true, checking it frame by frame.
            FrontWindowEffecter.BlockingUi(owner, () => done);
            Host.RunFrames(5);
            Assert.True(Host.InputBlocked);
            Assert.False(Host.Tap("PositiveButton"));
            done = true;
            // One frame after done turns true, input is released and the same tap goes through.
            Host.RunFrames(1);
            Assert.False(Host.InputBlocked);
            Assert.True(Host.Tap("PositiveButton"));
            Assert.Null(TransitionSystem.GetDialogObject());
        }
    }
}
